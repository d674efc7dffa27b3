/*
 * Typed view of the global NetFlow settings: web chart limits, database maintenance schedule and
 * retention, DNS resolution and cache expiry, source auto-add and node matching, flow processing
 * options, and the default summary period. Properties that have only a getter are read-only
 * through this interface.
 */
namespace ValteMex.Netflow.Common
{
    public interface IGlobalSettingsDALCached
    {
        int WebProgressiveChartTimeThreshold { get; }
        int WebMaxChartIntervals { get; }
        bool DatabaseMaintenanceEnabled { get; set; }
        int DatabaseMaintenanceFlowCorrelationCleanUpPeriod { get; set; }
        int DatabaseMaintenancePeriod { get; set; }
        int NumberOfDaysToRetainCompressedData { get; }
        bool CachingSystemEnabled { get; }
        bool DnsPersistEnabled { get; set; }
        bool DnsOnDemandEnabled { get; set; }
        int SmartFilteringKeepTopPercentage { get; set; }
        bool RetainUnmanagedInterfaceData { get; }
        /// <summary>
        /// The execution time is exposed as a string, not as a time type.
        /// </summary>
        string DatabaseMaintenanceExecutionTime { get; set; }
        int CacheExpirationDays { get; set; }
        int CacheExpirationDaysNotResolved { get; set; }
        bool AutoAddSources { get; set; }
        bool MatchNodeByMoreIpAddresses { get; }       
        bool DnsResolverUseNetbiosFunction { get; set; }
        bool RetainUnmonitoredPortsData { get; set; }
        bool IPv6FlowProcessingEnabled { get; set; }
        bool MerakiMxInterfaceMapping { get; set; }
        string DefaultSummaryTimePeriod { get; set; }
    }
}
