/*
 * Publishes preflight check progress for this host to the preflight check status report service
 * and accumulates customer issues across calls. Each call merges the new issues with those kept
 * from earlier calls, stores the merged snapshot, serializes it to JSON and sends it through a
 * newly created proxy. ClearPreflightCheckResults drops the stored snapshot, so the next report
 * starts a fresh issue list.
 */
using System;
using System.Linq;

using Newtonsoft.Json;

using ValteMex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;

namespace ValteMex.Administration.AdminService
{
    public class ServiceDiagnosticsReporter : IDiagnosticsReporter
    {
        private readonly IHostConfiguration hostConfiguration;
        private readonly ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactory;
        private readonly ILogger logger;
        /// <summary>
        /// Merged snapshot of the last published progress; null before the first publish and after
        /// a clear.
        /// </summary>
        private DiagnosticsProgress lastProgress;

        public ServiceDiagnosticsReporter(
            IHostConfiguration hostConfiguration,
            ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactory,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));
            Require.NotNull(swAdminInternalProxyFactory, nameof(swAdminInternalProxyFactory));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.hostConfiguration = hostConfiguration;
            this.swAdminInternalProxyFactory = swAdminInternalProxyFactory;
            this.logger = loggerFactory(GetType());
        }

        public void PublishPreflightProgress(DiagnosticsProgress progress)
        {
            var customerIssues = progress.CustomerIssues ?? new global::ValteMex.Orion.ActiveDiagnostics.Contract.Results.ICustomerIssue[0];
            // New issues come first, followed by all earlier ones, and duplicates are not removed:
            // if earlier calls kept 2 issues and this one brings 1, the report carries 3, and an
            // issue reported twice is listed twice.
            var newestCustomerIssues = customerIssues.Concat(lastProgress?.CustomerIssues ?? new global::ValteMex.Orion.ActiveDiagnostics.Contract.Results.ICustomerIssue[0]);

            // Only Status, Percent and the merged issues are copied, so Message appears in the
            // debug log but not in the stored snapshot or the JSON content.
            lastProgress = new DiagnosticsProgress
            {
                Status = progress.Status,
                Percent = progress.Percent,
                CustomerIssues = newestCustomerIssues.ToArrayIfNeeded()
            };

            var sessionEvent = new InstallationSessionEvent
            {
                Hostname = hostConfiguration.HostName,
                Progress = new ValteMex.Administration.Contract.Progress(lastProgress),
                Content = JsonConvert.SerializeObject(lastProgress)
            };

            logger.Debug($"Publishing preflight check progress. Percent: {progress.Percent}%; Status: {progress.Status}; Message: {progress.Message}");
            // A new proxy is created for each report and disposed right after the call; a failure
            // to report propagates to the caller after lastProgress has already been updated.
            using (var preflightCheckStatusReportServiceProxy = swAdminInternalProxyFactory.CreatePreflightCheckStatusReportServiceProxy())
            {
                preflightCheckStatusReportServiceProxy.Report(sessionEvent);
            }
        }

        public void ClearPreflightCheckResults()
        {
            this.lastProgress = null;
        }
    }
}
