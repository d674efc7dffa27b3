/*
 * Stops and closes the current centralized-upgrade session. A server counts as working when it is
 * in the upgrade session and its stage progress is Running. CancelSession asks each working server
 * to stop its stage, sending downloads to the download terminator and preflight checks to the
 * preflight terminator. It then calls DeactivateSession, which re-reads the session and clears the
 * credentials, the session and the stored values only when no working server remains.
 * IsPossibleToCancel allows a cancel when every working server is still downloading.
 */
using System;
using System.Linq;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.DataProviders.Session;
using ValteMex.Administration.CentralizedUpgrade.WebApi;

namespace ValteMex.Administration.CentralizedUpgrade
{
    public class CentralizedUpgradeTerminator : ICentralizedUpgradeTerminator
    {
        private readonly IInstallationSessionRepository sessionRepository;
        private readonly ILogger logger;
        private readonly IDownloadTerminator downloadTerminator;
        private readonly IPreflightChecksTerminator preflightChecksTerminator;
        private readonly IDatabaseCredentialsStore databaseCredentialsStore;
        private readonly IInstallationSessionValuesRepository installationSessionValuesRepository;

        public CentralizedUpgradeTerminator(IInstallationSessionRepository sessionRepository, Func<Type, ILogger> loggerFactory, IDownloadTerminator downloadTerminator, IPreflightChecksTerminator preflightChecksTerminator, IDatabaseCredentialsStore databaseCredentialsStore, IInstallationSessionValuesRepository installationSessionValuesRepository)
        {
            Require.NotNull(sessionRepository, nameof(sessionRepository));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(downloadTerminator, nameof(downloadTerminator));
            Require.NotNull(preflightChecksTerminator, nameof(preflightChecksTerminator));
            Require.NotNull(databaseCredentialsStore, nameof(databaseCredentialsStore));
            Require.NotNull(installationSessionValuesRepository, nameof(installationSessionValuesRepository));

            this.sessionRepository = sessionRepository;
            this.downloadTerminator = downloadTerminator;
            this.preflightChecksTerminator = preflightChecksTerminator;
            this.databaseCredentialsStore = databaseCredentialsStore;
            this.installationSessionValuesRepository = installationSessionValuesRepository;
            // The logger factory receives the runtime type of this instance.
            this.logger = loggerFactory(GetType());
        }


        public bool CancelSession()
        {
            var session = sessionRepository.GetCurrent();

            // Stop requests are best-effort: failures are logged inside the stop helpers, so one
            // failing server does not stop the loop over the rest.
            if (SessionExists(session))
            {
                var workingServers = this.GetWorkingServers(session);
                workingServers.ForEach(item => StopRunningStage(item, session.SessionId));
            }

            // Deactivation re-reads the session. A server stopped by the download path is recorded
            // as Cancelling, so once that update is read back it no longer counts as working. Any
            // server still Running makes the result false.
            return DeactivateSession();
        }

        public bool DeactivateSession()
        {
            var session = sessionRepository.GetCurrent();

            if (SessionExists(session))
            {
                var workingServers = this.GetWorkingServers(session);
                // Any running server blocks deactivation. For example, one of three servers still
                // Running in Installation makes this return false without touching stored state.
                if (workingServers.IsNullOrEmpty())
                {
                    // The three clean-up steps run in order. If one throws, the later steps are
                    // skipped, the error is logged and false is returned.
                    try
                    {
                        this.databaseCredentialsStore.Clear();
                        sessionRepository.DisableSession(session.SessionId);
                        this.installationSessionValuesRepository.ClearValues();
                        logger.Info($"Session {session.SessionId} deactivated.");
                    }
                    catch (Exception e)
                    {
                        logger.Error("Failed to disable session.", e);
                        return false;
                    }
                }
                else
                {
                    logger.Info($"Session {session.SessionId} still has working servers. We are unable to deactivate it.");
                    return false;
                }
            }
            else
            {
                // Having no session counts as already deactivated, so true is returned.
                logger.Info("There is no active session.");
            }

            return true;
        }

        public bool IsPossibleToCancel()
        {
            var session = sessionRepository.GetCurrent();

            if (SessionExists(session))
            {
                var workingServers = this.GetWorkingServers(session);
                if (!workingServers.IsNullOrEmpty())
                {
                    // Cancel is allowed only when every working server is in Download. Two running
                    // servers, one in Download and one in PreflightCheck, give false. With no
                    // session or no working servers the answer is true.
                    return workingServers.All(x => x.Stage == OrionServerStage.Download);
                }
            }

            return true;
        }

        private bool SessionExists(InstallationSession session)
        {
            return session != null;
        }

        private void StopRunningStage(InstallationSessionOrionServer server, int sessionId)
        {
            // Only Download and PreflightCheck have a stop action. The other known stages and any
            // undefined value are only logged at debug level.
            switch (server.Stage)
            {
                case OrionServerStage.Download:
                    StopDownload(server, sessionId);
                    break;
                case OrionServerStage.PreflightCheck:
                    CancelPreflightChecks(server);
                    break;
                case OrionServerStage.Installation:
                case OrionServerStage.Configuration:
                case OrionServerStage.None:
                case OrionServerStage.ConnectionCheck:
                    logger.Debug($"Server {server.Name} stage {server.Stage}, STOP operation is unsupported using service.");
                    break;
                default:
                    logger.Debug($"Undefined server {server.Name} stage {server.Stage}. No stop action will be performed.");
                    break;
            }
        }

        private void StopDownload(InstallationSessionOrionServer server, int sessionId)
        {
            try
            {
                logger.Debug($"Trying to stop download on {server.Name} ({server.IP})");
                this.downloadTerminator.CancelDownload(server, sessionId);
                logger.Debug($"CancelDownload called on {server.Name}");
            }
            catch (Exception e)
            {
                logger.Error($"Failed to call CancelDownload on {server.Name}", e);
            }
        }

        private void CancelPreflightChecks(InstallationSessionOrionServer server)
        {
            try
            {
                // A preflight cancel is sent only when the server reports
                // LocalInstallationIsRunning. Any other pre-install state is skipped.
                if (server.PreInstallState != OrionServerPreInstallState.LocalInstallationIsRunning)
                {
                    logger.Debug($"Skipping cancel preflight check on {server.Name}. PreInstallState {server.PreInstallState}");
                    return;
                }

                logger.Debug($"Trying to cancel preflight checks on {server.Name} ({server.IP})");
                this.preflightChecksTerminator.Cancel(server.Name);
                logger.Debug($"Preflight checks canceled on {server.Name}");
            }
            catch (Exception e)
            {
                logger.Error($"Failed to cancel preflight checks on {server.Name}", e);
            }
        }

        private InstallationSessionOrionServer[] GetWorkingServers(InstallationSession session)
        {
            // Both conditions must hold, so session servers with progress other than Running, such
            // as Cancelling, are excluded. ToArray yields an empty array, not null, when none
            // match.
            return session.OrionServers.Where(server => server.IsServerInCuSession() && server.StageProgress == OrionServerStageProgress.Running)
                .ToArray();
        }
    }
}
