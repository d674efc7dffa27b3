/*
 * Checks that two global named mutexes used around license store access can be opened or created,
 * then locked and released by this process. Each mutex is tested separately, and the result is
 * Success only when both pass. A newly created mutex gets its access rights set through
 * MutexHelper before it is used.
 */
using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Store;
using ValteMex.Licensing.Gen4.Utils;

namespace ValteMex.Licensing.Gen4.Analysis.TestRun
{
    internal class ObtainMutexTestRun : TestRunBase, IDiagnosticTask
    {
        public string Name => TestName;

        public string Id => nameof(ObtainMutexTestRun);

        public int Order { get; set; } = 17;

        public override string TestName
        {
            get
            {
                return "Obtain mutex";
            }
        }

        public override TestRunResult Run(Dictionary<string, IDiagnosticResult> previousResults)
        {
            // The Global prefix puts the names in the machine-wide namespace, so the lock is
            // shared with holders in every session.
            string storeDALMutexName = "Global\\ValteMexLicenseStoreDALMutex";
            string fileMutexName = "Global\\ValteMexLicenseStoreDALFileMutex";

            bool dalMutexSuccess = PerformMutexTest(storeDALMutexName);
            // Both calls run before the results are combined, so the second mutex is tested even
            // when the first fails.
            bool fileMutexSuccess = PerformMutexTest(fileMutexName);

            if (dalMutexSuccess && fileMutexSuccess)
            {
                return TestRunResult.Success;
            }

            return TestRunResult.Failure;
        }

        private bool PerformMutexTest(string mutexName)
        {
            Mutex mutex = null;
            bool result = false;
            try
            {
                var mutexCreationSuccess = TryGetMutex(mutexName, out mutex);
                if (!mutexCreationSuccess)
                {
                    Log.WarnFormat("Unable to get mutex {0}", mutexName);
                }
                else
                {
                    Log.DebugFormat("Trying to obtain lock on mutex {0}", mutexName);
                    // Waits with no timeout: if another process holds the lock, the test blocks
                    // until it is released. An abandoned mutex makes WaitOne throw, and the catch
                    // below reports that as false.
                    mutex.WaitOne();
                    Log.DebugFormat("Releasing lock on mutex {0}", mutexName);
                    mutex.ReleaseMutex();
                    result = true;
                }
            }
            catch (Exception ex)
            {
                Log.Error("Exception during test of mutex " + mutexName, ex);
                result = false;
            }
            finally
            {
                if (mutex != null)
                {
                    try
                    {
                        // Errors from Close are swallowed so cleanup cannot turn a result into an
                        // exception.
                        mutex.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return result;
        }

        private bool TryGetMutex(string mutexName, out Mutex mutex)
        {
            mutex = null;
            try
            {
                bool createdNew;
                // initiallyOwned is false, so creating the mutex does not lock it; the lock is
                // taken only by WaitOne.
                mutex = new Mutex(false, mutexName, out createdNew);
                if (createdNew)
                {
                    try
                    {
                        // Rights are set only on a mutex this call created; an existing one keeps
                        // its rights. A failure here is logged, but TryGetMutex still returns
                        // true.
                        MutexHelper.SetRights("TryGetMutex", mutex);
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Exception when trying to set mutex access rights", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("Exception when trying to create mutex", ex);
                // A failed create or open returns false and leaves mutex null, so PerformMutexTest
                // skips the lock and the Close.
                return false;
            }

            return true;
        }
    }
}
