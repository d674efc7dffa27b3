using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.CentralizedUpgrade
{
    /// <summary>
    /// Remote start and cancel both update the given repository.
    /// </summary>
    public interface IPreflightCheckStarter
    {
        /// <summary>
        /// Starts preflight checks or schedule task execution on a remote server with an agent
        /// </summary>
        /// <param name="repository">session repository.</param>
        /// <param name="session">Session to be used.</param>
        /// <param name="server">Server info object</param>
        void StartOrionServerPreflightCheck(IInstallationSessionRepository repository, InstallationSession session, InstallationSessionOrionServer server);

        /// <summary>
        /// Cancel Preflight checks start procedure using remote port.
        /// </summary>
        /// <param name="repository">session repository.</param>
        /// <param name="session">Session to be used.</param>
        /// <param name="server">Server info object</param>
        void CancelOrionServerPreflightCheck(IInstallationSessionRepository repository, InstallationSession session, InstallationSessionOrionServer server);
    }
}
