/*
 * Manages one performance counter category shared between processes: installing it, caching the
 * opened counters by name, updating them and closing them on dispose. Install takes the subclass
 * category lock and checks that the category and every defined counter exist; otherwise it deletes
 * and recreates the category, then opens each counter into the cache, and a flag makes later
 * installs do nothing. Updates take a read lock on the cache with a timeout and do nothing on
 * timeout or an unknown name, while opening and closing take the write lock. A named semaphore
 * tells whether this is the first opener, which decides whether counters are zeroed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using ValteMex.Common.Synchronization;
using ValteMex.Logging;

namespace ValteMex.Common.Diagnostics
{
    public abstract class PerformanceCountersBase : DisposableBase
    {
        /// <summary>
        /// Guards CachedPerformanceCounters only: open and close take it for writing, and every
        /// update method takes it for reading with PerformanceCounterAcquisitionTimeout.
        /// CleanupLocks disposes and nulls it. After that, entry inside the reader guard fails and
        /// is logged, and the update is skipped.
        /// </summary>
        private ReaderWriterLockSlim CountersDictionaryLock = new ReaderWriterLockSlim();
        
        /// <summary>
        /// Held around checking, deleting and creating the category. It must let the same thread
        /// enter again, because RemoveCounters takes it while DoInstallCounters already holds it.
        /// </summary>
        protected abstract ISynchronizationLock PerformanceCounterCategoryLock { get; }

        private static readonly Log log = new Log();

        /// <summary>
        /// Named semaphore opened in OpenCounters. In this class it is only created and closed, so
        /// what matters is whether the call that opened it also created it.
        /// </summary>
        private Semaphore ResetCounterLockSemaphore { get; set; }
        
        //Used as a way to allow the install thread some time to complete before timing out
        private AutoResetEvent WorkerThreadFinishedEvent { get; set; }

        /// <summary>
        /// Comes from the constructor's third argument. When true, counters are zeroed on open, but
        /// only by the first opener of the named semaphore.
        /// </summary>
        private bool AllowCounterReset { get; set; }

        /// <summary>
        /// Becomes true once InternalInstallCounters finishes without an exception; after that,
        /// further install calls on this instance return without touching the category.
        /// </summary>
        private bool PerformanceCategoryCreated { get; set; }

        
        /// <summary>
        /// Open counters keyed by counter name; every update method ignores names that are not in
        /// it.
        /// </summary>
        private Dictionary<string, PerformanceCounter> CachedPerformanceCounters = new Dictionary<string, PerformanceCounter>();

        /// <summary>
        /// Set once by the constructor; the multi-process subclass reads it in its own constructor
        /// to name its mutex.
        /// </summary>
        protected string CategoryName {get; set;} 

        private PerformanceCounterCategoryType CategoryType { get; set; }

        /// <summary>
        /// Wait passed to the read lock in the update methods: zero means try once and skip, and
        /// minus one millisecond means wait without limit.
        /// </summary>
        private TimeSpan PerformanceCounterAcquisitionTimeout { get; set; }

        private CounterCreationDataCollection CounterDefentionsCollection { get; set; }

        private const int MaxCounterInitializers = 1;
        /// <summary>
        /// Initial and maximum count of the named reference semaphore.
        /// </summary>
        private const int MaxCounterConsumers = 255;

        /// <summary>
        /// Zero wait: a busy cache lock makes an update return at once without effect.
        /// </summary>
        private static readonly System.TimeSpan DefaultTimeout_PreferSkip = System.TimeSpan.FromMilliseconds(0);
        /// <summary>
        /// Minus one millisecond is the infinite timeout for ReaderWriterLockSlim and wait handles,
        /// so updates block until the cache lock is free.
        /// </summary>
        private static readonly System.TimeSpan DefaultTimeout_PreferNotSkip = System.TimeSpan.FromMilliseconds(-1);

        

        /// <summary>
        /// Defaults to a single-instance category and a zero timeout, so updates are skipped rather
        /// than delayed while the cache is being opened or closed.
        /// </summary>
        public PerformanceCountersBase(string initialCategoryName, CounterCreationDataCollection countersDefenition,
                                       bool allowCounterReset)
            : this(initialCategoryName, countersDefenition, allowCounterReset, PerformanceCounterCategoryType.SingleInstance,
                   DefaultTimeout_PreferSkip)
        {
        }

        public PerformanceCountersBase(string initialCategoryName, CounterCreationDataCollection countersDefenition,
                                       bool allowCounterReset, PerformanceCounterCategoryType categoryType)
            : this(initialCategoryName, countersDefenition, allowCounterReset, categoryType, DefaultTimeout_PreferSkip)
        {
        }


        /// <summary>
        /// Only stores its arguments; nothing is created until an InstallCounters overload runs.
        /// The flag named allowCounterRemoval is the value stored as AllowCounterReset.
        /// </summary>
        public PerformanceCountersBase(string initialCategoryName, CounterCreationDataCollection countersDefenition, 
                                        bool allowCounterRemoval, PerformanceCounterCategoryType categoryType,
                                        TimeSpan lockAcqusitionTimeout)
        {
            CategoryName = initialCategoryName;

            CounterDefentionsCollection = countersDefenition;

            AllowCounterReset = allowCounterRemoval;

            CategoryType = categoryType;

            PerformanceCounterAcquisitionTimeout = lockAcqusitionTimeout;
        }

        //Using the semaphore as a way to determine whether the instance is first creator or not - cant use the 
        //category name of the counter collection, becasue those are the same for single instance through singleton
        private Semaphore CreatePerformonResetActionRefrenceCounter(string categoryName, string instanceName, out bool firstCreator)
        {
            string instance = string.Empty;
            if (string.IsNullOrEmpty(instanceName) == false)
            {
                instance = instanceName;
            }

            // A null or empty instance becomes empty, giving names such as
            // ValteMexPerfmonSempahoreOrders-w1 or, with no instance,
            // ValteMexPerfmonSempahoreOrders-. The caller's original instance name is used here,
            // so single-instance categories opened with different instance names get different
            // semaphores.
            var sempahoreName = string.Format("ValteMexPerfmonSempahore{0}-{1}", categoryName, instance);

            // firstCreator is true only when no handle to a semaphore of this name is already
            // open. The first opener among running users therefore sees true, and later ones see
            // false.
            return new Semaphore(MaxCounterConsumers, MaxCounterConsumers, sempahoreName, out firstCreator);
        }

        /// <summary>
        /// Write-only switch between the zero and infinite update timeouts; it affects update calls
        /// made after it is set.
        /// </summary>
        public bool AllowSkipingCounterNotReady
        {
            set
            {
                if (value == true)
                {
                    this.PerformanceCounterAcquisitionTimeout = DefaultTimeout_PreferSkip;
                }
                else
                {
                    this.PerformanceCounterAcquisitionTimeout = DefaultTimeout_PreferNotSkip;
                }
            }
        }

        /// <summary>
        /// Cleanup runs only while the object is not yet disposed; the base Dispose is always
        /// called.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(!Disposed)
            {
                Cleanup();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Counters must be closed before CleanupLocks runs, because closing takes the cache write
        /// lock that CleanupLocks disposes and nulls.
        /// </summary>
        protected virtual void Cleanup()
        {
            //Close counters is responsible for doing reset
            CloseCounters();

            //Cannot close categories on cleanup, as we might remove a category other consumers from a different process
            //are working with

            CleanupLocks();
        }

        /// <summary>
        /// Each lock is disposed or closed and then nulled, so a second call skips it.
        /// </summary>
        protected virtual void CleanupLocks()
        {
            if (CountersDictionaryLock != null)
            {
                CountersDictionaryLock.Dispose();
                CountersDictionaryLock = null;
            }

            if (ResetCounterLockSemaphore != null)
            {
                ResetCounterLockSemaphore.Close();
                ResetCounterLockSemaphore = null;
            }

            if (WorkerThreadFinishedEvent != null)
            {
                WorkerThreadFinishedEvent.Close();
                WorkerThreadFinishedEvent = null;
            }
        }



        /// <summary>
        /// Deletes the whole category for every process using it, if it exists. Errors are logged
        /// and not rethrown, so InternalInstallCounters goes on to Create either way.
        /// </summary>
        protected virtual void RemoveCounters()
        {
            try
            {
                // When called from InternalInstallCounters, this enters the category lock a second
                // time on the thread where DoInstallCounters already holds it. Each enter here is
                // matched by one exit on dispose.
                using (new AutoReleaseSynchronizationLock(PerformanceCounterCategoryLock))
                {
                    log.DebugFormat("Removing PerformanceCounterCategory:{0}", CategoryName);
                    if (System.Diagnostics.PerformanceCounterCategory.Exists(CategoryName) == true)
                    {
                        System.Diagnostics.PerformanceCounterCategory.Delete(CategoryName);
                    }
                }
            }
            catch (System.Exception ex)
            {
                log.ErrorFormat("RemoveCounters CategoryName:{0} CategoryType:{1} exception:{2}",  CategoryName, CategoryType, ex);
            }
        }

        /// <summary>
        /// Installs with no instance name; OpenCounters blanks the name for single-instance
        /// categories anyway.
        /// </summary>
        public void InstallCounters()
        {
            DoInstallCounters(null);
        }

        public void InstallCounters(string instanceName)
        {
            DoInstallCounters(instanceName);
        }

        private class ThreadStateData
        {
            public string InstanceName { get; set; }
            public EventWaitHandle WorkCompletionEvent { get; set; }
        }

        /// <summary>
        /// Runs the install on a thread-pool thread and waits up to timeout for it. On timeout it
        /// only logs and returns; the install keeps running and may fill the cache later, and
        /// updates take effect only from then on. Each call replaces WorkerThreadFinishedEvent.
        /// </summary>
        public void InstallCounters(string instanceName, TimeSpan timeout)
        {
            WorkerThreadFinishedEvent = new AutoResetEvent(false);

            
            //Package args n pass them into the queued method
            var threadState = new ThreadStateData() { InstanceName = instanceName, WorkCompletionEvent = WorkerThreadFinishedEvent };



            //Pass in the specific instance to install, in the case where we have an instance counter category, needing to be created; this is important to be asynchronous on the main UI thread
            ThreadPool.QueueUserWorkItem(new WaitCallback(InstallCountersProc), threadState);
            // A timeout of minus one millisecond waits until the worker signals.
            if (WorkerThreadFinishedEvent.WaitOne(timeout) == false)
            {
                log.VerboseFormat("Performance Counters had not yet finished creating after {0} amount of time.", timeout);
            }
        }

        /// <summary>
        /// This path goes through DoInstallCounters, so it takes PerformanceCounterCategoryLock
        /// like the other overloads.
        /// </summary>
        private void InstallCountersProc(object state)
        {
            var threadPackage = (ThreadStateData)state;

            DoInstallCounters(threadPackage.InstanceName);

            try
            {
                // Signalled after the install attempt whether or not it succeeded, because
                // InternalInstallCounters logs its own failures.
                threadPackage.WorkCompletionEvent.Set();
            }
            catch (ObjectDisposedException)
            {
                // The owner was disposed after the wait timed out; nobody is waiting any more.
            }
        }

        //Entry point for installing thru met0hod calls
        protected virtual void DoInstallCounters(string instanceName)
        {
            // The category lock spans the whole check, delete, create and open sequence, so two
            // holders of the same lock cannot both see a missing counter and rebuild the category
            // at once.
            using (new AutoReleaseSynchronizationLock(PerformanceCounterCategoryLock))
            {
                InternalInstallCounters(instanceName);
            }
        }

        /// <summary>
        /// Takes no lock itself; callers are expected to hold PerformanceCounterCategoryLock, as
        /// DoInstallCounters does.
        /// </summary>
        protected void InternalInstallCounters(string instanceName)
        {
            try
            {
                //PERFORMANCE NOTE: Shortcircuit the whole work of creating the counters for the lifetime of the instance
                if (PerformanceCategoryCreated == false)
                {
                    bool aCounterDoesNotExist = false;

                    //Attempt to find the category by enumerating all the categories and matching the name
                    var categories = System.Diagnostics.PerformanceCounterCategory.GetCategories();
                    // The category is matched by exact, case-sensitive name among all categories
                    // returned for the machine.
                    var category = categories.Where(c => c.CategoryName == CategoryName).FirstOrDefault();
                    if (category != null)
                    {
                        //Match all the required counters in the existing collection
                        foreach (CounterCreationData counterDefenition in CounterDefentionsCollection)
                        {
                            // Only the defined counters are checked, so extra counters in an
                            // existing category do not trigger a rebuild. For definitions A and B
                            // with a category holding only A, the loop stops at B and the category
                            // is rebuilt.
                            if (category.CounterExists(counterDefenition.CounterName) == false)
                            {
                                aCounterDoesNotExist = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        //No category exist
                        aCounterDoesNotExist = true;
                    }


                    if (aCounterDoesNotExist == true)
                    {
                        // With no definitions nothing is created. An existing category also passes
                        // the check above, since the loop has nothing to test.
                        if (CounterDefentionsCollection.Count > 0)
                        {
                            //Try remove the category in case of an update (perhaps the category was built , using the wrong props)
                            RemoveCounters();

                            //Create the category from the given properties on the first run
                            System.Diagnostics.PerformanceCounterCategory.Create(CategoryName, string.Empty,
                                                                                 CategoryType,
                                                                                 CounterDefentionsCollection);
                        }
                    }

                    //Assign to class level members by user the counter categories
                    OpenCounters(instanceName);

                    // Not reached when an exception is thrown above, so the next install call
                    // tries again.
                    PerformanceCategoryCreated = true;
                }
            }
            catch (System.Exception ex)
            {
                log.ErrorFormat("InternalInstallCounters PerformanceCounterCategory:{0} CategoryType:{1} exception:{2}",  CategoryName, CategoryType, ex);
            }
        }

        private void OpenCounters(string instanceName)
        {
            try
            {
                bool firstResetter = false;
                //Create the first the semaphore - required in order to determine how many 
                //reset syncornization primitves are left from all the perfmon created counters for the resetable counters
                ResetCounterLockSemaphore = CreatePerformonResetActionRefrenceCounter(CategoryName, instanceName, out firstResetter);
                // Single-instance counters are opened with an empty instance name. Multi-instance
                // ones keep the caller's name, and any other category type leaves it unchanged.
                switch (CategoryType)
                {
                    case PerformanceCounterCategoryType.SingleInstance:
                        instanceName = string.Empty;
                        break;
                    case PerformanceCounterCategoryType.MultiInstance:
                        break;
                }

                // The write lock keeps the update methods from reading the dictionary while it is
                // being filled.
                using (new AutoReleaseSlimLockWriter(CountersDictionaryLock))
                {
                    foreach (CounterCreationData counter in CounterDefentionsCollection)
                    {
                        // Opened writable, since the update methods change its value.
                        var perfCounter = new PerformanceCounter(CategoryName, counter.CounterName, instanceName, false);

                        if (this.AllowCounterReset == true)
                        {
                            //At category creation time, reset all exisitng counter categories in the collection
                            if (firstResetter == true)
                            {
                                // Zeroing happens only for the first opener, so a process that
                                // joins while others hold the semaphore keeps the values they have
                                // built up.
                                perfCounter.RawValue = 0;
                            }
                        }

                        // Add throws on a duplicate counter name. The catch below logs it, and the
                        // counters added before it stay cached.
                        CachedPerformanceCounters.Add(perfCounter.CounterName, perfCounter);
                    }
                }


            }
            catch (System.Exception ex)
            {
                log.ErrorFormat("CreateCounters Performance counters CategoryName:{0} exception:{1}.", CategoryName, ex.ToString());
            }

        }

        /// <summary>
        /// Overridable hook called from Cleanup; DoCloseCounters does the work.
        /// </summary>
        protected virtual void CloseCounters()
        {
            DoCloseCounters();
        }

        protected void DoCloseCounters()
        {
            string counterCategory = string.Empty;
            string counterName = string.Empty;

            try
            {
                using (new AutoReleaseSlimLockWriter(CountersDictionaryLock))
                {
                    foreach (var counter in CachedPerformanceCounters.Values)
                    {
                        if (CategoryType == PerformanceCounterCategoryType.MultiInstance)
                        {
                            // For multi-instance categories, the instance is removed from the
                            // shared category before the handle is closed, so other readers stop
                            // seeing it.
                            counter.RemoveInstance();
                        }

                        counter.Close();
                    }

                    // Cleared under the same write lock, so no update finds a closed counter.
                    CachedPerformanceCounters.Clear();
                }
            }
            catch (System.Exception ex)
            {
                log.ErrorFormat("CleanupCounters counterName:{0} counterCategory:{1} ex:{2}",  counterName, counterCategory, ex.ToString());
            }
        }

        /// <summary>
        /// Adds one to the named counter. If the read lock is not obtained within the timeout, or
        /// the name is not cached, the call does nothing. Exceptions are logged, never thrown.
        /// </summary>
        public void IncrementCounter(string counterName)
        {
            try
            {
                using (var lockAcquired = new AutoReleaseSlimLockReader(CountersDictionaryLock, PerformanceCounterAcquisitionTimeout))
                {
                    PerformanceCounter perfCounter = null;

                    if (lockAcquired.LockAcquired == true)
                    {
                        if (CachedPerformanceCounters.TryGetValue(counterName, out perfCounter))
                        {
                            perfCounter.Increment();
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                log.ErrorFormat("IncrementCounter counterName:{0} exception:{1}",  counterName, ex.ToString());
            }
        }

        /// <summary>
        /// Adds count to counterName and one to counterNameBase, the pairing used by average-type
        /// counters and their base: a count of 250 adds 250 and 1. Each name is looked up on its
        /// own, so a missing one skips only its own update.
        /// </summary>
        public void IncrementCounterBy(string counterName, string counterNameBase, long count)
        {
            try
            {
                using (var lockAcquired = new AutoReleaseSlimLockReader(CountersDictionaryLock, PerformanceCounterAcquisitionTimeout))
                {
                    if (lockAcquired.LockAcquired == true)
                    {

                        PerformanceCounter perfCounter = null;
                        if (CachedPerformanceCounters.TryGetValue(counterName, out perfCounter))
                        {
                            perfCounter.IncrementBy(count);
                        }

                        PerformanceCounter perfCounterBase = null;
                        if (CachedPerformanceCounters.TryGetValue(counterNameBase, out perfCounterBase))
                        {
                            perfCounterBase.Increment();
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                log.ErrorFormat("IncrementCounterBy counterName:{0} exception:{1}",  counterName, ex.ToString());
            }
        }

        /// <summary>
        /// Like IncrementCounter but adds count; a negative count lowers the value.
        /// </summary>
        public void IncrementCounterBy(string counterName, long count)
        {
            try
            {
                using (var lockAcquired = new AutoReleaseSlimLockReader(CountersDictionaryLock, PerformanceCounterAcquisitionTimeout))
                {
                    if (lockAcquired.LockAcquired == true)
                    {
                        PerformanceCounter perfCounter = null;
                        if (CachedPerformanceCounters.TryGetValue(counterName, out perfCounter))
                        {
                            perfCounter.IncrementBy(count);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                log.ErrorFormat("IncrementCounterBy counterName:{0} exception:{1}",  counterName, ex.ToString());
            }
        }

        /// <summary>
        /// Forwards with a count of one.
        /// </summary>
        public void DecrementCounter(string counterName)
        {
            DecrementCounter(counterName, 1);
        }

        public void DecrementCounter(string counterName, long count)
        {
            try
            {
                using (var lockAcquired = new AutoReleaseSlimLockReader(CountersDictionaryLock, PerformanceCounterAcquisitionTimeout))
                {
                    if (lockAcquired.LockAcquired == true)
                    {
                        PerformanceCounter perfCounter = null;
                        if (CachedPerformanceCounters.TryGetValue(counterName, out perfCounter))
                        {
                            // Decrementing is an increment by the negated count, so a count of 3
                            // adds -3.
                            perfCounter.IncrementBy(-count);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                log.ErrorFormat("DecrementCounter counterName:{0} exception:{1}",  counterName, ex.ToString());
            }
        }

        /// <summary>
        /// Overwrites the value instead of adding to it. The read lock guards only the dictionary
        /// lookup, not the counter value.
        /// </summary>
        public void SetRawCounterValue(string counterName, long count)
        {
            try
            {
                using (var lockAcquired = new AutoReleaseSlimLockReader(CountersDictionaryLock, PerformanceCounterAcquisitionTimeout))
                {
                    if (lockAcquired.LockAcquired == true)
                    {
                        PerformanceCounter perfCounter = null;
                        if (CachedPerformanceCounters.TryGetValue(counterName, out perfCounter))
                        {
                            perfCounter.RawValue = count;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                log.ErrorFormat("SetRawCounterValue counterName:{0} exception:{1}",  counterName, ex.ToString());
            }
        }
    }
}
