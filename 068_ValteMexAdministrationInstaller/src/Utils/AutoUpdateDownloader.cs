/*
 * Downloads an installer from the Internet in a background task and returns its local path, or
 * null when the download fails. While the download runs, a separate polling loop reads the
 * request's progress every 400 ms. It stores each reading in the host configuration's auto-update
 * state and passes it to the reporter. The request, the observe flag and the cancel callback are
 * shared across the worker thread, the observer task and the cancellation token's thread.
 */
namespace ValteMex.Administration.Installer.Utils
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using ValteMex.Administration.Common.Installer;
    using ValteMex.Administration.Common.ObjectModel;
    using ValteMex.Administration.Contract;
    using ValteMex.Administration.Contract.Logger;
    using ValteMex.Administration.Contract.Utils;
    using ValteMex.Administration.ProductCatalog.Model.Metadata;
    using ValteMex.Administration.Strings;

    public class AutoUpdateDownloader : IAutoUpdateDownloader
    {
        private readonly IDownloadRequestFactory downloadRequestFactory;

        private readonly IHostConfiguration hostConfiguration;

        private readonly IAutoUpdateReporter reporter;

        private readonly ILogger log;

        /// <summary>
        /// Lock object guarding writes to observeProgress in StartObserveDownloadProgress and
        /// StopObserveDownloadProgress.
        /// </summary>
        private readonly object observeProgressSynchronizer;

        /// <summary>
        /// Set on the download worker thread, then read by the cancel callback and the progress
        /// observer.
        /// </summary>
        private IDownloadRequest downloadRequest;

        /// <summary>
        /// True while the progress loop should keep polling; cleared in the download's finally
        /// block.
        /// </summary>
        private bool observeProgress;

        public AutoUpdateDownloader(
            IHostConfiguration hostConfiguration,
            IDownloadRequestFactory downloadRequestFactory,
            IAutoUpdateReporter reporter,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));
            Require.NotNull(downloadRequestFactory, nameof(downloadRequestFactory));

            this.hostConfiguration = hostConfiguration;
            this.downloadRequestFactory = downloadRequestFactory;
            this.reporter = reporter;

            this.observeProgressSynchronizer = new object();
            this.log = loggerFactory(this.GetType());
        }

        /// <summary>
        /// Blocks the caller until the background download finishes. Failures, including exceptions
        /// wrapped by Wait, are logged and turned into a null return, so callers only need to test
        /// for null.
        /// </summary>
        public string DownloadWithRetry(InstallerMetadata installer, CancellationToken cToken)
        {
            // If the token is already cancelled, Register runs Cancel at once.
            cToken.Register(this.Cancel);
            string installerPath = null;

            try
            {
                var downloadTask = this.Download(installer);
                downloadTask.Wait();
                installerPath = downloadTask.Result;

                if (string.IsNullOrEmpty(installerPath))
                {
                    this.log.Error("Installer autoupdate download failed");
                }
                else
                {
                    this.log.Info("Installer autoupdate download succeeded. Downloaded installer: " + installerPath);
                }
            }
            catch (Exception ve)
            {
                this.log.Error(
                    $"Installer autoupdate download did not succeed. Ex= {ve}");
                installerPath = null;
            }

            return installerPath;
        }

        /// <summary>
        /// Only forwards cancellation when a request has already been built by the download task.
        /// </summary>
        private void Cancel()
        {
            if (this.downloadRequest != null)
            {
                this.downloadRequest.Cancel();
            }
        }

        /// <summary>
        /// Runs the whole download on a thread-pool task. Success returns the first installer
        /// location; any other final status returns null.
        /// </summary>
        private Task<string> Download(InstallerMetadata installer)
        {
            return Task<string>.Factory.StartNew(
                () =>
                    {
                        // One resource with the installer's checksum and URI, fetched from the
                        // Internet source.
                        this.downloadRequest = this.downloadRequestFactory.BuildDownloadRequest(
                            new[]
                                {
                                    new DownloadResource
                                        {
                                            InstallerSource = InstallerSource.Internet,
                                            Checksum = installer.Checksum,
                                            Uri = installer.Uri
                                        }
                                });

                        try
                        {
                            // The observer starts before the request, so progress from the very
                            // first poll can be captured.
                            this.StartObserveDownloadProgress();
                            this.downloadRequest.Start();

                            var result = this.downloadRequest.WaitForCompletion();
                            return result.Status == ProgressStatus.Succeeded ? result.InstallerLocations.First() : null;
                        }
                        finally
                        {
                            // Stopping in finally ends the polling loop on success, failure status
                            // or exception alike.
                            this.StopObserveDownloadProgress();
                        }
                    });
        }

        private void StartObserveDownloadProgress()
        {
            // A second call while the loop is already running starts no new observer.
            if (!this.observeProgress)
            {
                lock (this.observeProgressSynchronizer)
                {
                    this.observeProgress = true;
                }

                try
                {
                    // The observer is started without awaiting; the flag is set before it starts,
                    // so a stop that comes before the loop runs still ends it.
                    Task.Run(this.ObserveDownloadProgress);
                }
                catch (Exception ex)
                {
                    this.log.Error($"Unable to start observer autoupdate download progress. Ex={ex}");
                    throw;
                }
            }
        }

        /// <summary>
        /// Polls every 400 ms until the flag is cleared. A stop is seen only at the next loop
        /// check, so one more report can follow the delay that is already running. Queued and
        /// Running readings are both published with status Running and a localized message built
        /// from the percent; other statuses are ignored.
        /// </summary>
        private async Task ObserveDownloadProgress()
        {
            while (this.observeProgress)
            {
                await Task.Delay(400).ConfigureAwait(false);
                var progress = this.downloadRequest.DownloadProgress;
                if (progress != null)
                {
                    if (progress.Status == ProgressStatus.Queued
                        || progress.Status == ProgressStatus.Running)
                    {
                        this.hostConfiguration.AutoUpdate.LastKnownProgress = new Progress
                                                                                  {
                                                                                      Percent = progress.Percent,
                                                                                      Message = string.Format(
                                                                                          ValteMex.Administration.Strings.Resources.downloading_Progress,
                                                                                          progress.Percent),
                                                                                      Status = ProgressStatus.Running
                                                                                  };
                        // The progress is stored in the host configuration first, then published
                        // only if a reporter was supplied.
                        this.reporter?.PublishProgress(this.hostConfiguration.AutoUpdate.LastKnownProgress);
                    }
                }
            }
        }

        private void StopObserveDownloadProgress()
        {
            lock (this.observeProgressSynchronizer)
            {
                this.observeProgress = false;
            }
        }
    }
}
