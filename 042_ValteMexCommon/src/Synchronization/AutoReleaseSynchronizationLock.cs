/*
 * Wraps any ISynchronizationLock, such as a mutex or monitor wrapper, in the same using-block
 * guard as the slim-lock guards. The constructor enters the lock, with or without a timeout, and
 * Dispose exits it only if LockAcquired is true. The performance counter base uses it around
 * category creation and deletion.
 */
using System;
using ValteMex.Logging;

namespace ValteMex.Common.Synchronization
{
    public class AutoReleaseSynchronizationLock: AutoReleaseLock
    {
        public ISynchronizationLock ManagedLock { get; set; }

        private static readonly Log log = new Log();
        
        public AutoReleaseSynchronizationLock(ISynchronizationLock managedLock)
        {
            ManagedLock = managedLock;

            //Immediaate enter, in a way - C-tor chainging
            EnterLock();
        }

        public AutoReleaseSynchronizationLock(ISynchronizationLock managedLock, TimeSpan waitTimeoutPeriod)
        {
            ManagedLock = managedLock;

            //Immediaate enter, in a way - C-tor chainging
            this.TryEnterLock(waitTimeoutPeriod);
        }


        /// <summary>
        /// A timed-out entry leaves LockAcquired false, so the guarded block must check it.
        /// Exceptions from the wrapped lock are logged and also give false.
        /// </summary>
        protected override bool TryEnterLock(TimeSpan waitTimeoutPeriod)
        {
            try
            {
                if (LockAcquired == false)
                {
                    //There are no guarantees that the lock was been acquired
                    LockAcquired = ManagedLock.TryEnterLock(waitTimeoutPeriod);
                }
            }
            catch (Exception ex)
            {
                log.Error("Error TryEnterLock", ex);
            }

            return LockAcquired;
        }


        protected override bool EnterLock()
        {
            try
            {
                if (LockAcquired == false)
                {
                    ManagedLock.EnterLock();
                    LockAcquired = true;
                }
            }
            catch (Exception ex)
            {
                log.Error("Error EnterLock", ex);
            }

            return LockAcquired;
        }


        /// <summary>
        /// Exits only when entered, so a failed timed entry does not release a lock held by someone
        /// else.
        /// </summary>
        protected override void ExitLock()
        {
            try
            {
                if (LockAcquired == true)
                {
                    ManagedLock.ExitLock();
                }
            }
            catch (Exception ex)
            {
                log.Error("Error ExitReadLock", ex);
            }
        }


    }

}
