/*
 * Receives installation progress events from hosts over WCF, writes them into the session
 * repository and then notifies the state supervisor. Report logs each event and calls
 * UpdateSession. Only for a Succeeded status does it tell the supervisor that the host's
 * installation completed. Any failure is logged with the host and session id and rethrown.
 * UpdateSession parses the event's JSON content. Inside the repository's update callback for that
 * host, it sets the server's stage, stage progress, message, raw installation content and
 * keep-alive time.
 */
using System;
using System.ServiceModel;
using Newtonsoft.Json;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.InstallExecutor.Session;

namespace ValteMex.Administration.AdminService.WCF
{
    /// <summary>
    /// A single instance with ConcurrencyMode.Multiple means reports from all hosts run on the same
    /// object at once, and the object holds only readonly dependencies.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true, AutomaticSessionShutdown = true, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class InstallationStatusReportService : IInstallationStatusReportService
    {
        private readonly IInstallationSessionRepository sessionRepository;
        private readonly IInstallationStateSupervisor installationStateSupervisor;
        private readonly ILogger logger;

        public InstallationStatusReportService(
            IInstallationStateSupervisor installationStateSupervisor,
            IInstallationSessionRepository sessionRepository,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(installationStateSupervisor, nameof(installationStateSupervisor));
            Require.NotNull(sessionRepository, nameof(sessionRepository));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.installationStateSupervisor = installationStateSupervisor;
            this.sessionRepository = sessionRepository;
            this.logger = loggerFactory(this.GetType());
        }

        public void Report(InstallationSessionEvent progressEvent)
        {
            try
            {
                this.logger.Debug(
                    $"Status report. Host: {progressEvent.Hostname}, Progress: {progressEvent.Progress.Percent}%, " +
                    $"Status:{progressEvent.Progress.Status}, SessionId: {progressEvent.SessionId}");

                // The repository update runs first, so a failure there skips the completion notice
                // and goes straight to the catch block.
                this.UpdateSession(progressEvent);

                // Only Succeeded triggers an extra action. Every other status just updates the
                // server's row.
                switch (progressEvent.Progress.Status)
                {
                    case ProgressStatus.Succeeded:
                        this.installationStateSupervisor.ReportInstallationCompleted(progressEvent.Hostname);
                        break;
                }
            }
            catch (Exception ex)
            {
                this.logger.Error(
                    $"Status report failed. Host: {progressEvent.Hostname}, SessionId: {progressEvent.SessionId}", ex);
                throw;
            }
        }

        private void UpdateSession(InstallationSessionEvent evnt)
        {
            // The content is deserialized before the callback, so malformed JSON throws before the
            // repository is touched. The parsed event type is then read inside the callback to
            // adjust the stage progress.
            var content = JsonConvert.DeserializeObject<InstallationProgressEventContent>(evnt.Content);
            this.sessionRepository.UpdateOrionServer(evnt.Hostname, updatedServer =>
                {
                    updatedServer.Stage = OrionServerStage.Installation;
                    updatedServer.StageProgress = evnt.Progress.Status.ToOrionServerState();
                    updatedServer.Message = evnt.Progress.Message;
                    updatedServer.Installation = evnt.Content;
                    updatedServer.KeepAlive = DateTimeOffset.UtcNow;
                    if (content.EventType == InstallExecutorEventType.Success)
                    updatedServer.StageProgress = OrionServerStageProgress.Finished;
                    if (content.EventType == InstallExecutorEventType.Success
                        || content.EventType == InstallExecutorEventType.RebootRequired
                        || content.EventType == InstallExecutorEventType.RebootRequired)
                        updatedServer.StageProgress = OrionServerStageProgress.ActionRequired;
                });
                
        }
    }
}
