/*
 * Declares P/Invoke bindings to the Windows Credential Manager functions in Advapi32. Each returns
 * false on failure, and because SetLastError is set, the error code can then be read with
 * Marshal.GetLastWin32Error. Buffers handed back by CredRead and CredEnumerate are allocated by
 * Windows and must be released with CredFree.
 */
using System.Runtime.InteropServices;

namespace ValteMex.Orion.Core.SharedCredentials.ManagedCredential
{
    internal static class InteropCredentialMethods
    {
        [DllImport("Advapi32.dll", EntryPoint = "CredWriteW", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CredWrite([In] ref Credential userCredential, [In] uint flags);

        [DllImport("Advapi32.dll", EntryPoint = "CredReadW", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CredRead(string target, CRED_TYPE type, int reservedFlag, out System.IntPtr credentialPtr);
        
        /// <summary>
        /// No EntryPoint is given because CredFree is exported under a single name, with no ANSI or
        /// wide variant.
        /// </summary>
        [DllImport("Advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CredFree([In] System.IntPtr cred);

        [DllImport("Advapi32.dll", EntryPoint = "CredDeleteW", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CredDelete(string target, CRED_TYPE type, int flags);

        [DllImport("advapi32", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CredEnumerate(string filter, int flag, out int count, out System.IntPtr pCredentials);
    }
}
