/*
 * Setting ID strings for compressed-data retention, database maintenance bailout and step size,
 * and the last update times of IP groups and applications.
 */
namespace ValteMex.Netflow.Common
{
    public static class SettingKeys
    {
        public const string CompressedDataRetainPeriod = "RetainCompressedDataInDays";

        /// <summary>
        /// The constant names and their string values differ: "FlowCorrelation" appears only in the
        /// names, so look settings up by value.
        /// </summary>
        public const string DatabaseMaintenanceFlowCorrelationMinutesBeforeBailout = "DatabaseMaintenanceMinutesBeforeBailout";
        public const string DatabaseMaintenanceFlowCorrelationCleanUpRecordCountByOneStep = "DatabaseMaintenanceCleanUpRecordCountByOneStep";

        public const string LastIPAddressGroupUpdate = "LastIPAddressGroupUpdate";
        public const string LastNetFlowAppsUpdate = "LastApplicationUpdate";
    }
}
