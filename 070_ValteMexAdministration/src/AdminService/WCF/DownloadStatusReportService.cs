/*
 * Receives download-progress events from servers over WCF, records them in the current
 * installation session, and tells the state supervisor when downloads finish. Report first updates
 * the reporting server's row. On a Succeeded status it reports that host's download as completed,
 * then checks whether every updatable server has finished and, if so, reports that as well. While
 * a row is updated, an ActionRequired state can only be replaced by Running, Failed or Finished,
 * and a Failed state triggers logging of the error in the download report. Errors in Report are
 * logged and rethrown.
 */
using System;
using System.Linq;
using System.ServiceModel;
using Newtonsoft.Json;
using ValteMex.Administration.CentralizedUpgrade.WebApi.Model;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.AdminService.WCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
        IncludeExceptionDetailInFaults = true, AutomaticSessionShutdown = true,
        ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class DownloadStatusReportService : IDownloadStatusReportService
    {
        private readonly IInstallationStateSupervisor installationStateSupervisor;
        private readonly IInstallationSessionRepository sessionRepository;
        private readonly ILogger logger;
        private readonly IOipHandler oipHandler;

        public DownloadStatusReportService(IInstallationStateSupervisor installationStateSupervisor, IInstallationSessionRepository sessionRepository, Func<Type, ILogger> loggerFactory, IOipHandler oipHandler)
        {
            Require.NotNull(installationStateSupervisor, nameof(installationStateSupervisor));
            Require.NotNull(sessionRepository, nameof(sessionRepository));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(oipHandler, nameof(oipHandler));
            this.installationStateSupervisor = installationStateSupervisor;
            this.sessionRepository = sessionRepository;
            this.oipHandler = oipHandler;
            logger = loggerFactory(GetType());
        }

        public void Report(InstallationSessionEvent progressEvent)
        {
            try
            {
                logger.Trace($"Status report. Host: {progressEvent.Hostname}, Progress: {progressEvent.Progress.Percent}%, " +
                    $"Status:{progressEvent.Progress.Status}, SessionId: {progressEvent.SessionId}");

                // The row is written before the completion checks, which read the session back
                // from the repository.
                UpdateSession(progressEvent);

                if (progressEvent.Progress.Status == ProgressStatus.Succeeded)
                {
                    installationStateSupervisor.ReportDownloadCompleted(progressEvent.Hostname);
                    CheckIfDownloadCompletedOnAll();
                }
            }
            catch (Exception e)
            {
                logger.Error($"Status report failed. Host: {progressEvent.Hostname}, SessionId: {progressEvent.SessionId}", e);
                throw;
            }
        }

        private void UpdateSession(InstallationSessionEvent progressEvent)
        {
            // Runs inside the repository update for the row matching the event's host name.
            // Download content and KeepAlive are written on every event, even when the transition
            // rule keeps the old stage state.
            void StageProgressTransition(InstallationSessionOrionServer updatedServerRow)
            {
                var newState = progressEvent.Progress.Status.ToOrionServerState();

                if (IsAllowedStageProgressTransition(updatedServerRow, newState))
                {
                    updatedServerRow.StageProgress = newState;
                }

                updatedServerRow.Download = progressEvent.Content;
                updatedServerRow.KeepAlive = DateTimeOffset.UtcNow;

                // Failed is accepted from any prior state, so at this point the row already holds
                // Failed together with the new Download content.
                if (newState == OrionServerStageProgress.Failed)
                {
                    LogDownloadFailedMessage(updatedServerRow);
                }
            }

            sessionRepository.UpdateOrionServer(
                hostname: progressEvent.Hostname,
                orionServerAction: StageProgressTransition);
        }

        /// <summary>
        /// Blank Download content is skipped. Otherwise the content is read as a DownloadReport
        /// JSON, and its error message is logged. For an Upgrade session the method also sends a
        /// forced, unsuccessful event carrying the session id and the message. Any exception,
        /// including a report without an ErrorReport or a missing current session, is logged by its
        /// message only and is not rethrown.
        /// </summary>
        private void LogDownloadFailedMessage(InstallationSessionOrionServer updatedServerRow)
        {
            if (!string.IsNullOrWhiteSpace(updatedServerRow.Download))
            {
                try
                {
                    var errorMessageFromAS = JsonConvert.DeserializeObject<DownloadReport>(updatedServerRow.Download)
                        .ErrorReport.ErrorMessage;
                    logger.Warn($"Error message from:{updatedServerRow.Name}: {errorMessageFromAS}");
                    var activeSession = sessionRepository.GetCurrent();

                    if (activeSession.Type.Equals(InstallationSessionType.Upgrade))
                    {
                        oipHandler.SendEvent(
                            OipStrings.PreStagingDownloadingError,
                            $"SessionId = {activeSession.SessionId}, errorReportMessage = {errorMessageFromAS}",
                            success: false,
                            forceSending: true);
                    }
                }
                catch (Exception ex)
                {
                    logger.Error(ex.Message);
                }
            }
        }

        /// <summary>
        /// Any change is allowed unless the row is in ActionRequired. From ActionRequired only
        /// Running, Failed or Finished are accepted, and any other incoming state leaves the row in
        /// ActionRequired.
        /// </summary>
        private static bool IsAllowedStageProgressTransition(InstallationSessionOrionServer updatedServerRow, OrionServerStageProgress orionServerStageProgress)
        {
            return updatedServerRow.StageProgress != OrionServerStageProgress.ActionRequired ||
                (orionServerStageProgress == OrionServerStageProgress.Running ||
                    orionServerStageProgress == OrionServerStageProgress.Failed ||
                    orionServerStageProgress == OrionServerStageProgress.Finished);
        }

        /// <summary>
        /// A server counts as done when it is in the Download stage with Finished progress, or when
        /// its pre-install state is not Updatable. For example, with two updatable servers, one
        /// Finished and one Running, the result is false; once the second reports Finished it
        /// becomes true. A session with no servers also gives true, and a missing current session
        /// throws, so the error surfaces from Report.
        /// </summary>
        private void CheckIfDownloadCompletedOnAll()
        {
            var currentSession = sessionRepository.GetCurrent();
            bool downloadCompletedOnAllServers = currentSession.OrionServers
                .All(server => (server.Stage.Equals(OrionServerStage.Download) &&
                                   server.StageProgress.Equals(OrionServerStageProgress.Finished)) ||
                                !server.PreInstallState.Equals(OrionServerPreInstallState.Updatable));

            if (downloadCompletedOnAllServers)
            {
                installationStateSupervisor.ReportDownloadCompletedOnAllServers();
            }
        }
    }
}
