/*
 * Decides whether a session server has passed its keep-alive timeout.
 */
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.AdminService
{
    public interface IKeepAliveTimeoutHandler
    {
        bool CheckForTimeout(InstallationSessionOrionServer orionServer);
    }
}
