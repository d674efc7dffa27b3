/*
 * Records SNMP query statistics in two sets of Windows performance counters built from the same
 * eight counter definitions: an aggregate set under one category and a per-process set under
 * another, whose instance is named after the current process id. Each public Increment method
 * updates the same counter name in both sets, and the missing-OID and timeout methods also add to
 * the general error count. The object is created lazily by the Instance property under
 * double-checked locking, and SetCustomInstance can replace what Instance returns. The constructor
 * reads one disabled flag and applies it to both sets before initializing them.
 */
using System;
using System.Diagnostics;
using ValteMex.Common.Diagnostics;
using ValteMex.Logging;

namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// Singleton container for SNMP performance counters
    /// </summary>
    public sealed class PerfCounters : IPerfCounters
    {
        private const string PerfCounterCategoryPerInstance = "ValteMex: Snmp Benchmarks";
        private const string PerfCounterCategoryAggregate = "ValteMex: Snmp Benchmarks Aggregate";
        /// <summary>
        /// Each name is both registered by CreateCounterCollection and passed to the Increment
        /// calls, so one constant ties a counter's definition to every update of it.
        /// </summary>
        private const string SnmpQueryCount = "SnmpQueryCount";
        private const string SnmpQueryCountPerSecond = "SnmpQueryCountPerSecond";
        private const string SnmpRetriedCount = "SnmpRetriedCount";
        private const string SnmpErrorCount = "SnmpErrorCount";
        private const string SnmpErrorMissingOidCount = "SnmpErrorMissingOidCount";
        private const string SnmpTimeoutCount = "SnmpTimeoutCount";
        /// <summary>
        /// The average timer and its base work as a pair: the shown value comes from the
        /// accumulated timer total divided by the base count, so every measurement must add to both
        /// or the average drifts.
        /// </summary>
        private const string SnmpAvgQueryExectuionTime = "SnmpAvgQueryExectuionTime";
        private const string SnmpAvgQueryExectuionTimeBase = "SnmpAvgQueryExectuionTimeBase";

        //keeps track across all processes
        private PerformanceCountersMultiProcess _aggregate;

        //only statistics from current process
        private PerformanceCounters _counters;

        /// <summary>
        /// Stays null until Instance is first read, unless SetCustomInstance assigns it earlier.
        /// </summary>
        private static IPerfCounters _instance;
        /// <summary>
        /// <para>Singleton</para>
        /// <para>Factory method to get PerfCounters</para>
        /// </summary>
        public static IPerfCounters Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists; the inner check under
                // the lock stops two threads that both saw null from each constructing a
                // PerfCounters.
                if (_instance == null)
                {
                    lock (_syncLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new PerfCounters();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// this is only for unit testing to verify that it is not called when off
        /// </summary>
        /// <param name="instance"></param>
        public static void SetCustomInstance(IPerfCounters instance)
        {
            // Takes no lock and overwrites any instance already created, so every later Instance
            // read returns the supplied object.
            _instance = instance;
        }

        readonly Log _log = new Log();


        /// <summary>
        /// Creates and initializes the performance counters
        /// </summary>
        public PerfCounters()
        {
            SetupCounters();
        }

        /// <summary>
        /// Called once for each counter set, so each set receives its own collection object holding
        /// identical definitions.
        /// </summary>
        private CounterCreationDataCollection CreateCounterCollection()
        {
            var counters = new CounterCreationDataCollection();
            counters.Add(
                new CounterCreationData(
                    SnmpQueryCount,
                    string.Empty,
                    PerformanceCounterType.NumberOfItems64));
            // A per-second rate is computed from how much the count changes between samples, which
            // is why IncrementQueryCount bumps it on every query alongside the running total.
            counters.Add(
                new CounterCreationData(
                    SnmpQueryCountPerSecond,
                    string.Empty,
                    PerformanceCounterType.RateOfCountsPerSecond32));
            counters.Add(
                new CounterCreationData(
                    SnmpRetriedCount,
                    string.Empty,
                    PerformanceCounterType.NumberOfItems32));
            counters.Add(
                new CounterCreationData(
                    SnmpErrorCount,
                    string.Empty,
                    PerformanceCounterType.NumberOfItems32));
            counters.Add(
                new CounterCreationData(
                    SnmpErrorMissingOidCount,
                    string.Empty,
                    PerformanceCounterType.NumberOfItems32));
            counters.Add(
                new CounterCreationData(
                    SnmpTimeoutCount,
                    string.Empty,
                    PerformanceCounterType.NumberOfItems32));
            counters.Add(
                new CounterCreationData(
                    SnmpAvgQueryExectuionTime,
                    string.Empty,
                    PerformanceCounterType.AverageTimer32));
            counters.Add(
                new CounterCreationData(
                    SnmpAvgQueryExectuionTimeBase,
                    string.Empty,
                    PerformanceCounterType.AverageBase));

            return counters;
        }

        private void SetupCounters()
        {
            // One value is read and assigned to both sets, so the aggregate and per-process
            // counters are always switched on or off together.
            bool disabled = PerformanceCounters.IsDisabled("SNMP", true);

            _aggregate = new PerformanceCountersMultiProcess(PerfCounterCategoryAggregate, CreateCounterCollection());
            _aggregate.Disabled = disabled;
            _aggregate.Initialize(TimeSpan.FromSeconds(1));

            // Using the process id gives each process its own instance in the per-process
            // category, for example a process with id 1234 writes under the instance name
            // PID:1234.
            string instanceName = string.Format("PID:{0}", Process.GetCurrentProcess().Id);
            _counters = new PerformanceCounters(PerfCounterCategoryPerInstance, CreateCounterCollection(), instanceName);
            _counters.Disabled = disabled;
            _counters.Initialize(TimeSpan.FromSeconds(1));
        }

        /// <summary>
        /// Increment snmp query count by 1
        /// </summary>
        public void IncrementQueryCount()
        {
            _aggregate.Increment(SnmpQueryCount);
            _counters.Increment(SnmpQueryCount);

            _aggregate.Increment(SnmpQueryCountPerSecond);
            _counters.Increment(SnmpQueryCountPerSecond);
        }

        /// <summary>
        /// Increment snmp error count by 1
        /// </summary>
        public void IncrementErrorCount()
        {
            _aggregate.Increment(SnmpErrorCount);
            _counters.Increment(SnmpErrorCount);
        }

        /// <summary>
        /// Increment snmp retry count by 1
        /// </summary>
        public void IncrementRetriedCount()
        {
            _aggregate.Increment(SnmpRetriedCount);
            _counters.Increment(SnmpRetriedCount);
        }

        /// <summary>
        /// Increment snmp missing oid count by 1
        /// </summary>
        public void IncrementMissingOidCount()
        {
            _aggregate.Increment(SnmpErrorMissingOidCount);
            _counters.Increment(SnmpErrorMissingOidCount);
            // The error count therefore already includes missing-OID events; a caller that also
            // calls IncrementErrorCount for the same event counts it twice.
            IncrementErrorCount();
        }

        /// <summary>
        /// Increment snmp timeout count by 1
        /// </summary>
        public void IncrementSnmpTimeoutCount()
        {
            _aggregate.Increment(SnmpTimeoutCount);
            _counters.Increment(SnmpTimeoutCount);
            // As with missing OIDs, a timeout also adds one to the general error count.
            IncrementErrorCount();
        }

        /// <summary>
        /// Record time taken by a query based on execution. When you dispose returned object,
        /// time between these two events (in ms) is recorded as Snmp query execution
        /// </summary>
        /// <returns>Object whose disposing will record query execution in ms</returns>
        public IDisposable MessureAvgQueryExecutionTime()
        {
            // The callback receives the measured amount n, adds it to the timer counter and adds
            // one to the base in each set; the second argument is true only when both sets are
            // disabled.
            return PerformanceCounters.CreateTimeMeasure(n =>
                {
                    _aggregate.IncrementBy(SnmpAvgQueryExectuionTime, n);
                    _aggregate.Increment(SnmpAvgQueryExectuionTimeBase);

                    _counters.IncrementBy(SnmpAvgQueryExectuionTime, n);
                    _counters.Increment(SnmpAvgQueryExectuionTimeBase);
                },
                _counters.Disabled && _aggregate.Disabled);
        }

        /// <summary>
        /// Declared last, but static field initializers run before any static member of the class
        /// is first used, so Instance always locks on a non-null object.
        /// </summary>
        private static readonly object _syncLock = new object();
    }
}
