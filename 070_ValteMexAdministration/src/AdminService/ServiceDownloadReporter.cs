/*
 * Tracks download progress per executor, keyed by GUID, and publishes an aggregated download
 * report for this host after every update. Each publish runs under a queued lock: it stores the
 * executor's latest progress, derives an overall percent and status from all stored entries,
 * serializes the report to JSON and sends it. Succeeded reports go through a proxy from the
 * factory wrapper, and other reports go to the injected download status report service. Failed or
 * Aborted reports also ask the download control service to start downloads on queued servers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ValteMex.Administration.CentralizedUpgrade.WebApi.Model;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils;

namespace ValteMex.Administration.AdminService
{
    public class ServiceDownloadReporter : IServiceDownloadReporter
    {
        private readonly IHostConfiguration hostConfiguration;
        private readonly ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactoryWrapper;
        private readonly ILogger logger;
        private readonly IDownloadStatusReportService downloadStatusReportService;

        /// <summary>
        /// Latest progress per executor GUID; ResetDownloadProgress replaces it with a new empty
        /// dictionary, and it is read or written only while queuedLock is held.
        /// </summary>
        private Dictionary<Guid, Progress> downloadProgressCollection;
        private readonly QueuedLock queuedLock = new QueuedLock();

        public ServiceDownloadReporter(
            IHostConfiguration hostConfiguration,
            ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactoryWrapper,
            IDownloadStatusReportService downloadStatusReportService,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));
            Require.NotNull(swAdminInternalProxyFactoryWrapper, nameof(swAdminInternalProxyFactoryWrapper));
            Require.NotNull(downloadStatusReportService, nameof(downloadStatusReportService));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.hostConfiguration = hostConfiguration;
            this.downloadStatusReportService = downloadStatusReportService;
            this.swAdminInternalProxyFactoryWrapper = swAdminInternalProxyFactoryWrapper;
            this.logger = loggerFactory(GetType());
            downloadProgressCollection = new Dictionary<Guid, Progress>();
        }

        public void ResetDownloadProgress()
        {
            try
            {
                queuedLock.Enter();
                logger.Debug("Resetting download progress");
                downloadProgressCollection = new Dictionary<Guid, Progress>();
            }
            finally
            {
                queuedLock.Exit();
            }
        }

        public void PublishDownloadProgress(Progress progress, Guid guid, int executorsCount, Contract.AdminService.Session.ErrorReport errorReport)
        {
            try
            {
                queuedLock.Enter();
                UpdateDownloadProgressCollection(progress, guid);

                // SessionEvents refers to the live dictionary rather than a copy; the report is
                // serialized below while the lock is still held, so the JSON reflects this update.
                // A null download speed is sent as an empty string.
                var downloadReport = new DownloadReport
                {
                    SessionEvents = downloadProgressCollection,
                    Percent = CalculateOverallProgress(executorsCount),
                    Status = GetOverAllProgressStatus(downloadProgressCollection, executorsCount),
                    ErrorReport = errorReport,
                    DownloadSpeed = progress.DownloadSpeed ?? string.Empty
                };

                var sessionEvent = new InstallationSessionEvent
                {
                    Hostname = this.hostConfiguration.HostName,
                    Progress = new Contract.Progress() { Percent = downloadReport.Percent, Status = downloadReport.Status },
                    Content = JsonConvert.SerializeObject(downloadReport)
                };

                logger.TraceFormat("Publishing download progress. Percent: {0}%; Status: {1}; Executors count : {2}",
                    sessionEvent.Progress.Percent, sessionEvent.Progress.Status, executorsCount);

                // Only an overall Succeeded status, which means every expected executor succeeded
                // or there were none, is sent through a newly created proxy that is disposed after
                // the call.
                if (downloadReport.Status == ProgressStatus.Succeeded)
                {
                    using (var downloadStatusReportServiceProxy = swAdminInternalProxyFactoryWrapper.CreateDownloadStatusReportServiceProxy())
                    {
                        downloadStatusReportServiceProxy.Report(sessionEvent);
                    }
                }
                else
                {
                    downloadStatusReportService.Report(sessionEvent);

                    // Failed and Aborted are reported first and then trigger a request to start
                    // downloads on queued servers; Running is only reported.
                    if (downloadReport.Status == ProgressStatus.Aborted || downloadReport.Status == ProgressStatus.Failed)
                    {
                        logger.Debug($"Server {sessionEvent.Hostname} reported {downloadReport.Status} overall progress. Trying to start downloading on queued servers.");
                        using (var downloadControlServiceProxy = swAdminInternalProxyFactoryWrapper.CreateDownloadControlServiceProxy())
                        {
                            downloadControlServiceProxy.StartDownloadOnQueuedServers();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown unchanged, and the finally block still
                // releases the lock.
                logger.Error(ex.ToString());
                throw;
            }
            finally
            {
                queuedLock.Exit();
            }
        }

        /// <summary>
        /// Stores the executor's latest progress and overwrites any earlier value; the first entry
        /// for a GUID is logged at Debug level, later updates only at Trace level.
        /// </summary>
        private void UpdateDownloadProgressCollection(Progress progress, Guid guid)
        {
            if (!this.downloadProgressCollection.ContainsKey(guid))
            {
                this.logger.Debug($"Guid:{guid} add new progress Status:{progress.Status}, Message:{progress.Message}, Percent:{progress.Percent}");
                this.downloadProgressCollection.Add(guid, progress);
            }
            else
            {
                this.downloadProgressCollection[guid] = progress;
                this.logger.Trace($"Guid:{guid} update progress Status:{progress.Status}, Message:{progress.Message}, Percent:{progress.Percent}");
            }
        }

        /// <summary>
        /// Percent is the number of stored entries whose status is Succeeded, divided by the
        /// expected executor count and rounded: 3 of 4 gives 75, and 2 of 3 gives 66.67, which
        /// rounds to 67. Math.Round rounds halves to even, so 1 of 8 gives 12. Zero executors
        /// counts as 100.
        /// </summary>
        private int CalculateOverallProgress(int executorsCount)
        {
            if (executorsCount == 0)
            {
                return 100;
            }

            var completedCount = downloadProgressCollection.Count(d => d.Value.Status == ProgressStatus.Succeeded);

            return (int)Math.Round(100.0 * completedCount / executorsCount);
        }

        /// <summary>
        /// Chooses the overall status by priority. Any Failed entry wins, then any Aborted entry.
        /// Succeeded requires either no executors or one Succeeded entry for every expected
        /// executor, and everything else is Running: with 3 executors and two Succeeded entries,
        /// the result stays Running until the third entry arrives.
        /// </summary>
        private ProgressStatus GetOverAllProgressStatus(Dictionary<Guid, Progress> progresses, int executorsCount)
        {
            if (progresses.Any(p => p.Value.Status == ProgressStatus.Failed))
            {
                return ProgressStatus.Failed;
            }

            if (progresses.Any(p => p.Value.Status == ProgressStatus.Aborted))
            {
                return ProgressStatus.Aborted;
            }

            //progresses.Count == executorsCount when executorsCount is not 0
            if (executorsCount == 0 || (progresses.Count == executorsCount && progresses.All(p => p.Value.Status == ProgressStatus.Succeeded)))
            {
                return ProgressStatus.Succeeded;
            }

            return ProgressStatus.Running;
        }
    }
}
