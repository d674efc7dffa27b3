/*
 * Defines supplying an X509Certificate2 through a parameterless getter.
 */
using System.Security.Cryptography.X509Certificates;
using ValteMex.Orion.Security.Certificates;

namespace ValteMex.Orion.Security
{
    public interface ICertificateProvider
    {
        X509Certificate2 GetCertificate();
    }
}
