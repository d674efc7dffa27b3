/*
 * Records preflight check progress reported by hosts over WCF in the session repository. Report
 * logs the event's host, percent, status and session id. UpdateSession then maps the status to the
 * server's stage progress, stores the event content as the server's preflight check results and
 * refreshes its keep-alive time. Any exception is logged with the host and session id and rethrown
 * to the caller.
 */
using System;
using System.ServiceModel;
using Newtonsoft.Json;
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.AdminService.WCF
{
    /// <summary>
    /// One instance handles concurrent reports from all hosts.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true, AutomaticSessionShutdown = true, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class PreflightCheckStatusReportService : IPreflightCheckStatusReportService
    {
        private readonly IInstallationSessionRepository sessionRepository;
        private readonly ILogger logger;

        public PreflightCheckStatusReportService(
            IInstallationSessionRepository sessionRepository,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(sessionRepository, nameof(sessionRepository));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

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

                this.UpdateSession(progressEvent);
            }
            catch (Exception ex)
            {
                this.logger.Error(
                    $"Status report failed. Host: {progressEvent.Hostname}, SessionId: {progressEvent.SessionId}", ex);
                throw;
            }
        }

        private void UpdateSession(InstallationSessionEvent progressEvent)
        {
            // The reporting host's row is changed through the repository's callback. Unlike the
            // installation report, the stage itself is left unchanged and the content is stored
            // without being parsed.
            this.sessionRepository.UpdateOrionServer(progressEvent.Hostname,
                updatedServerRow =>
                {
                    updatedServerRow.StageProgress = progressEvent.Progress.Status.ToOrionServerState();
                    updatedServerRow.PreflightChecks = progressEvent.Content;
                    updatedServerRow.KeepAlive = DateTimeOffset.UtcNow;
                });
        }
    }
}
