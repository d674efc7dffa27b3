using System.Threading;
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.Common.Utils
{
    /// <summary>
    ///     Util class for checking is installation is running
    /// </summary>
    public static class InstallationProgressChecker
    {
        /// <summary>
        /// True while some other party holds the installer mutex.
        /// </summary>
        public static bool IsInstallationRunning()
        {
            return IsMutexCreated(Synchronization.InstallerMutexName);
        }

        public static bool IsSilentCentralizedUpgradeRunning()
        {
            return IsMutexCreated(Synchronization.CentralizedUpgradeMutexName);
        }

        /// <summary>
        /// Checks whether the named mutex is held elsewhere. If the call creates the mutex itself,
        /// or it exists but is free, it owns the mutex and the wait succeeds, giving false; it then
        /// releases what it took. If another thread or process holds it, the zero-timeout wait
        /// fails, giving true.
        /// </summary>
        public static bool IsMutexCreated(string mutexName)
        {
            Mutex mutex = null;

            try
            {
                mutex = new Mutex(true, mutexName, out bool isMutexCreatedNow);
                // A wait timeout of 0 returns at once and never blocks.
                if (mutex.WaitOne(0) == false)
                {
                    return true;
                }

                mutex.ReleaseMutex();
                if (isMutexCreatedNow)
                {
                    mutex.ReleaseMutex();
                }

                return false;
            }
            finally
            {
                // The handle is disposed in every case, including when the constructor throws and
                // mutex stays null.
                mutex?.Dispose();
            }
        }
    }
}
