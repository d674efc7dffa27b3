/*
 * Credential that keeps a certificate as Base64 PFX text together with its password, both marked
 * for encryption, and rebuilds the certificate object whenever it is read.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;

namespace ValteMex.Orion.Core.SharedCredentials.Provider.Credentials
{
    [Serializable]
    [DataContract(Name = "CertificateCredential", Namespace = "http://schemas.vendor.example/2008/Orion")]
    public class CertificateCredential : Credential
    {
        [CredentialProperty(Encrypted = true)]
        [DataMember]
        public string CertificatePfx { get; set; }

        [CredentialProperty(Encrypted = true)]
        [DataMember]
        public string CertificatePassword { get; set; }

        /// <summary>
        /// Each read decodes CertificatePfx and builds a new X509Certificate2; a null or non-Base64
        /// CertificatePfx makes Convert.FromBase64String throw.
        /// </summary>
        public X509Certificate2 Certificate
        {
            get { return new X509Certificate2(Convert.FromBase64String(CertificatePfx), CertificatePassword); }
        }

        public CertificateCredential()
        {
        }

        /// <summary>
        /// Exports the certificate to PFX protected by the given password, Base64-encodes the
        /// result, and stores the same password so the getter can open it again.
        /// </summary>
        public CertificateCredential(X509Certificate2 certificate, string password = null)
        {
            CertificatePfx = Convert.ToBase64String(certificate.Export(X509ContentType.Pfx, password));
            CertificatePassword = password;
        }
    }
}
