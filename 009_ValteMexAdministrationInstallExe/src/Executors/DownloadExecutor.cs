/*
 * Downloads the installer for one install-chain item and reports progress and failures as install
 * messages through a published observable. Execute runs DoDownload inside Observable.Create on the
 * injected scheduler. DoDownload builds a download request, and DownloadFile starts it and blocks
 * until it finishes while a background loop polls the request and sends percent and speed
 * messages. The result is then checked for a usable local file. Each failure path sends an error
 * message, logs and throws DownloadFailedException, which Execute records on the OIP timer and
 * passes to OnError; Abort cancels the request held in a shared field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using ValteMex.Administration.Common.Exceptions.Download;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session.Executors;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Utils.Extensions;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Downloader;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Utils.Extensions;
using SystemInterface.IO;
using ValteMex.Administration.Common.OIP;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    internal class DownloadExecutor : ExecutorBase
    {
        #region Fields

        /// <summary>
        /// The placeholders take the product name and the display version; SendProgressMessage uses
        /// this format only when the display version is not blank.
        /// </summary>
        protected const string DownloadingMessageLong = "Downloading installers for: {0}, {1}";

        protected const string DownloadingMessageShort = "Downloading installers for: {0}";

        private readonly IDownloadRequestFactory factory;

        private readonly IDownloadExecutorOptions downloadOptions;

        private readonly IFile file;

        private readonly ILogger log;

        private readonly IScheduler rxScheduler;

        private readonly IInstallMessageNotifierFactory messageNotifierFactory;

        /// <summary>
        /// Assigned in DoDownload and read by Abort and the progress loop; it stays null until a
        /// subscription reaches DoDownload, so an Abort before that does nothing.
        /// </summary>
        private IDownloadRequest downloadRequest;

        /// <summary>
        /// Keeps the ObserveDownloadProgress loop running; it is set by
        /// StartObserveDownloadProgress and cleared in the finally block of DownloadFile, so the
        /// loop ends once the download has either succeeded or thrown.
        /// </summary>
        private bool observeProgress;

        private readonly object observeProgressSynchronizer;

        /// <summary>
        /// A single timer per executor: DoDownload starts it, and it is stopped either on the
        /// success branch or in SendOipErrorEvent after a failure.
        /// </summary>
        private readonly IOipTimer overallDownloadTimer;

        #endregion

        #region Constructors

        /// <summary>
        /// The logger factory is called with the runtime type, so log entries name the concrete
        /// executor class.
        /// </summary>
        public DownloadExecutor(InstallChainItem item, IDownloadRequestFactory downloadFactory, IDownloadExecutorOptions downloadOptions, ITranslator translator, IFile file, Func<Type, ILogger> loggerFactory, IScheduler rxScheduler, IInstallMessageNotifierFactory messageNotifierFactory, IOipTimerFactory oipTimerFactory)
            : base(translator, item)
        {
            Require.NotNull(item, "item");
            Require.NotNull(downloadFactory, "downloadFactory");
            Require.NotNull(downloadOptions, "downloadOptions");
            Require.NotNull(translator, "translator");
            Require.NotNull(file, "file");
            Require.NotNull(loggerFactory, "loggerFactory");
            Require.NotNull(rxScheduler, "rxScheduler");
            Require.NotNull(messageNotifierFactory, "messageNotifierFactory");
            Require.NotNull(oipTimerFactory, "oipTimerFactory");

            this.rxScheduler = rxScheduler;
            this.messageNotifierFactory = messageNotifierFactory;
            factory = downloadFactory;
            this.downloadOptions = downloadOptions;
            this.file = file;
            log = loggerFactory(GetType());

            this.observeProgressSynchronizer = new object();

            this.overallDownloadTimer = oipTimerFactory.Create();
        }

        #endregion

        #region Overrides of ExecutorBase

        /// <summary>
        /// Nothing runs until Connect is called on the connectable observable that Publish returns;
        /// the body then runs on rxScheduler. The notifier is created first because every Send
        /// method requires it. Subscribers see either OnCompleted or a single OnError carrying the
        /// DownloadFailedException or another exception. The returned disposable only logs and does
        /// not stop a running download.
        /// </summary>
        public override IConnectableObservable<ValteMex.Administration.InstallExecutor.InstallMessages.InstallExecutorMessage> Execute()
        {
            return Observable.Create<ValteMex.Administration.InstallExecutor.InstallMessages.InstallExecutorMessage>(state =>
            {
                messageNotifier = this.messageNotifierFactory.CreateNotifier(InstallExecutorType.Downloader, state);
                try
                {
                    DoDownload();
                    state.OnCompleted();
                }
                catch (Exception ex)
                {
                    this.SendOipErrorEvent(ex.Message);

                    state.OnError(ex);
                }
                return Disposable.Create(() => log.Debug("Download executor has unsubscribed"));
            }).SubscribeOn(rxScheduler).Publish();
        }

        /// <summary>
        /// This has an effect only after DoDownload has stored a request.
        /// </summary>
        public override void Abort()
        {
            if (downloadRequest != null)
            {
                downloadRequest.Cancel();
            }
        }

        #endregion

        /// <summary>
        /// The timer starts before any work, so the elapsed time reported at the end covers
        /// building the request, the transfer and the local-file checks.
        /// </summary>
        private void DoDownload()
        {
            overallDownloadTimer.Start();
            
            // Sends 0 % at 0 B/s before the request exists, so the item shows as started before
            // the first progress poll.
            SendProgressMessage(0, 0);

            // This local variable hides the field of the same name; only ForceDownload is copied
            // from the injected options into the request options.
            var downloadOptions = new DownloadOptions() { ForceDownload = this.downloadOptions.ForceDownload, };

            downloadRequest = factory.BuildDownloadRequest(downloadOptions, Item.ToDownloadResource());

            var result = DownloadFile();
            // Any status other than Succeeded goes to HandleCantDownloadFile, which throws, so the
            // 100 % message below is sent only after a success.
            if (result.Status == ValteMex.Administration.Contract.ProgressStatus.Succeeded)
            {
                HandleAfterDownloadProblems(result);
                overallDownloadTimer.Stop(
                    OipStrings.InstallationHeader,
                    string.Format(OipStrings.PackageDownloadSucceed,
                    Item.InstallerRepository,
                    overallDownloadTimer.GetElapsedTime().TotalSeconds),
                    operationSucceeded: true);
                // This line is reached only when HandleAfterDownloadProblems returned without
                // throwing, meaning a local file was found.
                SendProgressMessage(100, 0);
            }
            else
            {
                HandleCantDownloadFile();
            }
        }

        /// <summary>
        /// Picks the first location that is not blank. For example, locations ["",
        /// "C:\\pkg\\setup.exe"] give C:\\pkg\\setup.exe. If none is usable, HandleDownloadFailed
        /// throws, so the Exists check only ever sees a non-blank path.
        /// </summary>
        private void HandleAfterDownloadProblems(DownloadResult result)
        {
            string localInstallerFile = result.InstallerLocations.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x));

            if (string.IsNullOrWhiteSpace(localInstallerFile)) // local installer file not specified -> download failed
            {
                HandleDownloadFailed();
            }

            if (!file.Exists(localInstallerFile)) // the downloadig status is success, but the file does not exist locally
            {
                HandleFileDoesntExistLocally(localInstallerFile);
            }
        }

        /// <summary>
        /// Like the other two Handle methods, it sends a user-facing error, logs and throws; the
        /// exception reaches the catch block in Execute.
        /// </summary>
        private void HandleCantDownloadFile()
        {
            SendCantDownloadFileMessage(Item.InstallerRepository);
            string message = string.Format("Can't download file {0}.", Item.InstallerRepository.AbsoluteUri);
            log.Error(message);
            throw new DownloadFailedException(message);
        }

        private void HandleFileDoesntExistLocally(string localInstallerFile)
        {
            SendErrorFileNotFoundMessage(Item.InstallerRepository);
            string message = string.Format("Downloaded file {0} is not accessible on path {1}.", Item.InstallerRepository.AbsoluteUri, localInstallerFile);
            log.Error(message);
            throw new DownloadFailedException(message);
        }

        private void HandleDownloadFailed()
        {
            this.SendCantDownloadFileMessage(Item.InstallerRepository);
            string message = string.Format("Unable to download url: {0}", Item.InstallerRepository.AbsoluteUri);
            log.Error(message);
            throw new DownloadFailedException(message);
        }

        /// <summary>
        /// The progress observer starts before Start so that early progress changes are seen. The
        /// finally block stops it whether WaitForCompletion returns or throws.
        /// </summary>
        private DownloadResult DownloadFile()
        {
            log.DebugFormat("Downloading: {0}", Item.InstallerRepository.AbsoluteUri);
            StartObserveDownloadProgress();
            try
            {
                log.DebugFormat(
                    "Starting download of file {0} in version {1} for install executor",
                    Item.InstallerRepository.AbsoluteUri,
                    Item.ProductVersion);
                this.downloadRequest.Start();

                var downloadResult = downloadRequest.WaitForCompletion();

                log.DebugFormat(
                    "Download of file {0} for install executor finished",
                    Item.InstallerRepository.AbsoluteUri);

                return downloadResult;
            }
            catch (Exception ex)
            {
                // Unwraps nested AggregateExceptions down to the innermost cause so that the
                // message comparison and the error text use it; for example,
                // Aggregate(Aggregate(IOException)) yields the IOException.
                while (ex is AggregateException && ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }

                log.Error(string.Format("Download of file {0} in version {1} failed", Item.InstallerRepository.AbsoluteUri, Item.ProductVersion), ex);
                string errorMessage;
                // The dedicated translated text is used only when the source is the internet or
                // downloading is forced, and the exception message matches that exact sentence
                // ignoring case. Every other failure gets the generic text with the URI and the
                // cause's message.
                if ((Item.InstallerSource == InstallerSource.Internet || this.downloadOptions.ForceDownload) && StringExtension.EqualsIgnoreCase(ex.Message, "Installation files for ValteMex Platform are not available locally. Connect to the Internet to download the files automatically or use the offline installer."))
                {
                    errorMessage = translator.Translate("Installation files for ValteMex Platform are not available locally. Connect to the Internet to download the files automatically or use the offline installer.");
                }
                else
                {
                    errorMessage = translator.Translate("Can't download file {0}, because of {1}", Item.InstallerRepository, ex.Message);
                }
                // The user message is sent before throwing, and the exception carries the same
                // text with the unwrapped cause as its inner exception.
                SendCantDownloadFileMessage(Item.InstallerRepository, errorMessage);
                throw new DownloadFailedException(errorMessage, ex);
            }
            finally
            {
                StopObserveDownloadProgress();
                log.DebugFormat("Progress observer of file {0} for install executor stopped", Item.InstallerRepository.AbsoluteUri);
            }
        }

        /// <summary>
        /// Stops the shared timer as failed, with the repository, the error text and the elapsed
        /// seconds; only the catch block in Execute calls it.
        /// </summary>
        private void SendOipErrorEvent(string errorMessage)
        {
            overallDownloadTimer.Stop(
                    OipStrings.InstallationHeader,
                    string.Format(OipStrings.PackageDownloadFailed,
                                  this.Item.InstallerRepository, errorMessage,
                                  this.overallDownloadTimer.GetElapsedTime().TotalSeconds),
                                  operationSucceeded: false);
        }

        private void SendProgressMessage(int progressPercent, long downloadedBytesPerSecond)
        {
            Require.NotNull(messageNotifier, "messageNotifier");

            string mainMessage = string.IsNullOrWhiteSpace(Item.ProductDisplayVersion)
                                  ? translator.Translate(DownloadingMessageShort, Item.ProductName)
                                  : translator.Translate(DownloadingMessageLong, Item.ProductName, Item.ProductDisplayVersion);
            
            // The formatted speed is appended to the main text and also passed separately, so the
            // notifier receives it in both forms.
            string downloadSpeed = new DownloadSpeed(downloadedBytesPerSecond).ToString();

            mainMessage += ", " + downloadSpeed;

            messageNotifier.SendProgressMessage(progressPercent, mainMessage, downloadSpeed);
        }

        private void SendCantDownloadFileMessage(Uri fileUri, string message = null)
        {
            Require.NotNull(messageNotifier, "messageNotifier");

            string fileName = Path.GetFileName(fileUri.LocalPath);

            if (string.IsNullOrWhiteSpace(message))
            {
                message = translator.Translate("Can't download file {0}", fileName);
            }

            var replacements = new Dictionary<string, object> { 
                            { "filename", fileName } 
                        };

            this.log.Warn(message);

            messageNotifier.SendInstallMessage(InstallExecutorEventType.Error, 
                                                message, 
                                                replacements);
        }

        /// <summary>
        /// Has the same shape as SendCantDownloadFileMessage but does not log, because its caller
        /// logs the full message.
        /// </summary>
        private void SendErrorFileNotFoundMessage(Uri fileUri)
        {
            Require.NotNull(messageNotifier, "messageNotifier");

            string fileName = Path.GetFileName(fileUri.LocalPath);
            string message = translator.Translate("Dowloaded file '{0}' is not accessible localy.", fileName);

            var replacements = new Dictionary<string, object> { 
                            { "filename", fileName } 
                        };

            messageNotifier.SendInstallMessage(InstallExecutorEventType.Error,
                                                message,
                                                replacements);
        }

        /// <summary>
        /// Every DownloadingReportFrequencyInMilliseconds it checks the request and reports only
        /// when the percent has changed. Speed is the bytes added since the last report divided by
        /// the seconds since then; for example, 5,000,000 more bytes over 2.5 s gives 2,000,000
        /// B/s. The stopwatch restarts after each report.
        /// </summary>
        private async Task ObserveDownloadProgress()
        {
            int currentProgress = 0;
            long currentDownloadedSize = 0;

            var downloadingTime = Stopwatch.StartNew();

            while (observeProgress)
            {
                await Task.Delay(downloadOptions.DownloadingReportFrequencyInMilliseconds);

                // DownloadProgress can be null until the request reports for the first time; those
                // polls send nothing.
                if (downloadRequest.DownloadProgress != null && currentProgress != downloadRequest.DownloadProgress.Percent)
                {
                    currentProgress = (int)downloadRequest.DownloadProgress.Percent;

                    long downloadedBytesPerSecond = (long)((downloadRequest.DownloadProgress.DownloadedSize - currentDownloadedSize) / downloadingTime.Elapsed.TotalSeconds);

                    downloadingTime.Restart();

                    currentDownloadedSize = downloadRequest.DownloadProgress.DownloadedSize;

                    SendProgressMessage(currentProgress, downloadedBytesPerSecond);
                }
            }

            downloadingTime.Stop();
        }

        private void StartObserveDownloadProgress()
        {
            // The flag is set here, before the task starts, so a stop that comes before the task
            // runs still ends its loop, and a second call while a loop runs starts none.
            if (!observeProgress)
            {
                lock (observeProgressSynchronizer)
                {
                    observeProgress = true;
                }

                // The returned task is not kept, so the loop runs on its own and ends only when
                // StopObserveDownloadProgress clears the flag.
                Task.Factory.StartNew(() => ObserveDownloadProgress());
            }
        }

        /// <summary>
        /// Called from the finally block of DownloadFile on both success and failure.
        /// </summary>
        private void StopObserveDownloadProgress()
        {
            lock (observeProgressSynchronizer)
            {
                observeProgress = false;
            }
        }
    }
}
