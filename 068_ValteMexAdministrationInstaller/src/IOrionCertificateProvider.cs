/*
 * Contract with two calls: reinstall the certificate or uninstall it.
 */
namespace ValteMex.Administration.Installer
{
    public interface IOrionCertificateProvider
    {
        void ReinstallCertificate();
        void UninstallCertificate();
    }
}
