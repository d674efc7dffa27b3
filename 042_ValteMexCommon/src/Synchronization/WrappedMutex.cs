using System;
using System.Threading;

namespace ValteMex.Common.Synchronization
{


    /// <summary>
    /// Adapts a Mutex to ISynchronizationLock. Release has to happen on the thread that acquired
    /// it, because the mutex is owned by that thread.
    /// </summary>
    public class WrappedMutex: ISynchronizationLock
    {

        private Mutex ManagedMutex {get; set; }


        public WrappedMutex(Mutex managedMutex)
        {
            ManagedMutex = managedMutex;
        }

        #region ISynchronizationLockMembers

        public bool EnterLock()
        {
            // If a previous owner ended without releasing the mutex, WaitOne throws
            // AbandonedMutexException.
            return ManagedMutex.WaitOne();
        }
        

        public bool TryEnterLock(TimeSpan span)
        {
            return ManagedMutex.WaitOne(span);
        }
        

        public void ExitLock()
        {
            //The other option is to hold reference to the release boolean variable in the actual object;
            //however that interface does not specify that method, as it is obvious that different locks could
            //not require tracking it
            ManagedMutex.ReleaseMutex();
        }

        #endregion


        public static implicit operator Mutex(WrappedMutex wrappedMutex)
        {
            return wrappedMutex.ManagedMutex;
        }

    }
}
