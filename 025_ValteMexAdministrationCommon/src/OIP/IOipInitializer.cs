namespace ValteMex.Administration.Common.OIP
{
    public interface IOipInitializer
    {
        /// <summary>
        /// Initializes OIP usage with given configuration and checks if OIP usage is possible.
        /// </summary>
        /// <returns>False if OIP usage is disabled entirely, true if enabled.</returns>
        bool Initialize(OipOptions oipOptions, string currentDomain, bool isAdministrationService);
    }
}
