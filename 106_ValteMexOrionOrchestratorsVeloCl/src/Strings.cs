/*
 * Shared constants for the orchestrator integration: the data-contract namespace, poller type ids,
 * vendor and machine-type labels, a rate-limit exception parameter name and device object id
 * prefixes.
 */
namespace ValteMex.Orion.Orchestrators.VeloCloud.Common
{
    public static class Strings
    {
        /// <summary>
        /// Serves as the XML namespace of the fault contract and LoginResult, so changing it
        /// changes their wire format.
        /// </summary>
        internal const string ServiceNamespace = "http://schemas.valtemex.com/2020/Orion";

        public const string OrchestratorDevicesPollerTypeID = "N.Orchestrator_Devices.REST.VeloCloud";

        public const string StatusPollerTypeID = "N.Status.VeloCloud.Native";

        public const string ResponseTimePollerTypeID = "N.ResponseTime.VeloCloud.Native";

        public const string VeloCloudVendor = "VeloCloud Networks, Inc.";

        public const string VeloCloudVendorIcon = "45346.gif";

        public const string VeloCloudMachineType = "VeloCloud Orchestrator";

        public const string VeloCloudRateLimitExceededExceptionParameter = "VeloCloudRateLimitExceeded";

        public const string DevicesSysObjectPrefix = "1.3.6.1.4.1.45346";

        public const string DevicesSysObjectPrefixDefault = "1.3.6.1.4.1.8072.3.2.10";
    }
}
