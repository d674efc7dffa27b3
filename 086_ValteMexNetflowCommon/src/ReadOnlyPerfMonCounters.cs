/*
 * Keeps a static registry of read-only system performance counters keyed by counter name and reads
 * their current values. DefineCounter checks that the counter and the optional instance exist,
 * opens a read-only counter and stores its first sample; GetCounterValue then returns the raw
 * value for item-count types and, for rate and timer types, a value computed from the stored
 * sample and a new one. The default category name is a placeholder that SetCategoryName replaces.
 */
using System.Diagnostics;
using System.Collections.Generic;
using ValteMex.Logging;

namespace ValteMex.Netflow.Common
{
    internal static class ReadOnlyPerfMonCounters
    {
        private static readonly Log _log = new Log();
        private static readonly Dictionary<string, ReadOnlyPerfMonCounterData> _perfCounters = new Dictionary<string, ReadOnlyPerfMonCounterData>();
        private const string STR_ValteMex = "ValteMex";
        /// <summary>
        /// Starts as the placeholder constant, which SetCategoryName treats as unset.
        /// </summary>
        private static string _categoryName = STR_ValteMex;


        public static void SetCategoryName(string initialCategoryName)
        {
            _log.DebugFormat("Setting category name to [{0}] ...", initialCategoryName);
            // Only a null or placeholder category is replaced, so the first real name wins and
            // later calls only log; if the first value passed is null, the next call can still set
            // it.
            if (_categoryName == null || _categoryName.Equals(STR_ValteMex))
            {
                _categoryName = initialCategoryName;
            }
        }

        /// <summary>
        /// Uses the current category name and no instance.
        /// </summary>
        public static void DefineCounter(string counterName)
        {
            DefineCounter(counterName,
                _categoryName,
                null);
        }

        public static void DefineCounter(string counterName,
          string categoryName,
          string instanceName)
        {
            // A missing counter is logged and skipped without throwing, so the name stays
            // unregistered and later reads return 0.
            if (false == PerformanceCounterCategory.CounterExists(counterName, categoryName))
            {
                _log.ErrorFormat("Performance counter {0}\\{1} does not exist.", categoryName, counterName);
                return;
            }

            // The instance is checked only when one is given; null or empty means the counter's
            // single instance.
            if (!string.IsNullOrEmpty(instanceName) && false == PerformanceCounterCategory.InstanceExists(instanceName, categoryName))
            {
                _log.ErrorFormat("Performance counter instance {0} does not exist in category {1}.", instanceName, categoryName);
                return;
            }

            // The registry is keyed by counter name alone, so a second definition of the same name
            // is ignored even if it names another category or instance.
            if (false == _perfCounters.ContainsKey(counterName))
            {
                // Opened read-only, since these counters are only sampled here.
                var newCounter = new PerformanceCounter(categoryName, counterName, true);
                if (!string.IsNullOrEmpty(instanceName))
                {
                    newCounter.InstanceName = instanceName;
                }
                // This first sample becomes the baseline for the first two-sample calculation.
                var sample = newCounter.NextSample();
                _log.DebugFormat("Defining readonly counter [{0}] type=[{1}] category={2} instance={3}",
                    counterName,
                    newCounter.CounterType,
                    categoryName,
                    instanceName != null ? instanceName : string.Empty
                    );
                _perfCounters.Add(counterName, new ReadOnlyPerfMonCounterData()
                {
                    PerformanceCounter = newCounter,
                    PreviousSample = sample,
                    CurrentValue = 0
                });
            }
        }

        /// <summary>
        /// newSample tells the caller whether the value is fresh; an unregistered name returns 0
        /// with newSample false.
        /// </summary>
        public static long GetCounterValue(string counterName, out bool newSample)
        {
            _log.Debug("Reading RO PerfMonCounter");
            ReadOnlyPerfMonCounterData ro;
            if (_perfCounters.TryGetValue(counterName, out ro))
            {
                // Item-count counters need no baseline, so their raw value is returned on every
                // call and always reported as new.
                if (RawValueCounter(ro.PerformanceCounter))
                {
                    newSample = true;
                    return ro.PerformanceCounter.RawValue;
                }
                else if (TwoSampleCounter(ro.PerformanceCounter))
                {
                    // Locking the entry keeps the baseline and the cached value in step when
                    // several threads read the same counter.
                    lock (ro)
                    {
                        var newCount = ro.PerformanceCounter.NextSample();
                        // Fewer than CounterFrequency ticks between samples means less than one
                        // second has passed; the cached value is returned and the baseline kept,
                        // so the next calculation covers the full interval. For example, with a
                        // frequency of 10,000,000 and 4,000,000 elapsed ticks, 0.4 s has passed
                        // and no new value is computed.
                        if ((newCount.CounterTimeStamp - ro.PreviousSample.CounterTimeStamp) < newCount.CounterFrequency)
                        {
                            newSample = false;
                            return ro.CurrentValue;
                        }
                        // The calculated value comes from the change between the two samples; the
                        // new sample then becomes the baseline for the next read.
                        var result = CounterSample.Calculate(ro.PreviousSample, newCount);
                        ro.PreviousSample = newCount;

                        // Convert.ToInt64 rounds the float to the nearest integer, with ties to
                        // even, so 2.5 becomes 2 and 3.5 becomes 4.
                        ro.CurrentValue = System.Convert.ToInt64(result);
                    }
                    newSample = true;
                    return ro.CurrentValue;
                }
                else
                {
                    // Any counter type outside the two groups throws on every read.
                    throw new System.ArgumentOutOfRangeException("Need to extend ReadOnlyPerfMonCounters class to read " + ro.PerformanceCounter.CounterType.ToString() + " counter type.");
                }
            }
            newSample = false;
            return 0;
        }

        /// <summary>
        /// Item-count types whose current value is the raw value.
        /// </summary>
        private static bool RawValueCounter(PerformanceCounter perfMonCounter)
        {
            return perfMonCounter.CounterType == PerformanceCounterType.NumberOfItems32 ||
                   perfMonCounter.CounterType == PerformanceCounterType.NumberOfItems64;
        }

        /// <summary>
        /// Rate and timer types whose value needs two samples.
        /// </summary>
        private static bool TwoSampleCounter(PerformanceCounter perfMonCounter)
        {
            return perfMonCounter.CounterType == PerformanceCounterType.RateOfCountsPerSecond32 ||
                   perfMonCounter.CounterType == PerformanceCounterType.RateOfCountsPerSecond64 ||
                   perfMonCounter.CounterType == PerformanceCounterType.AverageTimer32 ||
                   perfMonCounter.CounterType == PerformanceCounterType.Timer100Ns ||
                   perfMonCounter.CounterType == PerformanceCounterType.Timer100NsInverse;
        }
    }

    /// <summary>
    /// Mutable per-counter state: the open counter, the baseline sample and the last computed
    /// value, which starts at 0.
    /// </summary>
    internal class ReadOnlyPerfMonCounterData
    {
        public PerformanceCounter PerformanceCounter { get; set; }
        public CounterSample PreviousSample { get; set; }
        public long CurrentValue { get; set; }
    }
}
