/*
 * Declares two Win32 entry points for managed code: LogonUser fills a token handle through its ref
 * argument, and CloseHandle releases such a handle once the caller is done with it.
 */
namespace Microsoft.Web.Services3.Security
{
    using System.Security.Permissions;
    using System.Runtime.InteropServices;

    [SecurityPermission(SecurityAction.Demand, Flags=SecurityPermissionFlag.UnmanagedCode)]
    internal class NativeMethods
    {
        private NativeMethods() {
        }
        
        [
        DllImport("kernel32.dll", EntryPoint="CloseHandle", SetLastError=true, CharSet=CharSet.Unicode)]
        internal static extern bool CloseHandle(
            System.IntPtr hObject
            );

        /// <summary>
        /// SetLastError lets a caller read the Win32 error code through Marshal.GetLastWin32Error
        /// when the call returns false.
        /// </summary>
        [
        DllImport("advapi32.dll", SetLastError=true, CharSet=CharSet.Unicode)]
        internal static extern bool LogonUser (
                                           string lpszUsername, 
                                           string lpszDomain, 
                                           string lpszPassword, 
                                           LogonType dwLogonType, 
                                           LogonProvider dwLogonProvider, 
                                           ref System.IntPtr phToken
                                           );
    }
} 
