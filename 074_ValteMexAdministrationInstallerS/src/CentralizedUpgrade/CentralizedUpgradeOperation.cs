/*
 * Shared base for centralized upgrade steps: it drives a remote installation session through admin
 * service proxies and decides when a stage is over. A subclass implements Run, makes its service
 * calls through the ExecuteServiceCall overloads, then polls with AwaitState, as CheckForUpgrades
 * does with StageFinished as the predicate. StageFinished waits until every server in a stage has
 * stopped. It then hands the session to CheckServersFailedInStage, which logs the servers dropped
 * from the upgrade and throws NothingToUpgradeException when none are left. All progress text goes
 * to the injected console.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Newtonsoft.Json;
using ValteMex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Contract.Exceptions;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Contract.WCF;
using ValteMex.Administration.Installer.Silent.CentralizedUpgrade.Exceptions;
using ValteMex.Administration.Utils.System;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using SystemInterface;

namespace ValteMex.Administration.Installer.Silent.CentralizedUpgrade
{
    // The session type of the admin service contract, not the installer's own InstallationSession.
    using InstallationSession = ValteMex.Administration.Contract.AdminService.Session.InstallationSession;

    public abstract class CentralizedUpgradeOperation : IOperation
    {
        private readonly ISwAdminProxyFactoryWrapper swAdminProxyFactoryWrapper;
        private readonly ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactoryWrapper;
        private readonly IConsole console;
        protected readonly IAwaiter awaiter;

        /// <summary>
        /// Poll period for AwaitState; each check of the session costs one GetCurrent call on a new
        /// proxy.
        /// </summary>
        private const int sessionCheckInvervalInSeconds = 15;

        protected CentralizedUpgradeOperation(
            ISwAdminProxyFactoryWrapper swAdminProxyFactoryWrapper, 
            ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactoryWrapper, 
            IAwaiter awaiter,
            IConsole console)
        {
            Require.NotNull(swAdminProxyFactoryWrapper, nameof(swAdminProxyFactoryWrapper));
            Require.NotNull(swAdminInternalProxyFactoryWrapper, nameof(swAdminInternalProxyFactoryWrapper));
            Require.NotNull(awaiter, nameof(awaiter));
            Require.NotNull(console, nameof(console));
            
            this.swAdminProxyFactoryWrapper = swAdminProxyFactoryWrapper;
            this.swAdminInternalProxyFactoryWrapper = swAdminInternalProxyFactoryWrapper;
            this.awaiter = awaiter;
            this.console = console;
        }

        /// <summary>
        /// Each overload opens a fresh proxy for a single call and disposes it when the delegate
        /// returns or throws, so no connection is held between polls; this one passes back the
        /// delegate's result for GetCurrentSessionState.
        /// </summary>
        protected T ExecuteServiceCall<T>(Func<IInstallationSessionService, T> method)
        {
            using (var serviceProxy = this.swAdminProxyFactoryWrapper.CreateInstalationSessionServiceProxy())
            {
                return method(serviceProxy);
            }
        }

        protected void ExecuteServiceCall(Action<IInstallationSessionService> method)
        {
            using (var serviceProxy = this.swAdminProxyFactoryWrapper.CreateInstalationSessionServiceProxy())
            {
                method(serviceProxy);
            }
        }

        protected void ExecuteServiceCall(Action<IDownloadControlService> method)
        {
            using (var serviceProxy = this.swAdminInternalProxyFactoryWrapper.CreateDownloadControlServiceProxy())
            {
                method(serviceProxy);
            }
        }

        /// <summary>
        /// This proxy is created for the local machine's name.
        /// </summary>
        protected void ExecuteServiceCall(Action<IUpdateStateService> method)
        {
            using (var serviceProxy =
                this.swAdminInternalProxyFactoryWrapper.CreateUpdateStateServiceProxy(Environment.MachineName))
            {
                method(serviceProxy);
            }
        }

        protected InstallationSession GetCurrentSessionState()
        {
            return ExecuteServiceCall(service => service.GetCurrent());
        }

        /// <summary>
        /// Waits before the first check, so even a state already reached costs one 15-second pause;
        /// afterwards it re-reads the session every 15 seconds and returns only once the predicate
        /// holds for a fresh snapshot.
        /// </summary>
        protected void AwaitState(Func<InstallationSession, bool> stateReachedFunc)
        {
            do
            {
                this.awaiter.Await(TimeSpan.FromSeconds(sessionCheckInvervalInSeconds));
            } while (!stateReachedFunc(GetCurrentSessionState()));
        }

        /// <summary>
        /// Finished, Canceled and Failed all count as stopped; any other progress value means the
        /// server is still busy in its stage.
        /// </summary>
        protected bool ServerStopped(InstallationSessionOrionServer server)
        {
            return server.StageProgress == OrionServerStageProgress.Finished ||
                   server.StageProgress == OrionServerStageProgress.Canceled ||
                   server.StageProgress == OrionServerStageProgress.Failed;
        }

        protected IEnumerable<InstallationSessionOrionServer> GetServersInStage(InstallationSession session, OrionServerStage stage)
        {
            return session.OrionServers.Where(server => server.Stage == stage);
        }

        protected bool StageFinished(InstallationSession session, OrionServerStage stage)
        {
            var stageServers = GetServersInStage(session, stage);

            // All is true on an empty sequence, so a stage with no servers counts as finished at
            // once and still runs the failure checks.
            bool finished = stageServers.All(ServerStopped);

            if (!finished)
            {
                return false;
            }

            // The checks run only when the stage is complete, so an exception from them surfaces
            // through AwaitState's predicate and ends the wait.
            CheckServersFailedInStage(session, stage);

            return true;
        }

        protected void CheckServersFailedInStage(InstallationSession session, OrionServerStage stage)
        {
            switch (stage)
            {
                case OrionServerStage.UpdatesCheck:
                    // Throwing before logging means nothing per server is printed when everything
                    // is already up to date.
                    ThrowIfAllUpToDate(session);
                    LogFailedServers(OrionServerStage.UpdatesCheck, GetFailedForUpdatesCheck(session));
                    break;
                case OrionServerStage.PreflightCheck:
                    LogFailedServers(OrionServerStage.PreflightCheck, GetFailedForPreflightChecks(session));
                    // Failed servers are logged before a possible NothingToUpgradeException, so
                    // they are visible either way.
                    ThrowIfNothingToUpgrade(session);
                    break;
                default:
                    // Other stages never throw; only servers marked Failed in that stage are
                    // logged.
                    var failedServers = session.OrionServers.Where(server => server.Stage == stage &&
                                                                             server.StageProgress == OrionServerStageProgress.Failed);
                    LogFailedServers(stage, failedServers);
                    break;
            }
        }

        private void LogFailedServers(OrionServerStage stage, IEnumerable<InstallationSessionOrionServer> failedServers)
        {
            failedServers.ForEach(x => LogMessage($"Server: {x.Name} after {stage} will not be upgraded in that session"));
        }

        private static IEnumerable<InstallationSessionOrionServer> GetFailedForUpdatesCheck(InstallationSession session)
        {
            // A server fails the updates check when it is in that stage, counts toward upgrades
            // (not an additional website, or one with high availability) and is not Updatable, for
            // example UpToDate.
            return session.OrionServers
                .Where(server => server.Stage == OrionServerStage.UpdatesCheck &&
                                   (server.Type != OrionServerType.AdditionalWebsite || server.IsHighAvailability) &&
                                   server.PreInstallState != OrionServerPreInstallState.Updatable)
                .ToArray();
        }

        private static void ThrowIfAllUpToDate(InstallationSession session)
        {
            // Compares up-to-date servers in UpdatesCheck with all servers in the session.
            // Example: 4 servers, all in UpdatesCheck and UpToDate, gives 4 == 4 and throws; an
            // empty server list gives 0 == 0 and throws too.
            if (session.OrionServers
                    .Where(server => server.Stage == OrionServerStage.UpdatesCheck &&
                                     server.PreInstallState == OrionServerPreInstallState.UpToDate)
                    .ToArray().Length == session.OrionServers.Count)
            {
                throw new NothingToUpgradeException();
            }
        }

        private static void ThrowIfNothingToUpgrade(InstallationSession session)
        {
            // Adds updates-check failures to preflight failures and compares the sum with the
            // servers that count toward upgrades. Example: 3 counted servers, 1 failed at updates
            // check and 2 at preflight gives 3 == 3, so it throws.
            int totalCount = GetFailedForUpdatesCheck(session).Concat(GetFailedForPreflightChecks(session)).Count();
            int pollerCount = session.OrionServers.Count(x => x.Type != OrionServerType.AdditionalWebsite || x.IsHighAvailability);

            if (totalCount == pollerCount)
            {
                throw new NothingToUpgradeException();
            }
        }

        private static IEnumerable<InstallationSessionOrionServer> GetFailedForPreflightChecks(InstallationSession session)
        {
            return session.OrionServers
                .Where(server => server.Stage == OrionServerStage.PreflightCheck
                                 && FailedPreflightChecks(server))
                .ToArray();
        }

        /// <summary>
        /// Parses the server's preflight JSON with the diagnostics converter and reports failure
        /// only if some customer issue is a known upgrade issue; any exception while parsing or
        /// reading it counts as not failed, so that server stays in the upgrade.
        /// </summary>
        private static bool FailedPreflightChecks(InstallationSessionOrionServer server)
        {
            try
            {
                var converter = new DiagnosticsProgressJsonConverter();
                var diagnosticsProgress =
                    JsonConvert.DeserializeObject<DiagnosticsProgress>(server.PreflightChecks, converter);
                return diagnosticsProgress.CustomerIssues.Any(issue => issue.IsKnownUpgradeIssue);
            }
            catch 
            {
                return false;
            }
        }

        protected void LogMessage(string message)
        {
            this.console.WriteLine(message);
        }

        public abstract void Run();
    }
}
