/*
 * Declares P/Invoke bindings to the Windows LogonUser and CloseHandle functions, plus the logon
 * type and provider enums that LogonUser takes. LogonUser signals failure by returning false;
 * because SetLastError is true, the error code can then be read with Marshal.GetLastWin32Error.
 * The token returned through phToken is a native handle that must be passed to CloseHandle
 * afterwards, or it leaks.
 */
using System;
using System.Runtime.InteropServices;

namespace ValteMex.Orion.LogMgmt.Common.Storage
{
    public static class UnsafeNativeMethods
    {
        /// <summary>
        /// Authenticates with AD.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword, LogonType dwLogonType, LogonProvider dwLogonProvider, out IntPtr phToken);

        /// <summary>
        /// Closes a handle.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        internal static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// The numbers mirror the Win32 constants and are passed through unchanged, so they must
        /// not be renumbered.
        /// </summary>
        public enum LogonType
        {
            LOGON32_LOGON_INTERACTIVE = 2,
            LOGON32_LOGON_NETWORK = 3,
            LOGON32_LOGON_BATCH = 4,
            LOGON32_LOGON_SERVICE = 5,
            LOGON32_LOGON_UNLOCK = 7,
            LOGON32_LOGON_NETWORK_CLEARTEXT = 8,
            LOGON32_LOGON_NEW_CREDENTIALS = 9
        }

        public enum LogonProvider
        {
            LOGON32_PROVIDER_DEFAULT = 0,
            LOGON32_PROVIDER_WINNT35 = 1,
            LOGON32_PROVIDER_WINNT40 = 2,
            LOGON32_PROVIDER_WINNT50 = 3
        }
    }
}
