/*
 * Copies one file from the local installers location into an sbom subfolder of the current install
 * path and reports progress through an install message notifier. Execute wraps the copy in an
 * observable that runs on the injected scheduler. When the observable is subscribed, it creates
 * the notifier, runs DoCopy synchronously and then completes the observer. DoCopy times the whole
 * operation with one timer. It skips the copy with a warning when the source is absent, refreshes
 * the session configuration before reading its install path, and creates the destination folder
 * when needed. An existing destination file is overwritten.
 */
namespace ValteMex.Administration.InstallExecutor.Executors
{
    using System;
    using System.IO;
    using System.Reactive.Concurrency;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;

    using ValteMex.Administration.Common.Installer;
    using ValteMex.Administration.Common.ObjectModel;
    using ValteMex.Administration.Common.OIP;
    using ValteMex.Administration.Common.Utils.Extensions;
    using ValteMex.Administration.Contract.Installer.i18n;
    using ValteMex.Administration.Contract.Installer.Session;
    using ValteMex.Administration.InstallExecutor.InstallMessages;
    using ValteMex.Administration.Contract.Logger;
    using ValteMex.Administration.Contract.Utils;
    using SystemInterface.IO;

    /// <summary>
    /// The SBOM copy executor.
    /// </summary>
    public class SbomCopyExecutor : ExecutorBase
    {
        public static string SbomFilesPrefix = "hco-bin.spdx";
        /// <summary>
        /// DoCopy joins this name to the refreshed install path, so an install path of C:\App gives
        /// the destination folder C:\App\sbom.
        /// </summary>
        public static string SbomFolderName = "sbom";
        private readonly IInstallationSession installationSession;
        private readonly IFile file;
        private readonly IDirectory directory;
        private readonly IInstallerPathsProvider installerPathsProvider;
        private readonly IScheduler scheduler;

        private readonly IInstallMessageNotifierFactory messageNotifierFactory;
        private readonly ILogger logger;
        /// <summary>
        /// One timer per executor instance. DoCopy starts it and stops it on both the
        /// missing-source return and the success return, and the elapsed seconds it reports go into
        /// the stop message.
        /// </summary>
        private readonly IOipTimer overallCopyTimer;

        /// <summary>
        /// Initializes a new instance of the <see cref="SbomCopyExecutor"/> class.
        /// </summary>
        /// <param name="installChainItem">
        /// The install chain item.
        /// </param>
        /// <param name="file">
        /// The file.
        /// </param>
        /// <param name="directory">
        /// The directory.
        /// </param>
        /// <param name="installerPathsProvider">
        /// The installer paths provider.
        /// </param>
        /// <param name="translator">
        /// The translator.
        /// </param>
        /// <param name="scheduler">
        /// The scheduler.
        /// </param>
        /// <param name="messageNotifierFactory">
        /// The message notifier factory.
        /// </param>
        /// <param name="installationSession">
        /// The installation session.
        /// </param>
        /// <param name="loggerFactory">
        /// The logger factory.
        /// </param>
        /// <param name="oipTimerFactory">
        /// The OIP timer factory.
        /// </param>
        public SbomCopyExecutor(InstallChainItem installChainItem, IFile file, IDirectory directory, IInstallerPathsProvider installerPathsProvider, ITranslator translator, IScheduler scheduler, IInstallMessageNotifierFactory messageNotifierFactory,  IInstallationSession installationSession, Func<Type, ILogger> loggerFactory, IOipTimerFactory oipTimerFactory)
            : base(translator, installChainItem)
        {
            // The translator and installChainItem are checked here even though they have already
            // been handed to the base constructor.
            Require.NotNull(installChainItem, "installChainItem");
            Require.NotNull(file, "file");
            Require.NotNull(directory, "directory");
            Require.NotNull(installerPathsProvider, "installerPathsProvider");
            Require.NotNull(translator, "translator");
            Require.NotNull(scheduler, "scheduler");
            Require.NotNull(messageNotifierFactory, "messageNotifierFactory");
            Require.NotNull(loggerFactory, "loggerFactory");
            Require.NotNull(oipTimerFactory, "oipTimerFactory");
            Require.NotNull(installationSession, "installationSession");

            this.file = file;
            this.directory = directory;
            this.installerPathsProvider = installerPathsProvider;
            this.scheduler = scheduler;
            this.messageNotifierFactory = messageNotifierFactory;
            this.installationSession = installationSession;
            // The logger is keyed by the runtime type, so a subclass would log under its own type.
            this.logger = loggerFactory.Invoke(GetType());
            this.overallCopyTimer = oipTimerFactory.Create();
        }

        /// <summary>
        /// Executes the installation.
        /// </summary>
        public override IConnectableObservable<InstallExecutorMessage> Execute()
        {
            // Nothing runs until the published observable is connected. The work runs inside this
            // subscribe callback, so DoCopy has finished before the disposable is returned.
            var observable = Observable.Create<InstallExecutorMessage>(statusObserver =>
            {
                // messageNotifier is an inherited field assigned on each subscription, and DoCopy
                // depends on it being set here before it sends its first progress message.
                messageNotifier = messageNotifierFactory.CreateNotifier(InstallExecutorType.SbomCopy, statusObserver);

                DoCopy();

                // This line is reached only if DoCopy returns without throwing. The missing-source
                // case returns normally, so it also completes.
                statusObserver.OnCompleted();
                return Disposable.Create(() => logger.Debug("SbomCopyExecutor has unsubscribed"));
            });

            // SubscribeOn moves the subscribe callback, and with it the file work, onto the
            // injected scheduler. Publish returns a connectable observable, so callers can attach
            // observers before calling Connect.
            return observable.SubscribeOn(scheduler).Publish();
        }

        /// <summary>
        /// Does abort of the SBOM copy executor.
        /// </summary>
        public override void Abort()
        {
        }

        private void DoCopy()
        {
            overallCopyTimer.Start();

            string installerProductFilePath = Path.GetFileName(Item.InstallerRepository.LocalPath);
            // The source path comes from mapping the chain item's download resource into the local
            // installers path, not from LocalPath itself.
            string sourceSBOMFile = installerPathsProvider.TransformToLocalInstallersPath(Item.ToDownloadResource());

            string globalStatusMessage = translator.Translate("Copying SBOM file from the installers folder to the ValteMex folder") + ": " + installerProductFilePath;
            // Progress is reported only at 0 percent; no later percentage is sent after the copy.
            messageNotifier.SendProgressMessage(0, globalStatusMessage);

            // A missing source is logged as a warning and the timer is stopped with the same
            // message arguments as the success path, so the executor still completes normally.
            if (!file.Exists(sourceSBOMFile))
            {
                logger.Warn($"SBOM file {sourceSBOMFile} does not exist in the installers directory.");

                overallCopyTimer.Stop(OipStrings.InstallationHeader, string.Format(OipStrings.PackageBundleCopySucceed, installerProductFilePath, overallCopyTimer.GetElapsedTime().TotalSeconds));
                return;
            }

            //Refresh for current configuration
            ICurrentOrionConfiguration curOrionConf = this.installationSession.CurrentOrionConfiguration;
            curOrionConf.Refresh();

            string destSbomFolder = Path.Combine(curOrionConf.InstallPath, SbomFolderName);
            // The folder is created only when it is absent.
            if (!directory.Exists(destSbomFolder))
            {
                logger.Info("SBOM folder does not exists. Creating folder: " + destSbomFolder);
                directory.CreateDirectory(destSbomFolder);
            }

            string destSbomFile = Path.Combine(destSbomFolder, installerProductFilePath);
            // This existence check only drives a log line. The copy below passes overwrite true,
            // so an existing file is replaced either way.
            if (file.Exists(destSbomFile))
            {
                logger.Debug("SBOM file " + destSbomFile + " already exists. Replacing with new version");
            }

            file.Copy(sourceSBOMFile, destSbomFile, true);

            // The elapsed seconds are read as an argument before Stop runs, so the figure in the
            // message does not include the stop call itself.
            overallCopyTimer.Stop(OipStrings.InstallationHeader, string.Format(OipStrings.PackageBundleCopySucceed, installerProductFilePath, overallCopyTimer.GetElapsedTime().TotalSeconds));
        }
    }
}
