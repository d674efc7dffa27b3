/*
 * Contract that returns certificate bytes for a server, given a user name and password.
 */
namespace ValteMex.Administration.Installer
{
    public interface ISwisCertificateProvider
    {
        byte[] GetCertificate(string serverName, string userName, string password);
    }
}
