/*
 * Passes a certificate lookup by thumbprint, store name and store location straight to the static
 * CertificateHelper. This lets callers obtain it through ICertificateHelperWrapper.
 */
namespace ValteMex.Administration.Installer.Utils
{
    using System.Security.Cryptography.X509Certificates;

    using ValteMex.Administration.Common.Wrappers;
    using ValteMex.Orion.ActiveDiagnostics.Common.WindowsSecurityInfrastructure;

    public class CertificateHelperWrapper : ICertificateHelperWrapper
    {
        public X509Certificate2 GetCertificate(byte[] thumbprint, string storeName, StoreLocation storeLocation)
        {
            return CertificateHelper.GetCertificate(thumbprint, storeName, storeLocation);
        }
    }
}
