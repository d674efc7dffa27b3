// The topology mapper's security library (ValteMex.NTM.Security) is not in the tree; this holds the
// generic credential that the map export keys (173 EncryptionHelper) are read from: an entry of the
// Windows Credential Manager, reached through Advapi32 the way 041/183 reach it.
using System;
using System.Collections.Generic;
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
        private const uint CRED_PERSIST_LOCAL_MACHINE = 2;
        private const int ERROR_NOT_FOUND = 1168;

        public ManagedCredential(string target)
        {
            if (string.IsNullOrEmpty(target)) throw new ArgumentNullException(nameof(target));
            Target = target;
        }

        public ManagedCredential(string target, string userName, string password)
            : this(target, userName, password, null)
        {
        }

        public ManagedCredential(string target, string userName, string password, string description)
            : this(target)
        {
            UserName = userName;
            Password = password;
            Description = description;
        }

        public string Target { get; private set; }

        public string UserName { get; private set; }

        public string Password { get; private set; }

        public string Description { get; private set; }

        /// <summary>
        /// The stored generic entries whose targets match the filter (a trailing * matches any ending), by target.
        /// </summary>
        public static IDictionary<string, ManagedCredential> EnlistWithFilter(string filter)
        {
            var result = new Dictionary<string, ManagedCredential>();
            int count;
            IntPtr credentialsPtr;
            if (!CredEnumerate(filter, 0, out count, out credentialsPtr))
            {
                var error = Marshal.GetLastWin32Error();
                if (error == ERROR_NOT_FOUND)
                    return result;
                throw new CredentialsAPIException(error);
            }
            try
            {
                for (var i = 0; i < count; i++)
                {
                    var credential = (NativeCredential)Marshal.PtrToStructure(Marshal.ReadIntPtr(credentialsPtr, i * IntPtr.Size), typeof(NativeCredential));
                    if (credential.Type != CRED_TYPE_GENERIC)
                        continue;
                    result[credential.TargetName] = new ManagedCredential(credential.TargetName, credential.UserName, ReadBlob(credential), credential.Comment);
                }
            }
            finally
            {
                CredFree(credentialsPtr);
            }
            return result;
        }

        /// <summary>
        /// Writes the entry to the store, replacing one with the same target.
        /// </summary>
        public void Save()
        {
            var password = Password ?? string.Empty;
            var blob = Marshal.StringToCoTaskMemUni(password);
            try
            {
                var credential = new NativeCredential
                {
                    Type = CRED_TYPE_GENERIC,
                    TargetName = Target,
                    Comment = Description,
                    CredentialBlobSize = (uint)password.Length * 2,
                    CredentialBlob = blob,
                    Persist = CRED_PERSIST_LOCAL_MACHINE,
                    UserName = UserName
                };
                if (!CredWrite(ref credential, 0))
                    throw new CredentialsAPIException(Marshal.GetLastWin32Error());
            }
            finally
            {
                Marshal.ZeroFreeCoTaskMemUnicode(blob);
            }
        }

        /// <summary>
        /// Removes the entry from the store.
        /// </summary>
        public void Delete()
        {
            if (!CredDelete(Target, CRED_TYPE_GENERIC, 0))
                throw new CredentialsAPIException(Marshal.GetLastWin32Error());
        }

        /// <summary>
        /// Whether the store holds an entry for the target.
        /// </summary>
        public bool Exists()
        {
            IntPtr credentialPtr;
            if (!CredRead(Target, CRED_TYPE_GENERIC, 0, out credentialPtr))
            {
                var error = Marshal.GetLastWin32Error();
                if (error == ERROR_NOT_FOUND)
                    return false;
                throw new CredentialsAPIException(error);
            }
            CredFree(credentialPtr);
            return true;
        }

        /// <summary>
        /// Loads user name and password of the stored entry; throws CredentialsAPIException when there is none.
        /// </summary>
        public void Read()
        {
            IntPtr credentialPtr;
            if (!CredRead(Target, CRED_TYPE_GENERIC, 0, out credentialPtr))
                throw new CredentialsAPIException(Marshal.GetLastWin32Error());
            try
            {
                var credential = (NativeCredential)Marshal.PtrToStructure(credentialPtr, typeof(NativeCredential));
                UserName = credential.UserName;
                Password = ReadBlob(credential);
                Description = credential.Comment;
            }
            finally
            {
                CredFree(credentialPtr);
            }
        }

        private static string ReadBlob(NativeCredential credential)
        {
            // The password blob is UTF-16 without a terminator.
            return credential.CredentialBlobSize == 0
                ? string.Empty
                : Marshal.PtrToStringUni(credential.CredentialBlob, (int)credential.CredentialBlobSize / 2);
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

        [DllImport("Advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "CredWriteW")]
        private static extern bool CredWrite(ref NativeCredential credential, uint flags);

        [DllImport("Advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "CredDeleteW")]
        private static extern bool CredDelete(string target, uint type, int flags);

        [DllImport("Advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "CredEnumerateW")]
        private static extern bool CredEnumerate(string filter, int flags, out int count, out IntPtr credentialsPtr);

        [DllImport("Advapi32.dll", SetLastError = true, EntryPoint = "CredFree")]
        private static extern bool CredFree(IntPtr credential);
    }
}
