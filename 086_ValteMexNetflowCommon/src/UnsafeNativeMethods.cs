/*
 * P/Invoke declarations for the Win32 LogonUser and CloseHandle functions, with enums that hold
 * LogonUser's logon-type and provider constants. On success, LogonUser returns a token handle
 * through phToken, and the caller owns it and releases it with CloseHandle. SetLastError = true
 * lets callers read the Win32 error code with Marshal.GetLastWin32Error after a false return. The
 * enum members carry the numeric values that the Win32 function expects, so they must keep those
 * numbers.
 */
using System;
using System.Runtime.InteropServices;

namespace ValteMex.Netflow.Common
{
    public static class UnsafeNativeMethods
    {
        public enum LogonProvider
        {
            LOGON32_PROVIDER_DEFAULT = 0,
            LOGON32_PROVIDER_WINNT35 = 1,
            LOGON32_PROVIDER_WINNT40 = 2,
            LOGON32_PROVIDER_WINNT50 = 3,
        }

        public enum LogonType
        {
            LOGON32_LOGON_INTERACTIVE = 2,
            LOGON32_LOGON_NETWORK = 3,
            LOGON32_LOGON_BATCH = 4,
            LOGON32_LOGON_SERVICE = 5,
            LOGON32_LOGON_UNLOCK = 7,
            LOGON32_LOGON_NETWORK_CLEARTEXT = 8,
            LOGON32_LOGON_NEW_CREDENTIALS = 9,
        }

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool LogonUser(
            string lpszUsername,
            string lpszDomain,
            string lpszPassword,
            LogonType dwLogonType, //Type of logon
            LogonProvider dwLogonProvider,
            out IntPtr phToken   //Handle to token created
        );

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool CloseHandle(IntPtr handle);
    }
}
