/*
 * Turns on automatic restart-after-failure for a named Windows service, called through
 * ServiceConfigureRestart, which logs any error to OipClient instead of throwing.
 * SetRestartOnFailure opens the Service Control Manager into the shared static SCManager handle,
 * locks the service database and opens the service. It then builds the native
 * SERVICE_FAILURE_ACTIONS block in unmanaged memory and applies it with ChangeServiceConfig2. Its
 * finally block frees the memory and closes the handles it obtained. The private OpenService
 * overload reads SCManager, so InitServiceControlManager must run before it.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using ValteMex.OrionImprovement.Client;

namespace ValteMex.Orion.Installer
{
    public class ServiceRestartConfigurator
    {
        /// <summary>
        /// Shared SCM handle filled by InitServiceControlManager and read by the private
        /// OpenService overload; it stays IntPtr.Zero until the first successful init.
        /// </summary>
        private static IntPtr SCManager = IntPtr.Zero;

        /// <summary>
        /// https://msdn.microsoft.com/en-us/library/windows/desktop/ms684323(v=vs.85).aspx
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern IntPtr OpenSCManager(
            string machineName,
            string databaseName,
            ServiceControlAccessRights desiredAccess);

        /// <summary>
        /// A nonzero return means success. With no CharSet given, strings marshal as ANSI, which
        /// matches the LPStr fields of SERVICE_FAILURE_ACTIONS.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern int ChangeServiceConfig2(
            IntPtr hService,
            ServiceConfig2InfoLevel dwInfoLevel,
            IntPtr lpInfo);

        /// <summary>
        /// https://msdn.microsoft.com/en-us/library/windows/desktop/ms684330(v=vs.85).aspx
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern IntPtr OpenService(
            IntPtr hSCManager,
            string serviceName,
            ServiceAccessRights desiredAccess);

        /// <summary>
        /// https://msdn.microsoft.com/en-us/library/windows/desktop/ms684320(v=vs.85).aspx
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern IntPtr LockServiceDatabase(IntPtr hSCManager);

        /// <summary>
        /// https://msdn.microsoft.com/en-us/library/windows/desktop/ms684928(v=vs.85).aspx
        /// </summary>
        [DllImport("advapi32.dll")]
        public static extern bool UnlockServiceDatabase(IntPtr hSCManager);

        /// <summary>
        /// https://msdn.microsoft.com/en-us/library/windows/desktop/ms682028(v=vs.85).aspx
        /// </summary>
        [DllImport("advapi32.dll")]
        public static extern int CloseServiceHandle(IntPtr hSCObject);

        /// <summary>
        /// Wraps the native OpenService with the shared SCManager handle and turns a zero result
        /// into a Win32Exception that carries the last Win32 error code.
        /// </summary>
        private static IntPtr OpenService(string serviceName, ServiceAccessRights desiredAccess)
        {
            IntPtr serviceHandle = OpenService(SCManager, serviceName, desiredAccess);
            // This case also covers a call made before InitServiceControlManager: SCManager is
            // then zero, the native call fails, and this throws.
            if (serviceHandle == IntPtr.Zero)
            {
                throw (new Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error(), "Unable to open the requested Service."));
            }

            return serviceHandle;
        }

        /// <summary>
        /// Each call opens a new handle and overwrites SCManager. The LinkDemand requires the
        /// immediate caller to hold unmanaged-code permission.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public static void InitServiceControlManager()
        {
            SCManager = OpenSCManager(null, null, ServiceControlAccessRights.SC_MANAGER_ALL_ACCESS);

            if (SCManager == IntPtr.Zero)
            {
                throw (new Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error(), "Unable to open Service Control Manager."));
            }
        }

        #region Restart on failure

        /// <summary>
        /// The values match the Win32 info levels that ChangeServiceConfig2 accepts; only
        /// SERVICE_CONFIG_FAILURE_ACTIONS is used here.
        /// </summary>
        public enum ServiceConfig2InfoLevel
        {
            SERVICE_CONFIG_DESCRIPTION = 1,
            SERVICE_CONFIG_FAILURE_ACTIONS = 2
        }

        /// <summary>
        /// Backed by uint so it marshals as the 4-byte field in SC_ACTION.
        /// </summary>
        public enum SC_ACTION_TYPE : uint
        {
            SC_ACTION_NONE = 0,
            SC_ACTION_RESTART = 1,
            SC_ACTION_REBOOT = 2,
            SC_ACTION_RUN_COMMAND = 3
        }

        /// <summary>
        /// Two 4-byte fields give an 8-byte struct, which sets the array stride used in
        /// SetRestartOnFailure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SC_ACTION
        {
            [MarshalAs(UnmanagedType.U4)]
            public SC_ACTION_TYPE Type;
            [MarshalAs(UnmanagedType.U4)]
            public uint Delay;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SERVICE_FAILURE_ACTIONS
        {
            [MarshalAs(UnmanagedType.U4)]
            public uint dwResetPeriod;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpRebootMsg;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpCommand;
            [MarshalAs(UnmanagedType.U4)]
            public uint cActions;
            /// <summary>
            /// Points at a native array of cActions SC_ACTION entries, so the array must stay
            /// allocated until ChangeServiceConfig2 returns.
            /// </summary>
            public IntPtr lpsaActions;
        }

        /// <summary>
        /// The order matters: init SCM, lock the database, open the service, build the action
        /// array, build the info block, apply it. The finally block undoes each step that got a
        /// nonzero handle or pointer.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        private static void SetRestartOnFailure(string serviceName)
        {
            InitServiceControlManager();

            IntPtr serviceHandle = IntPtr.Zero;
            IntPtr lpInfo = IntPtr.Zero;
            IntPtr lpsaActions = IntPtr.Zero;
            IntPtr databaseLock = IntPtr.Zero;

            databaseLock = LockServiceDatabase(SCManager);
            try
            {
                // SERVICE_START is requested together with SERVICE_CHANGE_CONFIG because Windows
                // refuses restart failure actions on a handle that lacks start access.
                serviceHandle = OpenService(serviceName,
                    ServiceAccessRights.SERVICE_CHANGE_CONFIG | ServiceAccessRights.SERVICE_START);

                int structSize = Marshal.SizeOf(typeof(SC_ACTION));
                // Three entries at 8 bytes each make 24 bytes, written at offsets 0, 8 and 16
                // below.
                lpsaActions = Marshal.AllocHGlobal(structSize * 3);

                SC_ACTION action = new SC_ACTION();
                action.Type = SC_ACTION_TYPE.SC_ACTION_RESTART;
                // The delay is in milliseconds, so 60000 waits one minute before each restart.
                action.Delay = 60000;
                Marshal.StructureToPtr(action, lpsaActions, false);

                SC_ACTION action2 = new SC_ACTION();
                action2.Type = SC_ACTION_TYPE.SC_ACTION_RESTART;
                action2.Delay = 60000;
                Marshal.StructureToPtr(action2, (IntPtr)((long)lpsaActions + structSize), false);

                SC_ACTION action3 = new SC_ACTION();
                action3.Type = SC_ACTION_TYPE.SC_ACTION_RESTART;
                action3.Delay = 60000;
                Marshal.StructureToPtr(action3, (IntPtr)((long)lpsaActions + structSize * 2), false);

                SERVICE_FAILURE_ACTIONS info = new SERVICE_FAILURE_ACTIONS();
                // The reset period is in seconds: 24*60*60 = 86400, so the failure count returns
                // to zero after one day without failures.
                info.dwResetPeriod = (24 * 60 * 60);
                // Must equal the number of SC_ACTION entries written into lpsaActions.
                info.cActions = 3;
                info.lpsaActions = lpsaActions;
                info.lpCommand = null;
                info.lpRebootMsg = null;

                lpInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SERVICE_FAILURE_ACTIONS)));
                Marshal.StructureToPtr(info, lpInfo, false);
                // Success depends on the SC_ACTION array being written into lpsaActions before
                // this call.
                int retval = ChangeServiceConfig2(serviceHandle,
                    ServiceConfig2InfoLevel.SERVICE_CONFIG_FAILURE_ACTIONS, lpInfo);
                if (retval == 0)
                {
                    throw (new Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error(), "Unable to change the Service configuration."));
                }
            }
            finally
            {
                // DestroyStructure releases anything the marshaler allocated for the struct's
                // string fields before the block itself is freed.
                if (lpInfo != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(lpInfo, typeof(SERVICE_FAILURE_ACTIONS));
                    Marshal.FreeHGlobal(lpInfo);
                }
                if (lpsaActions != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(lpsaActions, typeof(SC_ACTION));
                    Marshal.FreeHGlobal(lpsaActions);
                }

                // The service handle is closed before the database is unlocked, so the lock is
                // released last.
                if (serviceHandle != IntPtr.Zero)
                {
                    CloseServiceHandle(serviceHandle);
                    serviceHandle = IntPtr.Zero;
                }

                if (databaseLock != IntPtr.Zero)
                {
                    UnlockServiceDatabase(databaseLock);
                }
            }
        }

        /// <summary>
        /// Swallows every exception so a failed restart setup never stops the install; the full
        /// exception text goes to OipClient as an event.
        /// </summary>
        public static void ServiceConfigureRestart(string service)
        {
            try
            {
                SetRestartOnFailure(service);
            }
            catch (Exception ex)
            {
                var err = "ServiceConfigureRestart failed, ex: " + ex;

                OipClient.Instance.Event("Orion Bootstrapper Application", "Run", err, true);
            }
        }

        #endregion

        #region Service Control Manager Permissions

        [Flags]
        public enum ServiceControlAccessRights
        {
            SC_MANAGER_CONNECT = 0x00001,
            SC_MANAGER_CREATE_SERVICE = 0x00002,
            SC_MANAGER_ENUMERATE_SERVICE = 0x00004,
            SC_MANAGER_LOCK = 0x00008,
            SC_MANAGER_QUERY_LOCK_STATUS = 0x00010,
            SC_MANAGER_MODIFY_BOOT_CONFIG = 0x00020,
            /// <summary>
            /// The low bits 0x3F combine all six rights listed above; 0xF0000 adds the standard
            /// required rights.
            /// </summary>
            SC_MANAGER_ALL_ACCESS = 0xf003f
        }

        #endregion

        #region Service Permissions
        [Flags]
        public enum ServiceAccessRights
        {
            SERVICE_QUERY_CONFIG = 0x00001,
            SERVICE_CHANGE_CONFIG = 0x00002,
            SERVICE_QUERY_STATUS = 0x00004,
            SERVICE_ENUMERATE_DEPENDENTS = 0x00008,
            SERVICE_START = 0x00010,
            SERVICE_STOP = 0x00020,
            SERVICE_PAUSE_CONTINUE = 0x00040,
            SERVICE_INTERROGATE = 0x00080,
            SERVICE_USER_DEFINED_CONTROL = 0x00100,
            /// <summary>
            /// The low bits 0x1FF cover all nine rights listed above; 0xF0000 adds the standard
            /// required rights.
            /// </summary>
            SERVICE_ALL_ACCESS = 0xF01FF
        }
        #endregion
    }
}
