/*
 * Hands out certificate creators and exporters, building a new instance on every call with no
 * shared state.
 */
namespace ValteMex.Orion.Security.Certificates
{
    public class CertificatesFactory : ICertificatesFactory
    {
        public ICertificateCreator GetCreator()
        {
            return new CertificateCreator();
        }

        public ICertificateExporter GetExporter()
        {
            return new CertificateExporter();
        }
    }
}
