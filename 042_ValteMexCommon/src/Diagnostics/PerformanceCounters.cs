namespace ValteMex.Common.Diagnostics
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using Microsoft.Win32;
    using ValteMex.Logging;


    /// <summary>
    /// Provides a simple wrapper to access
    /// standard- as well as instance based
    /// performance counter.
    /// </summary>
    /// <remarks>
    /// This instance based version of the PerformanceCounterInstaller is able to deal
    /// correctly with non-custom counters (e.g. System/Process counters for
    /// a set process). Implementing these with the standard
    /// PerformanceCounterInstaller does not work correctly.
    /// </remarks>
    public class PerformanceCounters : IDisposable
    {
        /// <summary>
        /// Counter definitions; the instance is also the lock that serializes InitializeCounters
        /// across threads.
        /// </summary>
        private readonly CounterCreationDataCollection definitions;
        private readonly string categoryName;
        private readonly string instanceName;
        private readonly PerformanceCounterInstanceLifetime lifeTime;
        /// <summary>
        /// Replaced wholesale under the lock once initialization succeeds; until then it is empty,
        /// so every accessor is guarded by Inactive.
        /// </summary>
        private Dictionary<string, PerformanceCounter> counters = new Dictionary<string, PerformanceCounter>();
        private bool initialized;

        private bool disposed;

        public PerformanceCounters(string categoryName, CounterCreationDataCollection counters)
            : this(categoryName, counters, string.Empty)
        {
        }

        public PerformanceCounters(string categoryName, CounterCreationDataCollection definitions, string instanceName)
            : this(categoryName, definitions, instanceName, PerformanceCounterInstanceLifetime.Process)
        {
        }

        public PerformanceCounters(string categoryName, CounterCreationDataCollection definitions, string instanceName,
            PerformanceCounterInstanceLifetime lifeTime)
        {
            if (string.IsNullOrEmpty(categoryName))
            {
                // An empty category name is rejected here as well, not just null.
                throw new ArgumentNullException("categoryName");
            }

            if (definitions == null)
            {
                throw new ArgumentNullException("definitions");
            }

            this.categoryName = categoryName;
            // Null or empty means single-instance counters; any other value makes the category
            // MultiInstance.
            this.instanceName = instanceName;
            this.definitions = definitions;
            this.lifeTime = lifeTime;
        }

        public string CategoryName
        {
            get { return this.categoryName; }
        }

        public string InstanceName
        {
            get { return this.instanceName; }
        }

        public bool Disabled { get; set; }

        /// <summary>
        /// TotalMilliseconds is truncated to int, so 1.9 ms waits 1 ms; a span longer than
        /// int.MaxValue ms overflows the cast.
        /// </summary>
        public bool Initialize(TimeSpan waitTimeout)
        {
            return this.Initialize((int)waitTimeout.TotalMilliseconds);
        }

        public bool Initialize(int waitTimeout)
        {
            // Reads the registry value stored under the empty tag, which is the key's default
            // value. When that value is missing or not a bool, the current Disabled setting is
            // kept.
            bool? val = IsDisabled(string.Empty);
            if (val != null)
            {
                Disabled = val.Value;
            }

            // Returns false both when already initialized and when disabled, so callers cannot
            // tell these cases from a timeout by the result alone.
            if (this.initialized || Disabled)
            {
                return false;
            }

            // The event is set in the worker's finally block, so it is signalled on success and on
            // failure alike.
            var waitForInitialization = new ManualResetEvent(false);

            ThreadPool.QueueUserWorkItem(this.InitializeCounters, waitForInitialization);

            // The wait result is ignored. After a timeout the worker keeps running and may still
            // set initialized later, so a false return can become true afterwards.
            waitForInitialization.WaitOne(waitTimeout);

            // Register never sets initialized, so this returns false unless Initialize succeeded
            // earlier.
            return this.initialized;
        }
        public bool Register(int waitTimeout)
        {
            bool? val = IsDisabled(string.Empty);
            if (val != null)
            {
                Disabled = val.Value;
            }

            if (this.initialized || Disabled)
            {
                return false;
            }

            var waitForInitialization = new ManualResetEvent(false);

            // Only creates or repairs the category; it opens no counters, so counters stay
            // Inactive.
            ThreadPool.QueueUserWorkItem(this.RegisterCounters, waitForInitialization);

            bool completed = waitForInitialization.WaitOne(waitTimeout);

            return completed && PerformanceCounterCategory.Exists(this.categoryName);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            // Clearing initialized first makes later updates no-ops instead of touching closed
            // counters.
            this.initialized = false;
            this.disposed = true;

            foreach (PerformanceCounter performanceCounter in this.counters.Values)
            {
                performanceCounter.Close();
            }

            this.counters.Clear();
        }

        public static bool Delete(string categoryName)
        {
            try
            {
                // A missing category still counts as success and returns true.
                if (PerformanceCounterCategory.Exists(categoryName))
                {
                    PerformanceCounterCategory.Delete(categoryName);
                }
                return true;
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Can't delete category {0}", categoryName), ex);
            }
            return false;
        }

        public void Decrement(string counterName)
        {
            if (this.Inactive)
            {
                return;
            }

            try
            {
                // An unknown counter name throws KeyNotFoundException, which is logged, not
                // rethrown.
                this.counters[counterName].Decrement();
            }
            catch (Exception ex)
            {
                this.HandleError(counterName, ex);
            }
        }

        public void Increment(string counterName)
        {
            if (this.Inactive)
            {
                return;
            }

            try
            {
                this.counters[counterName].Increment();
            }
            catch (Exception ex)
            {
                this.HandleError(counterName, ex);
            }
        }

        public void IncrementBy(string counterName, long value)
        {
            if (this.Inactive)
            {
                return;
            }

            try
            {
                this.counters[counterName].IncrementBy(value);
            }
            catch (Exception ex)
            {
                this.HandleError(counterName, ex);
            }
        }

        public void SetValue(string counterName, long value)
        {
            if (this.Inactive)
            {
                return;
            }

            try
            {
                this.counters[counterName].RawValue = value;
            }
            catch (Exception ex)
            {
                this.HandleError(counterName, ex);
            }
        }

        /// <summary>
        /// Current value of the counter
        /// </summary>
        /// <param name="counterName"></param>
        /// <returns>-1 for Inactive counters, value otherwise </returns>
        public long GetValue(string counterName)
        {
            if (this.Inactive)
            {
                // -1 also comes back while initialization is still pending, not only when
                // disabled.
                return -1;
            }

            // Unlike the setters, this is not wrapped, so an unknown name or a counter failure
            // throws to the caller.
            return this.counters[counterName].RawValue;
        }

        public AvgTimeMeasure CreateTimeMeasure(string timerCounterName, string baseCounterName)
        {
            // The disabled flag is taken now, so a later change to Disabled does not affect this
            // measure.
            return CreateTimeMeasure(n =>
            {
                // Adds elapsed Stopwatch ticks to the timer counter and one sample to its base,
                // the numerator and denominator pair of an average-time counter.
                this.IncrementBy(timerCounterName, n);
                this.Increment(baseCounterName);
            }, Disabled);
        }

        public static AvgTimeMeasure CreateTimeMeasure(Action<long> invokeOnDispose, bool disabled)
        {
            return new AvgTimeMeasure(invokeOnDispose, disabled);
        }

        public static bool? IsDisabled(string tag)
        {
            string registryPath = @"Software\ValteMex\Orion\PerformanceCounters\";
            using (RegistryKey orionKey = Registry.LocalMachine.OpenSubKey(registryPath))
            {
                if (orionKey != null)
                {
                    try
                    {
                        bool parsed;
                        // Only string values parse, such as "true" or "False"; DWORD values fail
                        // as string and give null.
                        if (bool.TryParse(orionKey.GetValue(tag, null) as string, out parsed))
                        {
                            return parsed;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return null;
        }

        public static bool IsDisabled(string tag, bool defaultValue)
        {
            bool? result = IsDisabled(tag);
            // For example, a missing value with defaultValue true gives true.
            return result ?? defaultValue;
        }

        private static readonly Log log = new Log();

        private void RegisterCounters(object state)
        {
            try
            {
                EnsurePerformanceCountersRegistered(this.categoryName, this.definitions,
                    !string.IsNullOrEmpty(this.InstanceName));
            }
            catch (Exception ex)
            {
                log.Error(string.Format("RegisterCounters failed {0}/{1}", this.CategoryName, this.InstanceName), ex);
            }
            finally
            {
                ((EventWaitHandle)state).Set();
            }
        }

        private void InitializeCounters(object state)
        {
            try
            {
                // Quick check without the lock; the check is repeated inside because another
                // thread may have finished in between.
                if (this.initialized)
                {
                    return;
                }

                lock (this.definitions)
                {
                    if (this.initialized)
                    {
                        return;
                    }

                    // ensure the performance counters are created AND reset
                    // required in case of abnormal process termination - and as code smoke
                    // test for instance-lifetime counters
                    EnsurePerformanceCountersRegistered(this.categoryName, this.definitions,
                        !string.IsNullOrEmpty(this.InstanceName));

                    // need to create these under lock to properly ensure thread-safe (global)
                    // marking of initialization
                    this.counters =
                        CreateInstancePerformanceCounters(this.categoryName, this.definitions, this.instanceName,
                            this.lifeTime)
                            .ToDictionary(k => k.CounterName, v => v);

                    // Runs while the lock is still held and before initialized is set, so no
                    // update reaches a counter before it is zeroed.
                    this.ResetValues();

                    this.initialized = true;
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Initialization failed {0}/{1}", this.CategoryName, this.InstanceName), ex);
            }
            finally
            {
                ((EventWaitHandle)state).Set();
            }
        }

        /// <summary>
        /// Does not check if the counters are valid - assumes 
        /// the performance counter are already registered, and initializes them 
        /// to the correct state. If this is not done, perfmon will display 'no active instances' for 
        /// such init state, and any counter values set afterwards will blow up
        /// with "counter has no instances", which effectively renders profiling useless
        /// </summary>
        protected virtual void ResetValues()
        {
            foreach (var pc in this.counters)
            {
                try
                {
                    // Setting the raw value also creates the instance, which is what makes it
                    // visible to readers.
                    pc.Value.RawValue = 0;
                }
                catch (Exception ex)
                {
                    this.HandleError(pc.Key, ex);
                }
            }
        }

        private bool Inactive
        {
            get { return this.Disabled || !this.initialized; }
        }

        private void HandleError(string counterName, Exception ex)
        {
            log.Error(counterName, ex);
        }

        /// <summary>
        /// Creates an instance specific performance counter for
        /// a given category, counter and instance name.
        /// </summary>
        /// <param name="category">Performance counter category</param>
        /// <param name="counterName">Counter name</param>
        /// <param name="instanceName">Instance name</param>
        /// <param name="instanceLifetime">Lifetime of the instance</param>
        internal static PerformanceCounter GetPerformanceCounter(string category, string counterName,
            string instanceName, PerformanceCounterInstanceLifetime instanceLifetime)
        {
            PerformanceCounter perfCounter = null;
            try
            {
                perfCounter = new PerformanceCounter();
                perfCounter.CategoryName = category;
                perfCounter.CounterName = counterName;
                // Must be writable; RemoveInstance below only runs for writable counters.
                perfCounter.ReadOnly = false;

                if (!string.IsNullOrEmpty(instanceName))
                {
                    perfCounter.InstanceName = instanceName;
                    perfCounter.InstanceLifetime = instanceLifetime;
                }

                // "smoke" test - does the instance lifetime works
                try
                {
                    // Reading the value forces the counter and instance to bind now, so a bad
                    // category, counter or lifetime fails here and not on the first update.
                    var _ = perfCounter.RawValue;
                    return perfCounter;
                }
                catch (InvalidOperationException)
                {
                    // Nulling here skips RemoveInstance below for InvalidOperationException; other
                    // failures still try to remove the instance.
                    perfCounter = null;
                    throw;
                }
            }
            catch (Exception ex)
            {
                log.Warn("Error creating counter", ex);

                if (perfCounter != null && !perfCounter.ReadOnly)
                {
                    try
                    {
                        // needed to clear out old data from an aborted process
                        perfCounter.RemoveInstance();
                    }
                    catch (Exception removeEx)
                    {
                        log.Warn("RemoveInstance failed", removeEx);
                    }
                }

                perfCounter = null;
                // Always rethrows, so a null return never reaches the caller.
                throw;
            }
        }

        /// <summary>
        /// Creates a performance counter instance for each counter
        /// in the given collection.
        /// </summary>
        /// <param name="category">Performance counter category</param>
        /// <param name="counterDefs">Collection of counter definitions</param>
        /// <param name="instanceName">Instance name</param>
        internal static PerformanceCounter[] CreateInstancePerformanceCounters(string category,
            CounterCreationDataCollection counterDefs, string instanceName,
            PerformanceCounterInstanceLifetime lifeTime)
        {
            // The array is sized to the definitions. An exception from GetPerformanceCounter
            // aborts the whole method, so no partial array is returned.
            var performanceCounters = new PerformanceCounter[counterDefs.Count];
            for (int i = 0; i < counterDefs.Count; i++)
            {
                PerformanceCounter perfCounter = GetPerformanceCounter(category, counterDefs[i].CounterName,
                    instanceName, lifeTime);
                if (perfCounter == null)
                {
                    break;
                }

                performanceCounters[i] = perfCounter;
            }
            return performanceCounters;
        }

        /// <summary>
        /// Ensures that the performance counters are registered (
        /// correct) on this system. If not the performance counters
        /// will be registered.
        /// </summary>
        /// <param name="categoryName">Performance counter category</param>
        /// <param name="perfCounterDefs">Collection of counter definitions</param>
        internal static void EnsurePerformanceCountersRegistered(string categoryName,
            CounterCreationDataCollection perfCounterDefs)
        {
            EnsurePerformanceCountersRegistered(categoryName, perfCounterDefs, false);
        }

        /// <summary>
        /// Ensures that the performance counters are registered (
        /// correct) on this system. If not the performance counters
        /// will be registered.
        /// </summary>
        /// <param name="categoryName">Performance counter category</param>
        /// <param name="perfCounterDefs">Collection of counter definitions</param>
        /// <param name="instanceBased">Should be true if instances are used for the performance counters defs</param>
        internal static void EnsurePerformanceCountersRegistered(string categoryName,
            CounterCreationDataCollection perfCounterDefs, bool instanceBased)
        {
            try
            {
                // check if the category exists (so we only create it when not)
                bool recreate = false;
                // Lookup by exact, case-sensitive name across all categories.
                PerformanceCounterCategory category = PerformanceCounterCategory.GetCategories()
                    .Where(n => n.CategoryName == categoryName).FirstOrDefault();

                if (category != null)
                {
                    foreach (CounterCreationData ccd in perfCounterDefs)
                    {
                        try
                        {
                            if (!PerformanceCounterCategory.CounterExists(ccd.CounterName, categoryName))
                            {
                                recreate = true;
                                break;
                            }
                        }
                        catch (InvalidOperationException)
                        {
                            recreate = true;
                            break;
                        }
                    }

                    // check if the counter type got changed
                    if (category.CategoryType != (instanceBased
                        ? PerformanceCounterCategoryType.MultiInstance
                        : PerformanceCounterCategoryType.SingleInstance))
                    {
                        recreate = true;
                    }

                    if (recreate)
                    {
                        // Deletion removes the category for every process on the machine that uses
                        // it.
                        PerformanceCounterCategory.Delete(categoryName);
                    }
                }
                else
                {
                    recreate = true;
                }

                if (!recreate)
                {
                    return;
                }

                log.Debug("Registering performance counters");

                /* Create the category only when we have any counters inside. */
                if (perfCounterDefs.Count > 0)
                {
                    PerformanceCounterCategory.Create(categoryName, string.Empty,
                        instanceBased
                            ? PerformanceCounterCategoryType.MultiInstance
                            : PerformanceCounterCategoryType.SingleInstance, perfCounterDefs);
                }
            }
            catch (Exception ex)
            {
                // Errors are swallowed, so callers only find out when opening counters fails
                // later.
                log.Error(
                    "Failed to ensure performance counters are registered. Performance counter may not be available.",
                    ex);
            }
        }


        /// <summary>
        /// Measures the time from the start of the object
        /// creation until the disposal. Calls the action
        /// specified with the measured time, on dispose,
        /// unless created as disabled
        /// </summary>
        public sealed class AvgTimeMeasure : IDisposable
        {
            private readonly Action<long> invokeOnDispose;
            private Stopwatch watch;

            public AvgTimeMeasure(Action<long> invokeOnDispose, bool disabled)
            {
                if (invokeOnDispose == null)
                {
                    throw new ArgumentNullException("invokeOnDispose");
                }

                this.invokeOnDispose = invokeOnDispose;
                if (!disabled)
                {
                    // A disabled measure never starts a watch, so Stop returns 0 and Dispose does
                    // nothing.
                    watch = Stopwatch.StartNew();
                }
            }

            public long Stop()
            {
                if (watch == null)
                {
                    return 0;
                }

                if (watch.IsRunning)
                {
                    watch.Stop();
                }

                // These are Stopwatch ticks, whose length depends on Stopwatch.Frequency, not
                // TimeSpan ticks.
                return watch.ElapsedTicks;
            }

            public void Dispose()
            {
                if (watch == null)
                {
                    return;
                }

                // Stop is idempotent; calling it before Dispose still reports the same elapsed
                // time.
                long val = this.Stop();

                invokeOnDispose.Invoke(val);
                // Clearing the watch makes a second Dispose a no-op, so the action fires at most
                // once.
                watch = null;
            }
        }
    }
}
