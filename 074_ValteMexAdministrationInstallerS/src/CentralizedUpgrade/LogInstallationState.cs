/*
 * Writes a plain-text summary of the current centralized upgrade session to a file in the
 * administration client's rolling log folder. Run fetches the session state through the base
 * class, renders banner lines, session details and two server groups, then writes the text to the
 * summary file. Servers are split into not-upgraded and upgraded groups by two predicates, and
 * additional website servers that are not high availability fall into neither group, so they are
 * left out of the summary.
 */
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.WCF;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.System;
using System;
using System.Linq;
using System.Text;
using ValteMex.Administration.Common.WCF;
using SystemInterface;
using SystemInterface.IO;
using Constants = ValteMex.Administration.Utils.Constants;

namespace ValteMex.Administration.Installer.Silent.CentralizedUpgrade
{
    // The session type of the admin service contract, not the installer's own InstallationSession.
    using InstallationSession = ValteMex.Administration.Contract.AdminService.Session.InstallationSession;

    public class LogInstallationState : CentralizedUpgradeOperation
    {
        #region ReadOnly Fields
        private readonly IFile file;
        private readonly IPath path;
        private readonly ILogger logger;
        #endregion

        #region Constant Fields
        /// <summary>
        /// Fixed name, so each run overwrites the previous summary, because WriteAllText replaces
        /// an existing file.
        /// </summary>
        private const string FileName = "Silent_CentralizedUpgrade_Summary.txt";
        #endregion

        /// <summary>
        /// Only the file and path wrappers are checked here; the logger created for this type
        /// serves only to locate the log folder.
        /// </summary>
        public LogInstallationState(ISwAdminProxyFactoryWrapper swAdminProxyFactoryWrapper, ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactoryWrapper, IAwaiter awaiter, IConsole console, IFile file, IPath path, Func<Type, ILogger> loggerFactory) : base(swAdminProxyFactoryWrapper, swAdminInternalProxyFactoryWrapper, awaiter, console)
        {
            Require.NotNull(file, nameof(file));
            Require.NotNull(path, nameof(path));

            this.file = file;
            this.path = path;
            logger = loggerFactory(GetType());
        }

        public override void Run()
        {
            // A null session still produces a file, holding the 'Unable to get session details'
            // line, rather than throwing.
            var text = GetSessionAsText(GetCurrentSessionState());
            file.WriteAllText(GetFullPath(), text);
        }

        private string GetSessionAsText(InstallationSession session)
        {
            var strBld = new StringBuilder();
            strBld.AppendLine("$ ********** Centralized Upgrade ********** $");

            if (session == null)
            {
                strBld.AppendLine("Unable to get session details.");
            }
            else
            {
                strBld.AppendLine($"Session id: {session.SessionId}");
                // CreatedOn is nullable, so a missing value prints 'unknown'; DateTime.ToString
                // uses the current culture's format.
                var dateTime = session.CreatedOn.HasValue ? session.CreatedOn.Value.ToString() : "unknown";
                strBld.AppendLine($"Session started on: {dateTime}");
                strBld.AppendLine($"Product catalog version: {session.ProductCatalogVersion}");

                strBld.AppendLine("$ ************* Servers state ************* $");
                // Not-upgraded servers are written first, and a group whose filter matches no
                // server is omitted, header included.
                LogServers(session, strBld, "+++ Servers NOT upgraded in this session +++", IsNotUpgraded);
                LogServers(session, strBld, "+++ Servers upgraded in this session +++", IsUpgraded);
            }

            strBld.AppendLine("$ ****************** End ****************** $");
            return strBld.ToString();
        }

        private void LogServers(InstallationSession session, StringBuilder strBld, string header, Func<InstallationSessionOrionServer, bool> serverFilter)
        {
            // ToArray runs the filter once, so Any and the loop do not evaluate the predicate over
            // OrionServers again.
            var anyMatchingServers = session.OrionServers.Where(serverFilter).ToArray();
            if (anyMatchingServers.Any())
            {
                strBld.AppendLine(header);
                foreach (var server in anyMatchingServers)
                {
                    LogServer(server, strBld);
                }
            }
        }

        private void LogServer(InstallationSessionOrionServer server, StringBuilder log)
        {
            log.AppendLine("Server: " + server.Name);
            log.AppendLine($"|-- Stage: {server.Stage}");
            log.AppendLine($"|-- Progress: {server.StageProgress}");
            log.AppendLine("|-- Message: " + server.Message);
            log.AppendLine($"|-- Pre-install state: {server.PreInstallState}");
        }

        /// <summary>
        /// Upgraded means the Configuration stage reports Finished, and additional website servers
        /// count only if high availability. Example: a finished additional website with
        /// IsHighAvailability false is neither upgraded nor not-upgraded.
        /// </summary>
        private bool IsUpgraded(InstallationSessionOrionServer server) => 
            server.Stage == OrionServerStage.Configuration && server.StageProgress == OrionServerStageProgress.Finished
                                                       && (server.Type != ValteMex.Administration.Contract.ObjectModel.OrionServerType.AdditionalWebsite || server.IsHighAvailability);

        /// <summary>
        /// Covers the remaining servers of the same eligible types, so the two groups never overlap
        /// and together hold every eligible server.
        /// </summary>
        private bool IsNotUpgraded(InstallationSessionOrionServer server) => 
            !IsUpgraded(server) && (server.Type != ValteMex.Administration.Contract.ObjectModel.OrionServerType.AdditionalWebsite || server.IsHighAvailability);

        /// <summary>
        /// The summary sits in the directory reported for the rolling file appender, joined with
        /// the fixed file name.
        /// </summary>
        private string GetFullPath() => path.Combine(logger.GetLogFileLocation(Constants.AdministrationClient_RollingLogFileAppender), FileName);
    }
}
