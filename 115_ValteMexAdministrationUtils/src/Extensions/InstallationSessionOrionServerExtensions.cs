/*
 * Classifies an installation server as the main poller or a scalability engine, and decides
 * whether it counts as updated for a given session type.
 */
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.Utils.Extensions
{
    public static class InstallationSessionOrionServerExtensions
    {
        /// <summary>
        /// This is the exact complement of IsMainPoller: any high-availability server, or any
        /// server whose type is not MainPoller, counts as a scalability engine.
        /// </summary>
        public static bool IsScalabilityEngine(this InstallationSessionOrionServer server)
            => server.IsHighAvailability || server.Type != OrionServerType.MainPoller;

        public static bool IsMainPoller(this InstallationSessionOrionServer server)
            => server.Type == OrionServerType.MainPoller &&
               server.IsHighAvailability == false;

        /// <summary>
        /// Returns true when the server was already up to date, or has finished its configuration
        /// stage, or was updatable and finished installation during an upgrade session only.
        /// </summary>
        public static bool IsServerUpdated(this InstallationSessionOrionServer server,
            InstallationSessionType sessionType)
            => server.PreInstallState == OrionServerPreInstallState.UpToDate ||
               (server.Stage == OrionServerStage.Configuration &&
                server.StageProgress == OrionServerStageProgress.Finished) ||
               (server.PreInstallState == OrionServerPreInstallState.Updatable &&
                sessionType == InstallationSessionType.Upgrade &&
                server.Stage == OrionServerStage.Installation &&
                server.StageProgress == OrionServerStageProgress.Finished);
    }
}
