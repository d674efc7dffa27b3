/*
 * Maintains moving-average copies of existing performance counters in a separate category named
 * after the source category plus a suffix. Initialize stores and validates the source category and
 * passes it on to the read-only registry; DefineAverageCounter registers each source counter there
 * and pairs it with a time-window averager; CreateCounters builds the average category and opens a
 * writable counter per entry; UpdateSample reads a fresh source value, feeds the averager and
 * writes the average. The calls must come in that order, since UpdateSample writes through the
 * counter that CreateCounters assigns.
 */
using ValteMex.Netflow.Utils.Averagers;
using System.Diagnostics;
using System.Collections.Generic;
using ValteMex.Logging;
using System;

namespace ValteMex.Netflow.Common
{
    public static class SWAveragePerfMonCounters
    {
        private static readonly Log _log = new Log();
        /// <summary>
        /// Keyed by counter name, the same key the read-only registry uses, so one name links the
        /// source reading to its average.
        /// </summary>
        private static readonly Dictionary<string, PerformanceCounterData> _perfCounters = new Dictionary<string, PerformanceCounterData>();
        private static string _categoryName;
        /// <summary>
        /// Appended to the source category, so a category "X" gets its averages in "X Averages".
        /// </summary>
        private const string PostfixCatagoryName = " Averages";

        public static void Initialize(string categoryName)
        {
            // Stored before validation, so an invalid name stays stored even after the exception
            // below.
            _categoryName = categoryName;
            ValidateCategory(_categoryName);
            // The read-only registry keeps only the first real category name it receives.
            ReadOnlyPerfMonCounters.SetCategoryName(_categoryName);
        }

        /// <summary>
        /// Before Initialize the category is null, so validation throws ArgumentNullException.
        /// </summary>
        public static void DefineAverageCounter(string counterName, TimeSpan timeToAverageOver)
        {
            DefineAverageCounter(counterName,
                _categoryName,
                null,
                timeToAverageOver);
        }

        public static void DefineAverageCounter(string counterName,
          string categoryName,
          string instanceName,
          TimeSpan timeToAverageOver)
        {
            // An invalid category throws instead of being logged, unlike a missing counter.
            ValidateCategory(categoryName);
            PerformanceCounterType counterType;
            // A counter that does not exist in the category is logged and not registered.
            if (false == GetCounterType(counterName, categoryName, instanceName, out counterType))
            {
                _log.ErrorFormat("Unable to get performance counter {0} to create an average performance from.", counterName);
                return;
            }
            ReadOnlyPerfMonCounters.DefineCounter(counterName, categoryName, instanceName);

            // The first definition of a name wins, so a later call with another averaging window
            // is ignored.
            if (false == _perfCounters.ContainsKey(counterName))
            {
                _perfCounters.Add(counterName, new PerformanceCounterData()
                {
                    CounterType = counterType,
                    AverageCalculator = new AverageOverTime<long, LongAverager>(timeToAverageOver)
                });
            }
        }

        public static void CreateCounters()
        {
            var averageCategoryName = _categoryName + PostfixCatagoryName;
      
            bool recreateCounters = true;
            _log.DebugFormat("Creating average counters for category [{0}] ...", averageCategoryName);
            try
            {
                if (PerformanceCounterCategory.Exists(averageCategoryName))
                {
                    foreach (var item in _perfCounters)
                    {
                        if (false == PerformanceCounterCategory.CounterExists(item.Key, averageCategoryName))
                        {
                            recreateCounters = true;
                            break;
                        }
                    }
                }
                else
                {
                    _log.DebugFormat("Category [{0}] does not exist! Recreating then ...", averageCategoryName);
                    recreateCounters = true;
                }

                if (recreateCounters)
                {
                    _log.Debug("Re-creating counters...");

                    // Deleting the whole category removes all its existing counters before it is
                    // created again with the current set.
                    RemoveCounters(averageCategoryName);

                    var counters = new CounterCreationDataCollection();
                    foreach (var item in _perfCounters)
                    {
                        _log.DebugFormat("Adding average counter [{0}] with duration {1} to CounterCreationDataCollection ...",
                            item.Key, item.Value.AverageCalculator.TimeToAverageOver);
                        // Each average counter is created with an empty help text and the type
                        // GetPerformanceCounterType returns.
                        counters.Add(new CounterCreationData(item.Key, string.Empty, GetPerformanceCounterType(item.Value.CounterType)));
                    }
                    // With no defined counters the category is not created and the finally block
                    // has nothing to open.
                    if (counters.Count > 0)
                    {
                        _log.DebugFormat("Creating category [{0}] ...", averageCategoryName);
                        // A single-instance category, so the averages have no instance names.
                        PerformanceCounterCategory.Create(averageCategoryName, string.Empty, PerformanceCounterCategoryType.SingleInstance, counters);
                    }
                }
            }
            catch (FormatException)
            {
                ValteMex.Orion.Common.SWEventLogging.WriteEntry(
                    String.Format("Error occured during the creating average counters " +
                        "for category [{0}]. " +
                        "Registry section for counters might be broken. " +
                        "Please try to execute 'lodctr /R' from cmd under admin account to resolve the issue. ",
                        averageCategoryName),
                    EventLogEntryType.Error);
                throw;
            }
            finally
            {
                // The finally block runs even after a failure or rethrow, so every entry still
                // gets a writable counter object for the average category.
                _log.Debug("Now create the performance average counter instances");
                foreach (var item in _perfCounters)
                {
                    var perfCntr = new PerformanceCounter(averageCategoryName, item.Key, false);
                    item.Value.AverageCounter = perfCntr;
                }
            }
        }

        /// <summary>
        /// Returns NumberOfItems64 for any source type, so each average is written as a plain
        /// 64-bit value whatever the source counter measures.
        /// </summary>
        private static PerformanceCounterType GetPerformanceCounterType(PerformanceCounterType counterType)
        {
            return PerformanceCounterType.NumberOfItems64;
        }

        /// <summary>
        /// An unregistered name is ignored, and any exception is logged rather than thrown, so a
        /// periodic caller keeps running.
        /// </summary>
        public static void UpdateSample(string counterName)
        {
            try
            {
                _log.DebugFormat("UpdateSample for Average PerfMon counter [{0}]", counterName);
                PerformanceCounterData counterData;
                if (_perfCounters.TryGetValue(counterName, out counterData))
                {
                    bool newSample;
                    var value = ReadOnlyPerfMonCounters.GetCounterValue(counterName, out newSample);

                    // No fresh source value, such as a rate counter read less than a second after
                    // its last sample, leaves the average unchanged.
                    if (false == newSample)
                    {
                        return;
                    }

                    counterData.AverageCalculator.AddValue(value);
                    var valToAdd = counterData.AverageCalculator.Average;
                    // If CreateCounters has not run, AverageCounter is null and the resulting
                    // exception is caught and logged below.
                    counterData.AverageCounter.RawValue = valToAdd;
                }
            }
            catch (System.Exception ex)
            {
                _log.Error("Unable to update average counter [" + counterName + "].", ex);
            }
        }

        /// <summary>
        /// Null or empty names throw ArgumentNullException; a name with no registered category
        /// throws ArgumentException.
        /// </summary>
        private static void ValidateCategory(string categoryName)
        {
            if (string.IsNullOrEmpty(categoryName))
            {
                throw new System.ArgumentNullException("categoryName");
            }

            if (!PerformanceCounterCategory.Exists(categoryName))
            {
                throw new System.ArgumentException("The performance counter category '" + categoryName + "' does not exist.");
            }
        }

        private static void RemoveCounters(string categoryName)
        {
            _log.DebugFormat("Removing category [{0}] ...", categoryName);
            // A null or absent category is a no-op, so a first run with nothing to delete goes on
            // to creation.
            if (categoryName != null && PerformanceCounterCategory.Exists(categoryName))
            {
                PerformanceCounterCategory.Delete(categoryName);
            }
        }

        private static bool GetCounterType(string counterName, string categoryName, string instanceName, out PerformanceCounterType counterType)
        {
            if (false == PerformanceCounterCategory.CounterExists(counterName, categoryName))
            {
                // A cast value paired with a false return; callers must check the return value
                // before using it.
                counterType = (PerformanceCounterType)(-1);
                return false;
            }
            // A counter is opened only to read its CounterType, using the instance when one is
            // given.
            var perfCounter = new PerformanceCounter(categoryName, counterName);
            if (!string.IsNullOrEmpty(instanceName))
            {
                perfCounter.InstanceName = instanceName;
            }
            counterType = perfCounter.CounterType;
            return true;
        }
    }
}
