/*
 * Returns a session server's connection error details as a string.
 */
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.CentralizedUpgrade
{
    public interface IConnectionErrorDetailsProvider
    {
        string GetConnectionErrorDetails(InstallationSessionOrionServer server);
    }
}
