namespace ValteMex.NTM.Common
{
    /// <summary>
    /// Contains constants used to access WCF services.
    /// </summary>
    public static class WCFSettings
    {
        /// <summary>
        /// Namespace of NTM actual (2012.2) WCE service contract.
        /// </summary>
        public const string NTMServiceContractNamespace = "http://www.netvendor.example/NTM/ServiceContract/2012/03";

        /// <summary>
        /// Namespace of NTM data (2012.2) WCF data contract.
        /// </summary>
        public const string NTMDataContractNamespace = "http://www.netvendor.example/NTM/DataContract/2012/03";
    }
}
