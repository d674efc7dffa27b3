namespace ValteMex.Orion.Core.SharedCredentials.ManagedCredential
{
    internal enum CRED_TYPE : uint
    {
        /// <summary>
        /// Values follow the platform credential API constants and must not change.
        /// </summary>
        CRED_TYPE_GENERIC = 0x1,
        CRED_TYPE_DOMAIN_PASSWORD = 0x2,
        //Requires a CERT_CREDENTIAL_INFO structure in CREDENTIAL.CredentialBlob; commonly used for smartcard logon
        CRED_TYPE_DOMAIN_CERTIFICATE = 0x3,
        CRED_TYPE_DOMAIN_VISIBLE_PASSWORD = 0x4,
    }

    internal enum CRED_PERSIST : uint  //CredPersist
    {
        /// <summary>
        /// Matches the platform persistence constants; the number is passed as-is.
        /// </summary>
        CRED_PERSIST_SESSION = 1,
        CRED_PERSIST_LOCAL_MACHINE = 2,
        CRED_PERSIST_ENTERPRISE = 3,
    }
}
