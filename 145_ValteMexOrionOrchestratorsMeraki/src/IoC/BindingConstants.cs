namespace ValteMex.Orion.Orchestrators.Meraki.Api.IoC
{
    /// <summary>
    /// Class contains all Orchestrators.Meraki.Api constants 
    /// </summary>
    public static class BindingConstants
    {
        /// <summary>
        /// Orchestrators.Meraki.Api Named dependency constant
        /// </summary>
        public const string NamedDependency_MerakiHttpClientFactory = "MerakiHttpClientFactory";

        /// <summary>
        /// Orchestrators.Meraki.Api Named dependency for performance counter
        /// </summary>
        public const string NamedDependency_MerakiCommunicationDiagnostics = "MerakiCommunicationDiagnostics";
    }
}
