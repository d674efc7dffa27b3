/*
 * Declares P/Invoke bindings to the Windows Credential Manager functions in Advapi32 for writing,
 * reading, freeing, deleting and enumerating stored credentials. Strings marshal as UTF-16, and
 * SetLastError lets callers read the native error code through Marshal.GetLastWin32Error when a
 * call returns false.
 */
using System;
using System.Runtime.InteropServices;

namespace ValteMex.Orion.Core.SharedCredentials.ManagedCredential
{
    /// <summary>
    /// Class that contains DllImport methods that interop will use.
    /// </summary>
    internal static class InteropCredentialMethods
    {
        [DllImport("Advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "CredWriteW")]
        public static extern bool CredWrite(ref Credential userCredential, uint flags);

        /// <summary>
        /// On success the out pointer refers to system-allocated memory that the caller must
        /// release with CredFree.
        /// </summary>
        [DllImport("Advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "CredReadW")]
        public static extern bool CredRead(string target, CRED_TYPE type, int reservedFlag, out IntPtr credentialPtr);

        [DllImport("Advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "CredFree")]
        public static extern bool CredFree(IntPtr cred);

        [DllImport("Advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "CredDeleteW")]
        public static extern bool CredDelete(string target, CRED_TYPE type, int flags);

        /// <summary>
        /// The returned pointer addresses an array of count credential pointers, which is also
        /// freed through CredFree.
        /// </summary>
        [DllImport("advapi32", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "CredEnumerate")]
        public static extern bool CredEnumerate(string filter, int flag, out int count, out IntPtr pCredentials);
    }
}
