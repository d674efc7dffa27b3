using System;
using System.Diagnostics;
using ValteMex.Common.Diagnostics;

namespace ValteMex.Orion.Orchestrators.Common.Diagnostics
{
    /// <summary>
    /// Represents a performance counter with the ability to calculate an average
    /// </summary>
    public sealed class OrchestratorPerformanceCounter
    {
        /// <summary>
        /// The name of the counter keeping track of the overall count of this counter
        /// </summary>
        private readonly string totalCountName;

        /// <summary>
        /// The name of the counter keeping track of the averge time
        /// </summary>
        private readonly string averageTimeName;

        /// <summary>
        /// The name of the counter used as a base for calculating the average time
        /// </summary>
        private readonly string averageTimeNameBase;

        /// <summary>
        /// The name of the counter to keep track of the number of counts/sec
        /// </summary>
        private readonly string averageCountName;

        /// <summary>
        /// Indicates whether this counter should keep track of time and therefore show an average time in addition to an rate of counts/sec
        /// </summary>
        private readonly bool includeAverageDuration;

        /// <summary>
        /// The multi-process counter class that this counter will use if initialized
        /// </summary>
        private PerformanceCountersMultiProcess aggregateCounter;

        /// <summary>
        /// The counter class that this counter will use if initialized
        /// </summary>
        private PerformanceCounters singleCounter;

        /// <summary>
        /// Indicates whether the counter class has been initialized and should be used
        /// </summary>
        private bool singleCounterInitialized;

        /// <summary>
        /// Indicates whether the multi-process counter class has been initialized and should be used
        /// </summary>
        private bool aggregateCounterInitialized;

        /// <summary>
        /// Initializes a new instance of the <see cref="OrchestratorPerformanceCounter"/> class
        /// </summary>
        /// <param name="name">The internal name of the counter</param>
        /// <param name="includeAverageDuration">Indicates whether this counter should keep track of time and therefore show an average time in addition to an rate of counts/sec</param>
        public OrchestratorPerformanceCounter(string name, bool includeAverageDuration)
        {
            // An empty name is also rejected, with ArgumentNullException.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            this.includeAverageDuration = includeAverageDuration;

            // For name "SentRequest" this gives SentRequestTotalCount, SentRequestAvgPerSecond,
            // SentRequestAvgDuration and SentRequestAvgDurationBase.
            this.totalCountName = name + "TotalCount";
            this.averageCountName = name + "AvgPerSecond";
            this.averageTimeName = name + "AvgDuration";
            this.averageTimeNameBase = this.averageTimeName + "Base";
        }

        /// <summary>
        /// Returns a collection containing the necessary information to create the counter(s) associated with this counter.
        /// </summary>
        /// <returns>A collection containing the <see cref="CounterCreationData"/> necessary to create the performance counter(s) associated with this counter</returns>
        public CounterCreationDataCollection CounterCreationData()
        {
            // These names must match the names incremented in IncreaseCounters, or increments
            // target counters that were never created.
            var range = new CounterCreationDataCollection()
            {
                new CounterCreationData(this.totalCountName, string.Empty, PerformanceCounterType.NumberOfItems32),
                new CounterCreationData(this.averageCountName, string.Empty, PerformanceCounterType.RateOfCountsPerSecond32),
            };

            // AverageTimer32 needs an AverageBase counter created directly after it in the
            // collection.
            if (this.includeAverageDuration)
            {
                range.Add(new CounterCreationData(this.averageTimeName, string.Empty, PerformanceCounterType.AverageTimer32));
                range.Add(new CounterCreationData(this.averageTimeNameBase, string.Empty, PerformanceCounterType.AverageBase));
            }

            return range;
        }

        /// <summary>
        /// Initializes this counter to use the given performance counter object
        /// </summary>
        /// <param name="singleCounters">The <see cref="PerformanceCounters"/> to use</param>
        public void Initialize(PerformanceCounters singleCounters)
        {
            // The cast selects the two-argument overload, leaving the aggregate counter unused.
            Initialize(singleCounters, null);
        }

        /// <summary>
        /// Initializes this counter to use the given performance counter objects
        /// </summary>
        /// <param name="singleCounters">The <see cref="PerformanceCounters"/> to use</param>
        /// <param name="multiCounters">The <see cref="PerformanceCountersMultiProcess"/> to use</param>
        public void Initialize(PerformanceCounters singleCounters, PerformanceCountersMultiProcess multiCounters)
        {
            this.singleCounter = singleCounters;
            // A null argument leaves that counter set unused; increments then skip it without
            // error.
            this.singleCounterInitialized = this.singleCounter != null;

            this.aggregateCounter = multiCounters;
            this.aggregateCounterInitialized = this.aggregateCounter != null;
        }

        /// <summary>
        /// Increases all necessary areas of this counter
        /// </summary>
        public void IncreaseCounters()
        {
            // Zero ticks only matters with average duration, where it counts a sample with no
            // elapsed time and lowers the average.
            IncreaseCounters(0);
        }

        /// <summary>
        /// Increases all necessary areas of this counter using the given number of ticks as the duration
        /// </summary>
        /// <param name="elapsedTicks">The number of ticks to use</param>
        public void IncreaseCounters(long elapsedTicks)
        {
            if (this.singleCounterInitialized)
            {
                this.singleCounter.Increment(this.totalCountName);
                this.singleCounter.Increment(this.averageCountName);

                // The timer gains the elapsed ticks and the base gains one, so the average is
                // total ticks divided by samples.
                if (this.includeAverageDuration)
                {
                    this.singleCounter.IncrementBy(this.averageTimeName, elapsedTicks);
                    this.singleCounter.Increment(this.averageTimeNameBase);
                }
            }

            if (this.aggregateCounterInitialized)
            {
                this.aggregateCounter.Increment(this.totalCountName);
                this.aggregateCounter.Increment(this.averageCountName);

                if (this.includeAverageDuration)
                {
                    this.aggregateCounter.IncrementBy(this.averageTimeName, elapsedTicks);
                    this.aggregateCounter.Increment(this.averageTimeNameBase);
                }
            }
        }
    }
}
