/*
 * Supplies VeloCloud-specific performance counter category names and an orchestrator type to the
 * shared communication counter base class, and exposes them through one lazily created instance.
 */
using ValteMex.Logging;
using ValteMex.Orion.Orchestrators.Common.Diagnostics;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.Diagnostics
{
    public class VeloCloudCommunicationPerformanceCounters : CommunicationPerformanceCounters
    {
        private static VeloCloudCommunicationPerformanceCounters instance;

        /// <summary>
        /// The constructor is private, so code outside this class can only get the object through
        /// Instance.
        /// </summary>
        private VeloCloudCommunicationPerformanceCounters()
        {
        }
		
        /// <summary>
        /// The first read creates the object and stores it in the static field, and later reads
        /// return that stored object.
        /// </summary>
        public static VeloCloudCommunicationPerformanceCounters Instance => instance ?? (instance = new VeloCloudCommunicationPerformanceCounters());
        protected override string PerfCounterCategory => "ValteMex: Orchestrators VeloCloud API";

        protected override string PerfCounterCategoryAggregate => "ValteMex: Orchestrators VeloCloud API Aggregate";
        protected override string OrchestratorType => "Orchestrators.VeloCloud";
    }
}
