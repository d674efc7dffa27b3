/*
 * Records communication statistics for an orchestrator type into two sets of performance counters:
 * a per-process set whose instance name is the current process ID, and a multi-process aggregate
 * set. The constructor builds four OrchestratorPerformanceCounter entries, creates both counter
 * sets from their combined creation data, and wires every entry to both sets, so each Record
 * method updates both sets at once. Derived classes supply the category names and orchestrator
 * type, which the base constructor reads before any derived constructor body runs, so those
 * overrides cannot depend on fields a derived constructor sets.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ValteMex.Common.Diagnostics;

namespace ValteMex.Orion.Orchestrators.Common.Diagnostics
{
    public abstract class CommunicationPerformanceCounters : ICommunicationDiagnostics
    {
        private readonly OrchestratorPerformanceCounter[] performanceCounters;
        private const string RawRequest = "RawRequest";
        private const string SentRequest = "SentRequest";
        private const string LimitReached = "RateLimitReached";
        private const string OtherFailures = "OtherFailures";
        /// <summary>
        /// Each index is the list count just before its counter is added, so the four indices come
        /// out as 0, 1, 2 and 3 and address performanceCounters directly.
        /// </summary>
        private readonly int rawRequestIndex;
        private readonly int sentRequestIndex;
        private readonly int limitReachedIndex;
        private readonly int otherFailuresIndex;

        protected abstract string PerfCounterCategory { get; }
        protected abstract string PerfCounterCategoryAggregate { get; }
        protected abstract string OrchestratorType { get; }

        protected CommunicationPerformanceCounters()
        {
            var counters = new List<OrchestratorPerformanceCounter>();

            rawRequestIndex = counters.Count;
            counters.Add(new OrchestratorPerformanceCounter(RawRequest, false));

            sentRequestIndex = counters.Count;
            counters.Add(new OrchestratorPerformanceCounter(SentRequest, true));

            limitReachedIndex = counters.Count;
            counters.Add(new OrchestratorPerformanceCounter(LimitReached, false));

            otherFailuresIndex = counters.Count;
            counters.Add(new OrchestratorPerformanceCounter(OtherFailures, false));

            performanceCounters = counters.ToArray();

            // One disable flag, looked up for the orchestrator type, applies to both counter sets.
            var disable = PerformanceCounters.IsDisabled(OrchestratorType, false);
            var multi = new PerformanceCountersMultiProcess(PerfCounterCategoryAggregate, CreateCounterCollection())
            {
                Disabled = disable
            };
            multi.Initialize(TimeSpan.FromSeconds(1));

            var single = new PerformanceCounters(PerfCounterCategory, CreateCounterCollection(), $"PID:{Process.GetCurrentProcess().Id}")
            {
                Disabled = disable
            };
            single.Initialize(TimeSpan.FromSeconds(1));

            foreach (var counter in performanceCounters)
            {
                counter.Initialize(single, multi);
            }
        }

        /// <summary>
        /// Concatenates the creation data of all four entries: two definitions each plus two more
        /// for SentRequest, which tracks duration, giving ten. It iterates performanceCounters, so
        /// it must run after that array is assigned.
        /// </summary>
        private CounterCreationDataCollection CreateCounterCollection()
        {
            var collextion = new CounterCreationDataCollection();

            foreach (var counter in performanceCounters)
            {
                collextion.AddRange(counter.CounterCreationData());
            }

            return collextion;
        }

        public void RecordRawRequest()
        {
            performanceCounters[rawRequestIndex].IncreaseCounters();
        }

        /// <summary>
        /// elapsedTicks feeds the SentRequest average-duration timer; the other Record methods pass
        /// no duration because their entries keep none.
        /// </summary>
        public void RecordSentRequest(long elapsedTicks)
        {
            performanceCounters[sentRequestIndex].IncreaseCounters(elapsedTicks);
        }

        public void RecordLimitReached()
        {
            performanceCounters[limitReachedIndex].IncreaseCounters();
        }

        public void RecordOtherFailures()
        {
            performanceCounters[otherFailuresIndex].IncreaseCounters();
        }
    }
}
