namespace ValteMex.Administration.Installer.AuxiliarySuites.Virtualization
{
    public interface IVmanIntegrationProvider
    {
        /// <summary>
        /// True only when appliance integration is enabled.
        /// </summary>
        bool IsIntegrated();

        /// <summary>
        /// The appliance's version as the integration recorded it; null when it cannot be read.
        /// </summary>
        System.Version GetVersion();
    }
}
