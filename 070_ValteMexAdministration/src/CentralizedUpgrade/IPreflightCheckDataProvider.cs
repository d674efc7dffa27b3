using System.Collections.Generic;
using ValteMex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.CentralizedUpgrade
{
    /// <summary>
    /// Progress is a percentage from 0 to 100.
    /// </summary>
    public interface IPreflightCheckDataProvider
    {
        /// <summary>
        /// Provide general preflight check progress
        /// </summary>
        /// <param name="servers">Servers to provide progress for</param>
        /// <returns>Progress percent 0..100</returns>
        int GetProgress(ICollection<InstallationSessionOrionServer> servers);

        /// <summary>
        /// Check if server preflight checks failed and blocks the upgrade.
        /// </summary>
        /// <param name="server">Server to check for.</param>
        /// <returns>true if server failed preflight checks, otherwise false</returns>
        bool IsBlockedByPreflightCheck(InstallationSessionOrionServer server);

        /// <summary>
        /// Keys are server names mapped to their diagnostics progress.
        /// </summary>
        Dictionary<string, DiagnosticsProgress> GetPreflightCheckResults();
    }
}
