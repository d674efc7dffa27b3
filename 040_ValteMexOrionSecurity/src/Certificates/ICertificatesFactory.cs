/*
 * Hands out certificate creator and exporter instances.
 */
namespace ValteMex.Orion.Security.Certificates
{
    public interface ICertificatesFactory
    {
        ICertificateCreator GetCreator();

        ICertificateExporter GetExporter();
    }
}
