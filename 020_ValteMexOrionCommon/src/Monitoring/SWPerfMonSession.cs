using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32;
using ValteMex.Logging;

namespace ValteMex.Orion.Common.Monitoring
{
    /// <summary>
    /// SWPerfMonSession is a wrapper of System.Diagnostics.PerformanceCounter
    /// It logs data to Windows Performance Monitor
    /// </summary>
    public class SWPerfMonSession
    {
        private static readonly Log _log = new Log();
        /// <summary>
        /// Keyed by counter name plus "_instance"; filled only by LoadCounterToSession.
        /// </summary>
        private readonly Dictionary<string, PerformanceCounter> _perfCounters = new Dictionary<string, PerformanceCounter>();
        private readonly string _categoryName = string.Empty;
        private readonly string _perfCounterTurnOffFlag = string.Empty;
        private readonly Timer _pfMonTimer;
        /// <summary>
        /// Ten minutes between registry re-reads of the off switch.
        /// </summary>
        private static readonly long _refreshInterval = 600000L; //10min

        /// <summary>
        /// Constructs a SWPerfMonSession object
        /// </summary>
        /// <param name="categoryName">The category of the perfmon counter(s)</param>
        /// <param name="perfCounterTurnOffFlag">Registry tag to turn off the feature</param>
        public SWPerfMonSession(string categoryName, string perfCounterTurnOffFlag)
        {
            // An empty category is rejected as well, even though the exception type says null.
            if (string.IsNullOrEmpty(categoryName))
            {
                throw new ArgumentNullException("categoryName");
            }

            _categoryName = categoryName;
            _perfCounterTurnOffFlag = perfCounterTurnOffFlag;
            // Read once now so the first interval does not run with the default value.
            EnableCounters = IsCounterEnabled(perfCounterTurnOffFlag);
            // One-shot timer. LoadCounterStatus re-arms it after each run, so the next run is not
            // scheduled until the current one finishes.
            _pfMonTimer = new Timer(LoadCounterStatus, null, _refreshInterval, Timeout.Infinite);            
        }
                
        #region counters maniplulation API: IncrementCounter, DecrementCounter, GetValue, SetValue

        /// <summary>Gets or sets boolean value which determines whether we should record given performance counter to the system performance counter.</summary>
        /// <value>The enable counters.</value>
        public bool EnableCounters { get; set; }

        /// <summary>
        /// Counters stay on unless the registry holds a string value that parses as "false". A
        /// missing key, a missing value, a non-string value or a read error all mean enabled.
        /// </summary>
        private static bool IsCounterEnabled(string tag)
        {
            if (string.IsNullOrEmpty(tag))
            {
                return true;
            }

            const string regPath = @"Software\ValteMex\Orion\PerformanceCounters\";

            using (RegistryKey subkey = Registry.LocalMachine.OpenSubKey(regPath))
            {
                if (subkey != null)
                {
                    try
                    {
                        bool value;
                        // Only string registry values parse here; a DWORD gives null through "as
                        // string", so the result is true.
                        if (bool.TryParse(subkey.GetValue(tag) as string, out value))
                        {
                            return value;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Runs on a thread-pool thread. EnableCounters is set without locking while other threads
        /// read it.
        /// </summary>
        private void LoadCounterStatus(object state)
        {
            EnableCounters = IsCounterEnabled(_perfCounterTurnOffFlag);
            _pfMonTimer.Change(_refreshInterval, Timeout.Infinite);
        }

        public void LoadCounterToSession(string counterName)
        {
            LoadCounterToSession(counterName, string.Empty);
        }

        /// <summary>
        /// Create a new PerformanceCounter and add it to the collection
        /// </summary>
        /// <param name="counterName">denotes the counter to monitor</param>
        /// <param name="instanceName">denote specific instances of a Performance counter category.
        /// usually it is the process name which the counter belongs to</param>
        public void LoadCounterToSession(string counterName, string instanceName)
        {
            if (string.IsNullOrEmpty(counterName))
            {
                throw new ArgumentNullException("counterName");
            }

            try
            {
                PerformanceCounter cupCounter;
                if (!string.IsNullOrEmpty(instanceName))
                {
                    cupCounter = new PerformanceCounter(_categoryName, counterName, instanceName, false);
                }
                else
                {
                    cupCounter = new PerformanceCounter(_categoryName, counterName, false);
                }
                // Add throws on a key already present; the catch logs it, and the counter loaded
                // first stays in use.
                _perfCounters.Add(GetCounterName(counterName, instanceName), cupCounter);
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so a missing category or counter leaves it
                // unregistered. Later calls for it then log a missing key.
                HandleError(counterName, ex);
            }            
        }

        /// <summary>
        /// Reset all the PerformanceCounters(the value will be zeroed out)
        /// </summary>
        public void ResetCounters()
        {
            foreach (var counter in _perfCounters.Values)
            {
                try
                {
                    // Runs even when EnableCounters is false.
                    counter.RawValue = 0;
                }
                catch (Exception ex)
                {
                    HandleError(counter.CounterName, ex);
                }
            }
        }

        /// <summary>
        /// Increase the specified counter by the counter amount
        /// </summary>       
        /// <param name="counterName">denotes the counter to monitor</param>        
        /// <param name="count">the number to be increased by</param>
        public void IncrementCounter(string counterName, long count)
        {
            IncrementCounter(counterName, count, string.Empty);
        }

        /// <summary>
        /// Increase the specified counter by the counter amount
        /// </summary>
        /// <param name="counterName">denotes the counter to monitor</param>
        /// <param name="count">the number to be increased by</param>
        /// <param name="instanceName">instanceName denote specific instances of a Performance counter category.
        /// usually it is the process name which the counter belongs to</param>
        public void IncrementCounter(string counterName, long count, string instanceName)
        {
            try
            {
                // An unloaded counter name throws KeyNotFoundException, which is logged, not
                // rethrown.
                if (EnableCounters)
                    _perfCounters[GetCounterName(counterName, instanceName)].IncrementBy(count);
            }
            catch (Exception ex)
            {
                HandleError(counterName, ex);
            }
        }

        /// <summary>
        /// Decrement the specified counter
        /// </summary>       
        /// <param name="counterName">denotes the counter to monitor</param>        
        /// <param name="count">the number to be decreased by</param>
        public void DecrementCounter(string counterName, long count)
        {
            DecrementCounter(counterName, count, string.Empty);
        }

        /// <summary>
        /// Decrement the specified counter
        /// </summary>
        /// <param name="counterName">denotes the counter to monitor</param>       
        /// <param name="count">the number to be decreased by</param>
        /// <param name="instanceName">instanceName denote specific instances of a Performance counter category.
        /// usually it is the process name which the counter belongs to</param>
        public void DecrementCounter(string counterName, long count, string instanceName)
        {
            try
            {
                // Implemented as a negative increment.
                if (EnableCounters)
                    _perfCounters[GetCounterName(counterName, instanceName)].IncrementBy(-1 * count);
            }
            catch (Exception ex)
            {
                HandleError(counterName, ex);
            }
        }

        /// <summary>
        /// Set the value for the specified counter
        /// </summary>        
        /// <param name="counterName">denotes the counter to monitor</param>        
        /// <param name="count">the number to which this counter is set</param>
        public void SetValue(string counterName, long count)
        {
            SetValue(counterName, count, string.Empty);
        }

        /// <summary>
        /// Set the value for the specified counter
        /// </summary>
        /// <param name="counterName">denotes the counter to monitor</param>       
        /// <param name="count">the number to which this counter is set</param>
        /// <param name="instanceName">instanceName denote specific instances of a Performance counter category.
        /// usually it is the process name which the counter belongs to</param>
        public void SetValue(string counterName, long count, string instanceName)
        {
            try
            {
                if (EnableCounters)
                    _perfCounters[GetCounterName(counterName, instanceName)].RawValue = count;
            }
            catch (Exception ex)
            {
                HandleError(counterName, ex);
            }
        }
        
        /// <summary>
        /// Get the value for the specified counter
        /// </summary>        
        /// <param name="counterName">denotes the counter to monitor</param>
        /// <returns>the value associated with the counter, or -1 when it is unavailable</returns>
        public long GetValue(string counterName)
        {
            return GetValue(counterName, string.Empty);
        }

        /// <summary>
        /// Get the value for the specified counter
        /// </summary>       
        /// <param name="counterName">denotes the counter to monitor</param>       
        /// <param name="instanceName">instanceName denote specific instances of a Performance counter category.
        /// usually it is the process name which the counter belongs to</param>
        /// <returns>the value associated with the counter, or -1 when it is unavailable</returns>
        public long GetValue(string counterName, string instanceName)
        {
            // -1 also comes back on any read failure, so callers cannot tell a disabled counter
            // from a failed read.
            if (!EnableCounters)
                return -1;

            try
            {
                return _perfCounters[GetCounterName(counterName, instanceName)].RawValue;
            }
            catch (Exception ex)
            {
                HandleError(counterName, ex);
            }

            return -1;
        }

        private void HandleError(string counterName, Exception ex)
        {
            _log.Error(counterName, ex);
        }

        private string GetCounterName(string originalCounterName, string instanceName)
        {
            // Example: "Polls" with instance "svc" gives "Polls_svc", and an empty instance gives
            // "Polls". Different pairs can therefore collide on one key.
            return string.Format("{0}{1}", originalCounterName,
                                 (string.IsNullOrEmpty(instanceName)
                                      ? string.Empty
                                      : string.Format("_{0}", instanceName)));
        }

        #endregion        
    }
}
