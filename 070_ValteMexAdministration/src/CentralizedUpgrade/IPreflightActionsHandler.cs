using System.Collections.Generic;
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.CentralizedUpgrade
{
    /// <summary>
    /// Resets earlier results and starts preflight and download for the session.
    /// </summary>
    public interface IPreflightActionsHandler
    {
        /// <summary>
        /// Clears previous preflight results
        /// publishes SWA status as running
        /// sets all work logs to work in progress
        /// starts preflight actions
        /// </summary>
        void ExecutePreflightDownloadActions(InstallationSession session);

        void ClearServersPreflightChecksResults(IEnumerable<InstallationSessionOrionServer> servers);
    }
}
