using System;
using System.Threading;

namespace ValteMex.Common.Synchronization
{


    /// <summary>
    /// Adapts Monitor to ISynchronizationLock. The lock works only inside the current process, and
    /// it is reentrant on the same thread.
    /// </summary>
    public class WrappedMonitor: ISynchronizationLock
    {
        private object ManagedLock {get; set; }

        public WrappedMonitor(object managedLock)
        {
            ManagedLock = managedLock;
        }

        #region ISynchronizationLockMembers

        public bool EnterLock()
        {
            //http://msdn.microsoft.com/en-us/library/system.threading.monitor.enter.aspx
            //In all versions of the .NET Framework, a thread abort signal is not sent while a thread is waiting to acquire a lock. If Enter is called from a catch block, and there is a ThreadAbortException waiting to execute, then the Enter method will always throw an exception

            Monitor.Enter(ManagedLock);

            // Monitor.Enter either returns holding the lock or throws, so true is the only value
            // it can return.
            return true;
        }

        
        public bool TryEnterLock(TimeSpan span)
        {
            return Monitor.TryEnter(ManagedLock, span);
        }

        public void ExitLock()
        {
            Monitor.Exit(ManagedLock);
        }

        #endregion
    }
}
