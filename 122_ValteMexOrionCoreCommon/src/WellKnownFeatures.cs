/*
 * Names feature keys checked against the enabled-feature list. IsFeatureEnabled compares them
 * ordinally ignoring case, so they need to match the stored names only up to case.
 */
namespace ValteMex.Orion.Core.Common
{
    public static class WellKnownFeatures
    {
        public static string Traps => "Traps";

        public static string Syslog => "Syslog";

        public static string PollingEngine => "PollingEngine";

        public static string Website => "Website";

        public static string Vim => "Vim";

        public static string STMFC => "STMFC";

        public static string UDTAlerting => "UDT.Alerting";

        public static string UDTHistoricalData => "UDT.HistoricalData";

        public static string VMMaster => "VM.Master";

        public static string VMSlave => "VM.Slave";

        /// <summary>
        /// The value has no prefix and is just FreeICMPNode.
        /// </summary>
        public static string CoreFeatureManagerFeaturesFreeICMPNode => "FreeICMPNode";
    }
}
