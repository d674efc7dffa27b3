namespace ValteMex.Administration.Installer.AuxiliarySuites.Virtualization
{
    public interface IVmanIntegrationProvider
    {
        /// <summary>
        /// True only when appliance integration is enabled.
        /// </summary>
        bool IsIntegrated();
    }
}
