using System.Security.Cryptography.X509Certificates;

namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    /// <summary>
    /// provides for fetching certificates from local persistent storage
    /// </summary>
    internal interface ICertificateProvider
    {
        /// <summary>
        /// Used when creating a new master key; existing keys are found by thumbprint instead.
        /// </summary>
        X509Certificate2 GetPreferredCertificate();
        /// <summary>
        /// May return null when the thumbprint is not present on this machine.
        /// </summary>
        System.Security.Cryptography.X509Certificates.X509Certificate2 GetCertificate(string thumbprint);
    }
}
