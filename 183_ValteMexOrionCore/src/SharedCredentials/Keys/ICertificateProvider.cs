/*
 * Finds X.509 certificates, either a preferred one or one by thumbprint.
 */
using System.Security.Cryptography.X509Certificates;

namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    internal interface ICertificateProvider
    {
        X509Certificate2 GetPreferredCertificate();
        X509Certificate2 GetCertificate(string thumbprint);
    }
}
