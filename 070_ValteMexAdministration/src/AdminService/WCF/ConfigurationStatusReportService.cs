/*
 * Receives configuration-progress events from servers over WCF and records them in the current
 * installation session. Report first decides whether the event is a Succeeded status from the main
 * poller, comparing host names case-insensitively. For such an event it first refreshes the
 * keep-alive time of every other server in the active session. It then writes the event to the
 * reporting server's row, and only after that tells the state supervisor that main poller
 * configuration completed. Other events only update the reporting server's row. Failures in Report
 * are logged and rethrown, while failures in the keep-alive refresh are logged and swallowed.
 */
using System;
using System.Linq;
using System.ServiceModel;
using ValteMex.Administration.Common;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Utils.Extensions;

namespace ValteMex.Administration.AdminService.WCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
        IncludeExceptionDetailInFaults = true, AutomaticSessionShutdown = true,
        ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ConfigurationStatusReportService : IConfigurationStatusReportService
    {
        private readonly IInstallationStateSupervisor installationStateSupervisor;
        private readonly IMainPollerHostNameProvider mainPollerHostNameProvider;
        private readonly IInstallationSessionRepository sessionRepository;
        private readonly ILogger logger;

        /// <summary>
        /// All four dependencies are checked for null before assignment. The logger is created for
        /// the runtime type.
        /// </summary>
        public ConfigurationStatusReportService(IInstallationSessionRepository sessionRepository, IInstallationStateSupervisor installationStateSupervisor, IMainPollerHostNameProvider mainPollerHostNameProvider, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(sessionRepository, nameof(sessionRepository));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(installationStateSupervisor, nameof(installationStateSupervisor));
            Require.NotNull(mainPollerHostNameProvider, nameof(mainPollerHostNameProvider));
            this.installationStateSupervisor = installationStateSupervisor;
            this.mainPollerHostNameProvider = mainPollerHostNameProvider;
            this.sessionRepository = sessionRepository;
            logger = loggerFactory(GetType());
        }

        public void Report(InstallationSessionEvent progressEvent)
        {
            try
            {
                logger.Debug($"Status report. Host: {progressEvent.Hostname}, Progress: {progressEvent.Progress.Percent}%, " +
                    $"Status:{progressEvent.Progress.Status}, SessionId: {progressEvent.SessionId}");

                // The check is made once and reused at both ends of the method. The supervisor is
                // therefore notified only for the same event that triggered the keep-alive
                // refresh, and only after the session row holds the new state.
                var isMainPollerConfigurationWizardCompleted = IsMainPollerConfigurationWizardCompleted(progressEvent);
                if (isMainPollerConfigurationWizardCompleted)
                {
                    UpdateSeKeepAlive();
                }

                UpdateSession(progressEvent);

                if (isMainPollerConfigurationWizardCompleted)
                {
                    installationStateSupervisor.ReportMainPollerConfigurationCompleted();
                }
            }
            catch (Exception e)
            {
                logger.Error($"Status report failed. Host: {progressEvent.Hostname}, SessionId: {progressEvent.SessionId}", e);
                throw;
            }
        }

        /// <summary>
        /// Both conditions must hold. For example, host "POLLER01" against a main poller name
        /// "poller01" with status Succeeded gives true, while the same host with status Running
        /// gives false.
        /// </summary>
        private bool IsMainPollerConfigurationWizardCompleted(InstallationSessionEvent progressEvent)
            => string.Equals(progressEvent.Hostname, mainPollerHostNameProvider.GetMainPollerHostName(), StringComparison.InvariantCultureIgnoreCase) &&
                    progressEvent.Progress.Status == ProgressStatus.Succeeded;

        /// <summary>
        /// The row is found by the event's host name. Every event moves it to the Configuration
        /// stage, maps the progress status to a stage state, stamps KeepAlive with the current UTC
        /// time, and copies the message and content.
        /// </summary>
        private void UpdateSession(InstallationSessionEvent evnt)
        {
            sessionRepository.UpdateOrionServer(
                hostname: evnt.Hostname,
                orionServerAction: (InstallationSessionOrionServer server) =>
                {
                    server.Stage = OrionServerStage.Configuration;
                    server.StageProgress = evnt.Progress.Status.ToOrionServerState();
                    server.KeepAlive = DateTimeOffset.UtcNow;
                    server.Message = evnt.Progress.Message;
                    server.Installation = evnt.Content;
                });
        }

        /// <summary>
        /// Stamps the current UTC time on every session server where IsMainPoller() is false and
        /// saves each row separately. It returns without changes when there is no current session.
        /// </summary>
        private void UpdateSeKeepAlive()
        {
            try
            {
                var activeSession = sessionRepository.GetCurrent();
                if (activeSession == null)
                {
                    return;
                }

                activeSession.OrionServers.Where(x => x.IsMainPoller() == false)
                    .ForEach(server =>
                    {
                        server.KeepAlive = DateTimeOffset.UtcNow;
                        sessionRepository.UpdateOrionServer(server);
                    });
            }
            catch (Exception e)
            {
                // The error is logged but not rethrown, so a failed refresh does not stop the
                // session update and supervisor notification that follow in Report.
                logger.Error("SE keep alive update failed after main configuration completed.", e);
            }
        }
    }
}
