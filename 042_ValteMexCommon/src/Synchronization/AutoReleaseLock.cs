/*
 * Base for guards used with using: subclasses enter their lock in the constructor, and Dispose
 * calls ExitLock, which should release only when LockAcquired is true.
 */
using System;
using ValteMex.Logging;

namespace ValteMex.Common.Synchronization
{
    public abstract class AutoReleaseLock : DisposableBase
    {
        protected abstract bool EnterLock();
        protected abstract bool TryEnterLock(TimeSpan waitTimeoutPeriod);
        protected abstract void ExitLock();

        public bool LockAcquired { get; set; }

        protected override void Dispose(bool disposing)
        {
            if (this.Disposed)
                new System.ObjectDisposedException("AutoReleaseLock instnace was alreayd dispoed");

            //Exit the lock n pass exceptions silently to calling code
            ExitLock();

            base.Dispose(disposing);
        }
    }
}
