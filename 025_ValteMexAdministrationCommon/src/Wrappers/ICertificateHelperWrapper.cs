/*
 * Declares lookup of an X509 certificate by raw thumbprint bytes in a named store and location.
 */
using System.Security.Cryptography.X509Certificates;

namespace ValteMex.Administration.Common.Wrappers
{
    public interface ICertificateHelperWrapper
    {
        X509Certificate2 GetCertificate(byte[] thumbprint, string storeName, StoreLocation storeLocation);
    }
}
