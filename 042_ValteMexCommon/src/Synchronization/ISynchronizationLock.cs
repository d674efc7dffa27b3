/*
 * Common enter, timed-enter and exit contract that AutoReleaseSynchronizationLock drives.
 */
using System;

namespace ValteMex.Common.Synchronization
{
    public interface ISynchronizationLock
    {
        bool EnterLock();
        bool TryEnterLock(TimeSpan span);
        void ExitLock();
    }
}
