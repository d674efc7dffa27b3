/*
 * Reads and writes a Windows service's failure-recovery actions through Service Control Manager
 * P/Invoke calls. The constructor opens one manager handle with full access, every method opens
 * services through it, and Dispose or the finalizer closes it. HasRestartOnFailure queries the
 * failure-actions configuration and reports whether the first action is a restart.
 * SetRestartOnFailure and DisableRestartOnFailure follow one sequence: lock the service database,
 * open the service, build three actions and their header in unmanaged memory, apply them with
 * ChangeServiceConfig2, and release everything in a finally block.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace ValteMex.Administration.WindowsServices
{
    internal class ServiceRestartController : IServiceRestartController
    {
        /// <summary>
        /// This manager handle is shared by all methods and is set to zero once disposed.
        /// </summary>
        private IntPtr scManager;
        private bool disposed;

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public ServiceRestartController()
        {
            // Null machine and database names select the active services database on the local
            // machine.
            this.scManager = NativeMethods.OpenSCManager(null, null, ServiceControlAccessRights.ScManagerAllAccess);
            if (this.scManager == IntPtr.Zero)
            {
                // GetLastWin32Error is read immediately, so the error code of OpenSCManager is
                // captured before any other call can change it.
                throw new Win32Exception(Marshal.GetLastWin32Error(), "Unable to open Service Control Manager.");
            }
        }

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public bool HasRestartOnFailure(string serviceName)
        {
            IntPtr service = IntPtr.Zero;
            IntPtr actions = IntPtr.Zero;
            bool hasRestartOnFailure = false;

            try
            {
                // Reading the configuration needs only query-config access.
                service = this.OpenService(serviceName, ServiceAccessRights.ServiceQueryConfig);

                int bytesNeeded = 0;
                // The buffer has a fixed size of 8192 bytes, so a configuration that needs more
                // makes the call return 0, and the method throws.
                const int bufferSize = 8192;
                actions = Marshal.AllocHGlobal(bufferSize);
                if (NativeMethods.QueryServiceConfig2(service, ServiceConfig2InfoLevel.ServiceConfigFailureActions, actions, bufferSize, out bytesNeeded) == 0)
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error(), "Unable to query the Service configuration.");
                }

                // The header is read from the start of the buffer, and its LpsaActions points to
                // the action array that the call placed in the same buffer.
                var failureActions = (ServiceFailureActions)Marshal.PtrToStructure(actions, typeof(ServiceFailureActions));
                // Zero actions means no recovery is configured, so the result stays false.
                if (failureActions.CActions != 0)
                {
                    // Only the first-failure action is examined: for example, the actions None,
                    // Restart, Restart give false.
                    var firstAction = (ScAction)Marshal.PtrToStructure(failureActions.LpsaActions, typeof(ScAction));
                    if (firstAction.Type == ScActionType.ScActionRestart)
                    {
                        hasRestartOnFailure = true;
                    }
                }

                return hasRestartOnFailure;
            }
            finally
            {
                // Both the buffer and the service handle are released here even when the query
                // throws.
                if (actions != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(actions);
                }

                if (service != IntPtr.Zero)
                {
                    NativeMethods.CloseServiceHandle(service);
                }
            }
        }

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public void SetRestartOnFailure(string serviceName)
        {
            IntPtr service = IntPtr.Zero;
            IntPtr failureAction = IntPtr.Zero;
            IntPtr actions = IntPtr.Zero;
            IntPtr lockDatabase = IntPtr.Zero;

            // taking a lock before changing service configuration
            lockDatabase = NativeMethods.LockServiceDatabase(this.scManager);

            try
            {
                // ServiceStart is requested together with change-config because Windows requires
                // it on the handle when any action is a restart.
                service = this.OpenService(serviceName, ServiceAccessRights.ServiceChangeConfig | ServiceAccessRights.ServiceStart);

                // fill the three SC_ACTION array
                actions = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ScAction)) * 3);

                // first failure.
                var firstFailure = new ScAction
                {
                    Type = ScActionType.ScActionRestart,
                    Delay = 60000
                };
                // Passing false skips destroying an old structure, since the freshly allocated
                // memory holds none.
                Marshal.StructureToPtr(firstFailure, actions, false);

                // second failure
                var secondFailure = new ScAction
                {
                    Type = ScActionType.ScActionRestart,
                    Delay = 60000
                };
                // A byte offset of s places the second element directly after the first.
                Marshal.StructureToPtr(secondFailure, (IntPtr)((long)actions + Marshal.SizeOf(typeof(ScAction))), false);

                // subsequent failures
                var subsequentFailures = new ScAction
                {
                    Type = ScActionType.ScActionRestart,
                    Delay = 60000
                };
                Marshal.StructureToPtr(subsequentFailures, (IntPtr)((long)actions + (Marshal.SizeOf(typeof(ScAction)) * 2)), false);

                // fill the SERVICE_FAILURE_ACTIONS struct
                var failureActions = new ServiceFailureActions
                {
                    DwResetPeriod = 86400,
                    CActions = 3,
                    LpsaActions = actions,
                    LpCommand = null,
                    LpRebootMsg = null
                };

                // change the actions
                failureAction = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ServiceFailureActions)));
                // DwResetPeriod is in seconds (86400 is one day before the failure count resets),
                // and each Delay is in milliseconds (60000 is one minute before a restart). The
                // header points into the actions buffer, so both buffers stay allocated until the
                // finally block.
                Marshal.StructureToPtr(failureActions, failureAction, false);

                // set the failure action!
                if (NativeMethods.ChangeServiceConfig2(service, ServiceConfig2InfoLevel.ServiceConfigFailureActions, failureAction) == 0)
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error(), "Unable to change the Service configuration.");
                }
            }
            finally
            {
                if (failureAction != IntPtr.Zero)
                {
                    // DestroyStructure releases memory the marshaller allocated for reference
                    // fields before the block itself is freed.
                    Marshal.DestroyStructure(failureAction, typeof(ServiceFailureActions));
                    Marshal.FreeHGlobal(failureAction);
                }

                if (actions != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(actions, typeof(ScAction));
                    Marshal.FreeHGlobal(actions);
                }

                if (service != IntPtr.Zero)
                {
                    NativeMethods.CloseServiceHandle(service);
                    service = IntPtr.Zero;
                }

                if (lockDatabase != IntPtr.Zero)
                {
                    // Unlocking comes last, so the configuration change and the closing of the
                    // handle both happen while the database is locked.
                    NativeMethods.UnlockServiceDatabase(lockDatabase);
                }
            }
        }

        /// <summary>
        /// Uses the same sequence as SetRestartOnFailure, but all three actions are None, so the
        /// Service Control Manager takes no action on any failure, and the delays and reset period
        /// are written unchanged.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public void DisableRestartOnFailure(string serviceName)
        {
            IntPtr service = IntPtr.Zero;
            IntPtr failureAction = IntPtr.Zero;
            IntPtr actions = IntPtr.Zero;
            IntPtr lockDatabase = IntPtr.Zero;

            // taking a lock before changing service configuration
            lockDatabase = NativeMethods.LockServiceDatabase(this.scManager);

            try
            {
                service = this.OpenService(serviceName, ServiceAccessRights.ServiceChangeConfig | ServiceAccessRights.ServiceStart);

                // fill the three SC_ACTION array
                actions = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ScAction)) * 3);

                // first failure.
                var firstFailure = new ScAction
                {
                    Type = ScActionType.ScActionNone,
                    Delay = 60000
                };
                Marshal.StructureToPtr(firstFailure, actions, false);

                // second failure
                var secondFailure = new ScAction
                {
                    Type = ScActionType.ScActionNone,
                    Delay = 60000
                };
                Marshal.StructureToPtr(secondFailure, (IntPtr)((long)actions + Marshal.SizeOf(typeof(ScAction))), false);

                // subsequent failures
                var subsequentFailures = new ScAction
                {
                    Type = ScActionType.ScActionNone,
                    Delay = 60000
                };
                Marshal.StructureToPtr(subsequentFailures, (IntPtr)((long)actions + (Marshal.SizeOf(typeof(ScAction)) * 2)), false);

                // fill the SERVICE_FAILURE_ACTIONS struct
                var failureActions = new ServiceFailureActions
                {
                    DwResetPeriod = 86400,
                    CActions = 3,
                    LpsaActions = actions,
                    LpCommand = null,
                    LpRebootMsg = null
                };

                // change the actions
                failureAction = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ServiceFailureActions)));
                Marshal.StructureToPtr(failureActions, failureAction, false);

                // set the failure action!
                if (NativeMethods.ChangeServiceConfig2(service, ServiceConfig2InfoLevel.ServiceConfigFailureActions, failureAction) == 0)
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error(), "Unable to change the Service configuration.");
                }
            }
            finally
            {
                if (failureAction != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(failureAction, typeof(ServiceFailureActions));
                    Marshal.FreeHGlobal(failureAction);
                }

                if (actions != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(actions, typeof(ScAction));
                    Marshal.FreeHGlobal(actions);
                }

                if (service != IntPtr.Zero)
                {
                    NativeMethods.CloseServiceHandle(service);
                    service = IntPtr.Zero;
                }

                if (lockDatabase != IntPtr.Zero)
                {
                    NativeMethods.UnlockServiceDatabase(lockDatabase);
                }
            }
        }

        /// <summary>
        /// The result is either a valid handle, which the caller must close, or a Win32Exception
        /// carrying the last error.
        /// </summary>
        private IntPtr OpenService(string serviceName, ServiceAccessRights desiredAccess)
        {
            IntPtr service = NativeMethods.OpenService(this.scManager, serviceName, desiredAccess);
            if (service == IntPtr.Zero)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), "Unable to open the requested Service.");
            }

            return service;
        }

        /// <summary>
        /// Calling GC.SuppressFinalize after explicit disposal keeps the finalizer from running
        /// again for a handle that is already closed.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The disposed flag and the zero check mean that repeated calls close the manager
            // handle at most once.
            if (!this.disposed && this.scManager != IntPtr.Zero)
            {
                NativeMethods.CloseServiceHandle(this.scManager);
                this.scManager = IntPtr.Zero;
            }

            this.disposed = true;
        }

        /// <summary>
        /// The finalizer closes the manager handle if Dispose was never called.
        /// </summary>
        ~ServiceRestartController()
        {
            this.Dispose(false);
        }
    }
}
