/*
 * Guards that hold a ReaderWriterLockSlim in write or read mode for the span of a using block. The
 * one-argument constructors block until the lock is entered and rethrow failures, so the block
 * never runs without the lock. The timeout constructors try once and record the result in
 * LockAcquired, which callers must check before touching shared state. Dispose leaves the lock
 * only if it was acquired.
 */
using System;
using System.Threading;
using ValteMex.Logging;

namespace ValteMex.Common.Synchronization
{
    public class AutoReleaseSlimLockWriter : AutoReleaseLock
    {

        public ReaderWriterLockSlim ReadWriteLock { get; set; }

        private static readonly Log log = new Log();
        

        public AutoReleaseSlimLockWriter(ReaderWriterLockSlim readWriteLock)
        {
            ReadWriteLock = readWriteLock;
            
            //Immediaate enter, in a way - C-tor chainging
            EnterLock();
        }

        public AutoReleaseSlimLockWriter(ReaderWriterLockSlim readWriteLock, TimeSpan waitTimeoutPeriod)
        {
            ReadWriteLock = readWriteLock;

            //Immediaate enter, in a way - C-tor chainging
            this.TryEnterLock(waitTimeoutPeriod);
        }


        /// <summary>
        /// Failures are logged and make the guard report false. Examples are a recursive entry,
        /// which a default ReaderWriterLockSlim rejects, or a null or disposed lock.
        /// </summary>
        protected override bool TryEnterLock(TimeSpan waitTimeoutPeriod)
        {
            try
            {
                //There are no guarantees that the lock was been acquired
                this.LockAcquired = ReadWriteLock.TryEnterWriteLock(waitTimeoutPeriod);
            }
            catch (Exception ex)
            {
                log.Error("Error TryEnterLock", ex);
            }

            return LockAcquired;
        }


        /// <summary>
        /// Rethrows after logging, which aborts the constructor, so the using block is skipped and
        /// Dispose is never reached.
        /// </summary>
        protected override bool EnterLock()
        {
            try
            {
                ReadWriteLock.EnterWriteLock();
                LockAcquired = true;
            }
            catch (Exception ex)
            {
                log.Error("Error EnterLock", ex);
                throw;
            }

            return LockAcquired;
        }


        /// <summary>
        /// Resets LockAcquired after leaving, so a second exit does nothing.
        /// </summary>
        protected override void ExitLock()
        {
            try
            {
                if (LockAcquired == true)
                {
                    ReadWriteLock.ExitWriteLock();
                    LockAcquired = false;
                }
            }
            catch (Exception ex)
            {
                log.Error("Error ExitWriteLock", ex);
            }
        }


    }

    /// <summary>
    /// Reader counterpart used by the counter update methods, where a timed entry lets a busy
    /// writer cause the update to be skipped.
    /// </summary>
    public class AutoReleaseSlimLockReader : AutoReleaseLock
    {

        public ReaderWriterLockSlim ReadWriteLock { get; set; }

        private static readonly Log log = new Log();


        public AutoReleaseSlimLockReader(ReaderWriterLockSlim readWriteLock)
        {
            ReadWriteLock = readWriteLock;
            
            //Immediaate enter, in a way - C-tor chainging
            EnterLock();
        }

        public AutoReleaseSlimLockReader(ReaderWriterLockSlim readWriteLock, TimeSpan waitTimeoutPeriod)
        {
            ReadWriteLock = readWriteLock;

            //Immediaate enter, in a way - C-tor chainging
            this.TryEnterLock(waitTimeoutPeriod);
        }


        protected override bool TryEnterLock(TimeSpan waitTimeoutPeriod)
        {
            try
            {
                // Blocks a second entry through the same guard object.
                if (LockAcquired == false)
                {
                    //There are no guarantees that the lock was been acquired
                    LockAcquired = ReadWriteLock.TryEnterReadLock(waitTimeoutPeriod);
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
                    ReadWriteLock.EnterReadLock();
                    LockAcquired = true;
                }
            }
            catch (Exception ex)
            {
                log.Error("Error EnterLock", ex);
                throw;
            }

            return LockAcquired;
        }


        protected override void ExitLock()
        {
            try
            {
                // Exits only when this guard entered, so a timed-out reader never releases a read
                // lock it does not hold.
                if (LockAcquired == true)
                {
                    ReadWriteLock.ExitReadLock();
                }
            }
            catch (Exception ex)
            {
                log.Error("Error ExitReadLock", ex);
            }
        }


    }
}
