// The topology mapper's security library (ValteMex.NTM.Security) is not in the tree; this holds the
// generic credential that the map export keys (173 EncryptionHelper) are read from: an entry of the
// Windows Credential Manager, reached through Advapi32 the way 041/183 reach it.
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ValteMex.NTM.Security.Credentials
{
    /// <summary>
    /// A generic credential of the current user's Windows credential store, named by its target.
    /// </summary>
    public class ManagedCredential
    {
        private const uint CRED_TYPE_GENERIC = 1;

        public ManagedCredential(string target)
        {
            if (string.IsNullOrEmpty(target)) throw new ArgumentNullException(nameof(target));
            Target = target;
        }

        public string Target { get; private set; }

        public string UserName { get; private set; }

        public string Password { get; private set; }

        /// <summary>
        /// Loads user name and password of the stored entry; throws Win32Exception when there is none.
        /// </summary>
        public void Read()
        {
            IntPtr credentialPtr;
            if (!CredRead(Target, CRED_TYPE_GENERIC, 0, out credentialPtr))
                throw new Win32Exception(Marshal.GetLastWin32Error());
            try
            {
                var credential = (NativeCredential)Marshal.PtrToStructure(credentialPtr, typeof(NativeCredential));
                UserName = credential.UserName;
                // The password blob is UTF-16 without a terminator.
                Password = credential.CredentialBlobSize == 0
                    ? string.Empty
                    : Marshal.PtrToStringUni(credential.CredentialBlob, (int)credential.CredentialBlobSize / 2);
            }
            finally
            {
                CredFree(credentialPtr);
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct NativeCredential
        {
            public uint Flags;
            public uint Type;
            public string TargetName;
            public string Comment;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
            public uint CredentialBlobSize;
            public IntPtr CredentialBlob;
            public uint Persist;
            public uint AttributeCount;
            public IntPtr Attributes;
            public string TargetAlias;
            public string UserName;
        }

        [DllImport("Advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "CredReadW")]
        private static extern bool CredRead(string target, uint type, int reservedFlag, out IntPtr credentialPtr);

        [DllImport("Advapi32.dll", SetLastError = true, EntryPoint = "CredFree")]
        private static extern bool CredFree(IntPtr credential);
    }
}
