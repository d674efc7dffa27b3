/*
 * Cancels a session server's download for a given session id.
 */
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.CentralizedUpgrade
{
    public interface IDownloadTerminator
    {
        void CancelDownload(InstallationSessionOrionServer server, int sessionId);
    }
}
