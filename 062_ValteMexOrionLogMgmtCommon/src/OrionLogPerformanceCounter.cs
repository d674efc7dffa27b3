/*
 * Keeps one family of performance counters for this process and, optionally, a matching family
 * aggregated across processes, all named from one base name. CounterCreationData describes the
 * counters to register. Initialize attaches the counter objects, and until a side is attached the
 * update methods skip it. Increments go to both sides. Queue length is written as an absolute
 * value on the process counter but as a change on the aggregate. Reset removes this process's
 * share from the aggregate before zeroing its own counters.
 */
using System;
using System.Diagnostics;
using System.Threading;

using ValteMex.Common.Diagnostics;

namespace ValteMex.Orion.LogMgmt.Common
{
    public sealed class OrionLogPerformanceCounter
    {
        /// <summary>
        /// Guards only the queue-length writes to the process counter, and only among calls on this
        /// instance.
        /// </summary>
        private readonly ReaderWriterLockSlim singleCounterQueueLock = new ReaderWriterLockSlim();

        private readonly bool includeAverageDuration;
        private readonly bool includeQueueLength;

        private readonly string totalCountName;
        private readonly string averageTimeName;
        private readonly string queueLengthName;
        private readonly string averageTimeNameBase;
        private readonly string averageCountName;

        private PerformanceCountersMultiProcess aggregateCounter;
        private PerformanceCounters singleCounter;

        /// <summary>
        /// Set by Initialize; while a flag is false its counter object is never touched, so calls
        /// made before Initialize do nothing.
        /// </summary>
        private bool singleCounterInitialized;
        private bool aggregateCounterInitialized;

        /// <summary>
        /// The queue length this process last added to the aggregate, kept so later updates and
        /// Reset can apply differences; it changes only when an aggregate counter is attached.
        /// </summary>
        private long lastQueueLength;

        public OrionLogPerformanceCounter(string name)
            : this(name, true)
        {
        }

        public OrionLogPerformanceCounter(string name, bool includeAverageDuration)
            : this(name, includeAverageDuration, false)
        {
        }

        public OrionLogPerformanceCounter(string name, bool includeAverageDuration, bool includeQueueLength)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("name");
            }

            this.includeAverageDuration = includeAverageDuration;
            this.includeQueueLength = includeQueueLength;

            // For base name "Parse" the counters are ParseTotalCount, ParseAvgPerSecond,
            // ParseAvgDuration, ParseQueueLength and ParseAvgDurationBase.
            totalCountName = name + "TotalCount";
            averageCountName = name + "AvgPerSecond";
            averageTimeName = name + "AvgDuration";
            queueLengthName = name + "QueueLength";
            averageTimeNameBase = averageTimeName + "Base";
        }

        public CounterCreationDataCollection CounterCreationData()
        {
            CounterCreationDataCollection result = new CounterCreationDataCollection
            {
                new CounterCreationData(totalCountName, string.Empty, PerformanceCounterType.NumberOfItems64),
                new CounterCreationData(averageCountName, string.Empty, PerformanceCounterType.RateOfCountsPerSecond32)
            };

            if (includeQueueLength)
            {
                result.Add(new CounterCreationData(queueLengthName, string.Empty, PerformanceCounterType.NumberOfItems32));
            }

            if (includeAverageDuration)
            {
                // An AverageTimer32 counter needs its AverageBase counter added right after it, so
                // these two must stay together and in this order.
                result.Add(new CounterCreationData(averageTimeName, string.Empty, PerformanceCounterType.AverageTimer32));
                result.Add(new CounterCreationData(averageTimeNameBase, string.Empty, PerformanceCounterType.AverageBase));
            }

            return result;
        }

        public void Initialize(PerformanceCounters otherSingleCounter)
        {
            Initialize(otherSingleCounter, null);
        }

        public void Initialize(PerformanceCounters otherSingleCounter, PerformanceCountersMultiProcess otherMultiCounter)
        {
            singleCounter = otherSingleCounter;
            // Passing null for either argument switches that side off; a later call replaces both
            // sides.
            singleCounterInitialized = singleCounter != null;

            // otherMultiCounter can be null even when otherSingleCounter is defined
            aggregateCounter = otherMultiCounter;
            aggregateCounterInitialized = aggregateCounter != null;
        }

        public void IncreaseCount()
        {
            // Counts one message with zero elapsed ticks, so when average duration is on this
            // raises the base without adding time.
            IncreaseCounters(0, 1);
        }

        public void IncreaseCount(long count)
        {
            IncreaseCounters(0, count);
        }

        public void IncreaseElapsed(long elapsedTicks)
        {
            // Counts one message that took elapsedTicks; for example, 500 ticks adds 1 to the
            // total, the rate and the base, and 500 to the duration counter.
            IncreaseCounters(elapsedTicks, 1);
        }

        public void Reset()
        {
            if (aggregateCounterInitialized)
            {
                // The process total is read here before the process counters are zeroed below,
                // which is why the aggregate is handled first; for example, an aggregate of 30
                // with this process at 12 becomes 18.
                long singleCounterTotalCount = singleCounterInitialized ? singleCounter.GetValue(totalCountName) : 0;

                aggregateCounter.SetValue(totalCountName, aggregateCounter.GetValue(totalCountName) - singleCounterTotalCount);
                // The aggregate's rate and average counters are set to zero outright rather than
                // reduced by this process's share.
                aggregateCounter.SetValue(averageCountName, 0);

                if (includeQueueLength)
                {
                    // Exchange takes this process's last reported queue length and clears it, so a
                    // later SetQueueLength computes its change from zero.
                    long singleCounterQueueLength = Interlocked.Exchange(ref lastQueueLength, 0);
                    aggregateCounter.SetValue(queueLengthName, aggregateCounter.GetValue(queueLengthName) - singleCounterQueueLength);
                }

                if (includeAverageDuration)
                {
                    aggregateCounter.SetValue(averageTimeName, 0);
                    aggregateCounter.SetValue(averageTimeNameBase, 0);
                }
            }

            if (singleCounterInitialized)
            {
                singleCounter.SetValue(totalCountName, 0);
                singleCounter.SetValue(averageCountName, 0);

                if (includeQueueLength)
                {
                    singleCounter.SetValue(queueLengthName, 0);
                }

                if (includeAverageDuration)
                {
                    singleCounter.SetValue(averageTimeName, 0);
                    singleCounter.SetValue(averageTimeNameBase, 0);
                }
            }
        }

        public void IncreaseCounters(long elapsedTicks, long messageCount)
        {
            if (singleCounterInitialized)
            {
                // The rate counter receives the same count as the total; the system derives the
                // per-second figure from successive samples.
                singleCounter.IncrementBy(totalCountName, messageCount);
                singleCounter.IncrementBy(averageCountName, messageCount);

                if (includeAverageDuration)
                {
                    singleCounter.IncrementBy(averageTimeName, elapsedTicks);
                    singleCounter.IncrementBy(averageTimeNameBase, messageCount);
                }
            }

            if (aggregateCounterInitialized)
            {
                aggregateCounter.IncrementBy(totalCountName, messageCount);
                aggregateCounter.IncrementBy(averageCountName, messageCount);

                if (includeAverageDuration)
                {
                    aggregateCounter.IncrementBy(averageTimeName, elapsedTicks);
                    aggregateCounter.IncrementBy(averageTimeNameBase, messageCount);
                }
            }
        }

        /// <summary>
        /// The single counter's queue length is set, not incremented, and written only when the
        /// value actually changes; the aggregate gets only this process's change, so it holds the sum
        /// over processes.
        /// </summary>
        public void SetQueueLength(int value)
        {
            if (singleCounterInitialized && includeQueueLength)
            {
                CompareExchangeValue(singleCounter, queueLengthName, value, singleCounterQueueLock, (last, actual) => last != actual);
            }

            if (aggregateCounterInitialized && includeQueueLength)
            {
                // Exchange stores the new length and returns the previous one, so the aggregate
                // moves by the difference: going from 5 to 8 adds 3, and then going to 2 subtracts
                // 6.
                long delta = value - Interlocked.Exchange(ref lastQueueLength, value);
                if (delta != 0)
                {
                    aggregateCounter.IncrementBy(queueLengthName, delta);
                }
            }
        }

        /// <summary>
        /// Reads under an upgradeable read lock and takes the write lock only when updateCondition
        /// holds; it then reads and checks again before setting, so the write lock is held only
        /// when a change is likely.
        /// </summary>
        private static void CompareExchangeValue(PerformanceCounters counter, string counterName, long currentValue, ReaderWriterLockSlim counterLock, Func<long, long, bool> updateCondition)
        {
            counterLock.EnterUpgradeableReadLock();
            try
            {
                long previousValue = counter.GetValue(counterName);
                if (updateCondition(previousValue, currentValue))
                {
                    counterLock.EnterWriteLock();
                    previousValue = counter.GetValue(counterName);
                    try
                    {
                        if (updateCondition(previousValue, currentValue))
                        {
                            counter.SetValue(counterName, currentValue);
                        }
                    }
                    finally
                    {
                        counterLock.ExitWriteLock();
                    }
                }
            }
            finally
            {
                counterLock.ExitUpgradeableReadLock();
            }
        }
    }
}
