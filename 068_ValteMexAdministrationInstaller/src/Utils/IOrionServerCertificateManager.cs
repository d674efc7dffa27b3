/*
 * Declares installing a certificate from raw bytes, which returns an X509Certificate2, and a
 * parameterless removal of the certificate.
 */
using System.Security.Cryptography.X509Certificates;

namespace ValteMex.Administration.Installer.Utils
{
    public interface IOrionServerCertificateManager
    {
        X509Certificate2 InstallCertificate(byte[] certificateBytes);

        void RemoveCertificate();
    }
}
