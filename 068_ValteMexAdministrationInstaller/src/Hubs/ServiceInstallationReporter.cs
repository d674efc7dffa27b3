/*
 * Reporter for the CentralizedUpgrade destination that forwards installation and uninstallation
 * events to the main poller's status report service. Each public Publish method builds an
 * InstallationProgressEventContent and passes it to PublishInstallationProgressEvent. That method
 * skips sending when the main poller host name is empty and drops repeated progress percents. It
 * opens a new proxy for each event, sends the content as JSON together with this host's name, and
 * only logs failures at debug level. LastPercent is the state the events share:
 * PublishInstallationStarted resets it and each sent event updates it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.InstallExecutor.Session;
using ValteMex.Administration.Strings;

namespace ValteMex.Administration.Installer.Hubs
{
       
    public class ServiceInstallationReporter : IInstallationReporter
    {
        private readonly IHostConfiguration serviceConfiguration;
        private readonly ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactory;
        private readonly ILogger logger;
        /// <summary>
        /// Resolved on the first publish and cached; an empty name then silences every later event
        /// from this reporter.
        /// </summary>
        private readonly Lazy<string> mainPollerHostName;

        public ServiceInstallationReporter(IHostConfiguration hostConfiguration,
            ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactory,IMainPollerHostNameProvider mainPollerHostNameProvider,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(hostConfiguration, "hostConfiguration");
            serviceConfiguration = hostConfiguration;
            Require.NotNull(swAdminInternalProxyFactory, "swAdminInternalProxyFactory");
            this.swAdminInternalProxyFactory = swAdminInternalProxyFactory;
            Require.NotNull(mainPollerHostNameProvider, "mainPollerHostNameProvider");
            mainPollerHostName = new Lazy<string>(mainPollerHostNameProvider.GetMainPollerHostName);
            Require.NotNull(loggerFactory, "loggerFactory");
            logger = loggerFactory(GetType());           
        }



        /// <summary>
        /// Reported as a generic error with only a message and no suggestion. The flag appears in
        /// the message as True or False.
        /// </summary>
        public void PublishDownloadError(string fileName, string message, bool downloadFromMainPoller)
        {
            var errorReport = new ErrorReport()
            {
                ErrorMessage = string.Format("Download error: {0} - {1}. Is download from main server {2}", fileName, message, downloadFromMainPoller)
            };
            PublishGenericError(errorReport);
        }


        /// <summary>
        /// filesInUse must not be null. The join runs while the content is being built, before the
        /// publisher's try, so a null throws to the caller.
        /// </summary>
        public void PublishFileInUseError(IEnumerable<string> filesInUse)
        {
            PublishInstallationProgressEvent(new InstallationProgressEventContent
            {
                Status = ProgressStatus.Failed,
                Percent = 100,
                Message = null,
                EventType = InstallExecutorEventType.FilesInUse,
                FilesInUse = filesInUse,
                ErrorReport = new ErrorReport
                {
                    ErrorMessage = "Some files are used by another process. Files: " + string.Join(", ", filesInUse),
                    Suggestion = Resources.i18n_ACE91861
                }
            });
        }
        public PublishDestination PublishDestination
        {
            get { return PublishDestination.CentralizedUpgrade; }
        }

        /// <summary>
        /// Starts at 0, so a 0% progress event sent before PublishInstallationStarted is dropped as
        /// a duplicate.
        /// </summary>
        private float LastPercent { get; set; }

        /// <summary>
        /// Percent is not set here. The whole report is attached alongside its message.
        /// </summary>
        public void PublishGenericError(ErrorReport report)
        {
            PublishInstallationProgressEvent(new InstallationProgressEventContent
            {
                Status = ProgressStatus.Failed,
                Message = report.ErrorMessage,
                EventType = InstallExecutorEventType.Error,
                ErrorReport = report
            });
        }

        public void PublishInstallationStarted()
        {
            // Set to -1 so that the 0% start event, and any later percent, is never taken as a
            // repeat of the previous run.
            LastPercent = -1;

            PublishInstallationProgressEvent(new InstallationProgressEventContent
            {
                Status = ProgressStatus.Running,
                Percent = 0,
                Message = null,
                EventType = InstallExecutorEventType.Progress,
            });
        }

        public void PublishInstallationCompleted()
        {
            PublishInstallationProgressEvent(new InstallationProgressEventContent
            {
                Status = ProgressStatus.Succeeded,
                Percent = 100,
                Message = null,
                EventType = InstallExecutorEventType.Success,
            });
        }

        public void PublishInstallProgress(float percent, string message)
        {
            PublishInstallationProgressEvent(new InstallationProgressEventContent
            {
                Status = ProgressStatus.Running,
                Percent = percent,
                Message = message,
                EventType = InstallExecutorEventType.Progress,
            });

        }

        public void PublishInstallationCancelled()
        {
            PublishInstallationProgressEvent(new InstallationProgressEventContent
            {
                Status = ProgressStatus.Aborted,
                EventType = InstallExecutorEventType.Abort,
                Message = null,
            });
        }

        private void PublishInstallationProgressEvent(InstallationProgressEventContent content)
        {
            try
            {
                // Returns before LastPercent is touched, so nothing is recorded when there is no
                // main poller.
                if (string.IsNullOrEmpty(mainPollerHostName.Value))
                {
                    return;
                }

                // Only progress events repeating the last percent are dropped, e.g. 40 then 40
                // sends one; Failed, Completed, Cancelled and reboot notices always go through.
                if (LastPercent == content.Percent && content.Status == ProgressStatus.Running &&
                    content.EventType == InstallExecutorEventType.Progress)
                {
                    return;
                }

                // The proxy is created for each event and disposed by the using block. A null
                // proxy skips the event without updating LastPercent.
                using (var proxy = swAdminInternalProxyFactory.CreateInstallationStatusReportServiceProxy())
                {
                    if (proxy == null)
                    {
                        return;
                    }

                    // Updated before Report is called, so if Report throws, a retry with the same
                    // percent is dropped as a duplicate.
                    LastPercent = content.Percent;
                    var e = new InstallationSessionEvent
                    {
                        Hostname = serviceConfiguration.HostName,
                        Progress = new Progress(content),
                        Content = JsonConvert.SerializeObject(content)
                    };
                    logger.Debug("Publishing installation progress event." +
                        $" Percent: {content.Percent}%; Status: {content.Status}; EventType: {content.EventType}");
                    proxy.Report(e);
                }
            }
            catch (System.ServiceModel.EndpointNotFoundException e)
            {
                logger.Debug($"Failed to publishing installation progress event. Incompatible service? ERORR: {e.Message}");
            }
            catch(Exception ex)
            {
                logger.Debug("Exception when publishing installation progress even: " + ex);
            }

        }



        /// <summary>
        /// Sent as a Running progress event, so uninstall progress shares the duplicate-percent
        /// filter with install progress.
        /// </summary>
        public void PublishUninstallationProgress(int percent, string message)
        {
            PublishInstallationProgressEvent(new InstallationProgressEventContent
            {
                Status = ProgressStatus.Running,
                Percent = percent,
                Message = message,
                EventType = InstallExecutorEventType.Progress
            });
        }

        /// <summary>
        /// Only the report's message is sent, not the ErrorReport itself as in PublishGenericError.
        /// </summary>
        public void PublishUninstallationFailed(ErrorReport report)
        {
            PublishInstallationProgressEvent(new InstallationProgressEventContent
            {
                Status = ProgressStatus.Failed,
                Percent = 100,
                Message = report.ErrorMessage,
                EventType = InstallExecutorEventType.Error
            });
        }

        public void PublishRebootRequired()
        {
            // Reuses the last percent sent, so the progress bar holds where it was; as a reboot
            // notice, not a progress event, the duplicate filter lets it through.
            PublishInstallationProgressEvent(new InstallationProgressEventContent
            {
                Status = ProgressStatus.Running,
                Percent = LastPercent,
                EventType = InstallExecutorEventType.RebootRequired
            });

        }
    }
}
