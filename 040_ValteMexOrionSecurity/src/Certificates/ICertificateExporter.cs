/*
 * Defines saving a certificate to a file path as PEM with or without its private key, as PFX, or
 * as CER.
 */
using System.Security.Cryptography.X509Certificates;

namespace ValteMex.Orion.Security.Certificates
{
    public interface ICertificateExporter
    {
        void SavePem(X509Certificate2 cert, string path);

        void SavePemWithoutKey(X509Certificate2 cert, string path);

        void SavePfx(X509Certificate2 cert, string path, string password = null);

        void SaveCer(X509Certificate2 cert, string path, string password = null);
    }
}
