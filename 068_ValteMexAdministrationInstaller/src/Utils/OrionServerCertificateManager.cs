/*
 * Installs or removes the server certificate under one fixed name through the base class's
 * ReplaceCertificate.
 */
namespace ValteMex.Administration.Installer.Utils
{
    using System.Security.Cryptography.X509Certificates;

    using ValteMex.Administration.Contract.Utils;
    using ValteMex.Orion.Common.CertificateManager;

    public class OrionServerCertificateManager : CertificateManagerBase, IOrionServerCertificateManager
    {
        public X509Certificate2 InstallCertificate(byte[] certificateBytes)
        {
            Require.NotNull(certificateBytes, nameof(certificateBytes));
            var certificate = CreateCertificateFromBytes(certificateBytes);
            // RemoveCertificate passes the same name with null, so both methods act on the same
            // certificate entry.
            this.ReplaceCertificate(certificate, "ValteMex-Orion");
            return certificate;
        }

        public void RemoveCertificate()
        {
            this.ReplaceCertificate(null, "ValteMex-Orion");
        }
    }
}
