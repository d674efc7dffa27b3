/*
 * Holds fixed identifiers for this contract: two service IDs, two contract namespace URIs and
 * three indication type names.
 */
namespace ValteMex.Orion.LogMgmt.Contract
{
    public static class Constants
    {
        public const string ServiceId = "OLM.BusinessLayer";
        public const string MibPluginServiceId = "OLM.MibPlugin";

        public const string ContractNamespace = "http://schemas.logplatform.example/2018/05/OLM/BusinessLayerPlugin";
        public const string MibPluginContractNamespace = "http://schemas.logplatform.example/2018/05/OLM/MibPlugin";

        /// <summary>
        /// Unlike the const values above, these are static readonly fields, so they are read at run
        /// time rather than copied into calling assemblies.
        /// </summary>
        public static readonly string LicenseResetIndicationType = "Orion.OLM.LicenseReset";
        public static readonly string LicenseExpirationIndicationType = "Orion.OLM.LicenseExpiration";
        public static readonly string NodeLicensingChangeIndicationType = "Orion.OLM.NodeLicensingChange";
    }
}
