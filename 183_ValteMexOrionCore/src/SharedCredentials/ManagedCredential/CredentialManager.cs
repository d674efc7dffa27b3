using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ValteMex.Orion.Core.SharedCredentials.ManagedCredential
{
    internal interface ICredentialManager
    {
        IEnumerable<UserCredential> GetSavedUserCredentials(string serverName);
        void SaveUserCredential(UserCredential userCredential);
    }

    /// <summary>
    /// Sequential Unicode layout, so the fields line up with the native Windows credential
    /// structure when marshalled.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct Credential
    {
        public uint Flags;
        public uint Type;
        public string TargetName;
        public string Comment;
        public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
        /// <summary>
        /// Gives the number of bytes at CredentialBlob; the blob is reached through the pointer,
        /// not copied into the struct.
        /// </summary>
        public uint CredentialBlobSize;
        public IntPtr CredentialBlob;
        public uint Persist;
        public uint AttributeCount;
        public IntPtr CredAttribute;
        public string TargetAlias;
        public string UserName;
    }

    /// <remarks>
    /// <see href="https://docs.microsoft.com/en-us/windows/win32/api/wincred/ns-wincred-credentiala"/>
    /// <seealso href="https://docs.microsoft.com/en-us/windows/win32/api/wincred/nf-wincred-credwritea"/>
    /// </remarks>
    internal enum CRED_PERSIST : uint
    {
        /// <summary>
        /// The credential is persisted for all subsequent logon sessions on this same computer. It is visible to other logon sessions of this same user on this same computer and to logon sessions for this user on other computers.
        /// </summary>
        CRED_PERSIST_ENTERPRISE = 3,
        /// <summary>
        /// The credential persists for the life of the logon session. It will not be visible to other logon sessions of this same user. It will not exist after this user logs off and back on.
        /// </summary>
        CRED_PERSIST_SESSION = 1,
        /// <summary>
        /// The credential is persisted for all subsequent logon sessions on this same computer. It is visible to other logon sessions of this same user on this same computer and not visible to logon sessions for this user on other computers.
        /// </summary>
        CRED_PERSIST_LOCAL_MACHINE = 2
    }

    /// <remarks>
    /// <seealso href="https://docs.microsoft.com/en-us/windows/win32/api/wincred/ns-wincred-credentiala"/>
    /// </remarks>
    internal enum CRED_TYPE : uint
    {
        /// <summary>
        /// The credential is a generic credential. The credential will not be used by any particular authentication package. 
        /// The credential will be stored securely but has no other significance to the system.
        /// </summary>
        CRED_TYPE_GENERIC = 1,

        /// <summary>
        /// The credential is a password credential and is specific to Microsoft's authentication packages.
        /// The NTLM, Kerberos, and Negotiate authentication packages will automatically use this credential when connecting to the named target.
        /// </summary>
        CRED_TYPE_DOMAIN_PASSWORD = 2,

        /// <summary>
        /// The credential is a certificate credential and is specific to Microsoft's authentication packages. The Kerberos, Negotiate, and Schannel authentication packages automatically use this credential when connecting to the named target.
        /// </summary>
        CRED_TYPE_DOMAIN_CERTIFICATE = 3,

        /// <summary>
        /// The credential is a password credential and is specific to Microsoft's authentication packages. The NTLM, Kerberos, and Negotiate authentication packages will automatically use this credential when connecting to the named target.
        /// This credential type has one additional feature beyond CRED_TYPE_DOMAIN_PASSWORD: additional clients that know the account name can retrieve the password using the CredRead function. Although that retrieval operation is restricted and must be invoked by code running in the Local System security context, the target server does not need to be running in the Local System security context to attempt the retrieval.
        /// </summary>
        CRED_TYPE_DOMAIN_VISIBLE_PASSWORD = 4
    }
}
