using ValteMex.Orion.Orchestrators.Common.Diagnostics;

namespace ValteMex.Orion.Orchestrators.Meraki.Api.Diagnostics
{
    /// <summary>
    /// Performance counter for API communication
    /// </summary>
    public class MerakiCommunicationPerformanceCounters : CommunicationPerformanceCounters
    {
        /// <summary>
        /// Singleton
        /// </summary>
        private static MerakiCommunicationPerformanceCounters instance;

        /// <summary>
        /// Private constructor for singleton
        /// </summary>
        private MerakiCommunicationPerformanceCounters() { }

        /// <summary>
        /// Singleton instance
        /// </summary>
        public static MerakiCommunicationPerformanceCounters Instance => instance ??
                                                                         (instance =
                                                                             new MerakiCommunicationPerformanceCounters());

        /// <summary>
        /// Performance counter category
        /// </summary>
        protected override string PerfCounterCategory => "ValteMex: Orchestrators Meraki API";

        /// <summary>
        /// Performance counter category aggregate
        /// </summary>
        protected override string PerfCounterCategoryAggregate =>
            "ValteMex: Orchestrators Meraki API Aggregate";

        /// <summary>
        /// Orchestrator type used by the base counters class; keep it distinct from the values used
        /// by other orchestrators.
        /// </summary>
        protected override string OrchestratorType => "Orchestrators.Meraki";
    }
}
