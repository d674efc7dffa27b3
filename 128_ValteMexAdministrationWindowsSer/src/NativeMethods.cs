/*
 * Declares the advapi32 Service Control Manager entry points. They open the manager and individual
 * services, read and change extended service configuration such as failure actions, and lock or
 * unlock the service database.
 */
using System;
using System.Runtime.InteropServices;

namespace ValteMex.Administration.WindowsServices
{
    internal static class NativeMethods
    {
        /// <summary>
        /// No CharSet is given, so strings marshal as ANSI and the runtime binds the A-suffixed
        /// export, matching the LPStr fields in ServiceFailureActions.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "OpenSCManager")]
        public static extern IntPtr OpenSCManager(string machineName, string databaseName, ServiceControlAccessRights desiredAccess);

        [DllImport("advapi32.dll", EntryPoint = "CloseServiceHandle")]
        public static extern int CloseServiceHandle(IntPtr hScObject);

        [DllImport("advapi32.dll", EntryPoint = "OpenService")]
        public static extern IntPtr OpenService(IntPtr hScManager,
                                                string serviceName, ServiceAccessRights desiredAccess);

        /// <summary>
        /// Returns nonzero on success. A buffer that is too small makes it fail and report the
        /// required size in pcbBytesNeeded.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "QueryServiceConfig2")]
        public static extern int QueryServiceConfig2(IntPtr hService, ServiceConfig2InfoLevel dwInfoLevel,
                                                     IntPtr lpBuffer, int cbBufSize,
                                                     out int pcbBytesNeeded);

        [DllImport("advapi32.dll", EntryPoint = "ChangeServiceConfig2")]
        public static extern int ChangeServiceConfig2(IntPtr hService, ServiceConfig2InfoLevel dwInfoLevel,
                                                      IntPtr lpInfo);

        /// <summary>
        /// Only this import sets SetLastError, so Marshal.GetLastWin32Error is meaningful only
        /// after this call among these.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern IntPtr LockServiceDatabase(IntPtr hScManager);

        [DllImport("advapi32.dll")]
        public static extern bool UnlockServiceDatabase(IntPtr hScManager);
    }
}
