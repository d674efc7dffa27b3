/*
 * Supplies the counter base class with a named mutex as its category lock, so that processes
 * working on the same counter category take turns creating and deleting it. Each constructor
 * builds the mutex after the base constructor has set CategoryName. The mutex name is the
 * decorator plus the category, so "Orders" gives "ValteMexPerfmonMutexLockOrders". The mutex
 * starts unowned.
 */
using System.Diagnostics;
using System.Threading;
using ValteMex.Common.Synchronization;
using ValteMex.Logging;

namespace ValteMex.Common.Diagnostics
{
    public class MultiProcessProcessPerformanceCounters : PerformanceCountersBase
    {

        public const string MutextDecorator = "ValteMexPerfmonMutexLock";

        private WrappedMutex CounterCreationLock { get; set; }
        

        public MultiProcessProcessPerformanceCounters(string initialCategoryName,  CounterCreationDataCollection countersDefenition, bool allowCounterReset)
            : base(initialCategoryName, countersDefenition, allowCounterReset)
        {
            CounterCreationLock = CreateMutex();
        }


        public MultiProcessProcessPerformanceCounters(string initialCategoryName, CounterCreationDataCollection countersDefenition, bool allowCounterReset, PerformanceCounterCategoryType categoryType)
            : base(initialCategoryName, countersDefenition, allowCounterReset, categoryType)
        {
            CounterCreationLock = CreateMutex();
        }

        

        protected override ISynchronizationLock PerformanceCounterCategoryLock
        {
            get 
            {
                return CounterCreationLock;
            }
        }

        /// <summary>
        /// Closes the mutex first, then lets the base class dispose its own locks.
        /// </summary>
        protected override void CleanupLocks()
        {
            CloseMutext();

            //Chain call base implementation
            base.CleanupLocks();
        }


        private WrappedMutex CreateMutex()
        {
            //Reason for the category in mutex, is basically to allow different perfmon counter creation per category
            //at the same time
            var mutexName = string.Format("{0}{1}", MutextDecorator, CategoryName);


            return new WrappedMutex(new Mutex(false,mutexName));
        }

        private void CloseMutext()
        {
            // The implicit conversion on WrappedMutex returns the wrapped Mutex, so it can be
            // closed directly.
            Mutex counterCreationLockMutex = CounterCreationLock;
            counterCreationLockMutex.Close();
        }


    }
}
