/*
 * Runs one MSI package from the install chain on an Rx scheduler and reports its progress and
 * outcome as install executor messages. Subscribing to the observable from Execute verifies the
 * downloaded file's checksum, asks the install condition whether the package should be installed,
 * waits out any other running installation, then builds a command line and hands the package to
 * the Windows Installer wrapper. Installer UI records go to a message processor created for each
 * subscription, and its reboot event feeds the flag that IsRebootRequired reads. Outcomes are
 * reported through the notifier and as OIP timer stops and events, and an already installed
 * version also counts as success.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;

using Microsoft.Deployment.WindowsInstaller;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.Utils.Extensions;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.System;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    using InstallChainItem = ValteMex.Administration.Common.ObjectModel.InstallChainItem;
    using ILogger = Contract.Logger.ILogger;

    /// <summary>
    /// The notifier and message processor are assigned when the observable from Execute is
    /// subscribed, so Abort and every install step depend on that subscription having happened.
    /// </summary>
    internal class MsiExecutor : ExecutorBase
    {
        private readonly IMsiInstallCondition installCondition;
        private readonly InstallProgressCounter progressCounter;
        private readonly ILogger log;
        private readonly IScheduler rxScheduler;
        private readonly IInstallMessageNotifierFactory messageNotifierFactory;
        private readonly IInstallerVariablesStore installerVariablesStore;
        private readonly IChecksumVerifier checksumVerifier;
        private readonly string localFilePath;
        private readonly IOipTimer overallInstallTimer;
        private readonly IOipHandler oipHandler;
        private readonly ILogFilePathProvider logFilePathProvider;
        private readonly IOptions options;
        private readonly IInstallationSession installationSession;
        private readonly IMsiHasEmbededTransformQuery msiHasEmbededTransformQuery;
        private readonly IInstallMessageProcessorFactory installMessageProcessorFactory;
        private readonly IMsiInfoReader msiInfoReader;
        private readonly IWindowsInstaller windowsInstaller;
        private readonly IAwaiter awaiter;
        private IInstallMessageProcessor messageProcessor;

        public MsiExecutor(InstallChainItem item, ITranslator translator, IInstallerVariablesStore installerVariablesStore, IMsiInstallCondition installCondition,
            Func<Type, ILogger> loggerFactory, IScheduler rxScheduler,
            IInstallMessageNotifierFactory messageNotifierFactory,
            IInstallerPathsProvider installerPathsProvider, IOipTimerFactory oipTimerFactory, IChecksumVerifier checksumVerifier,
            IOipHandler oipHandler,
            ILogFilePathProvider logFilePathProvider, IOptions options, IInstallationSession installationSession,
            IMsiHasEmbededTransformQuery msiHasEmbededTransformQuery,
            IInstallMessageProcessorFactory installMessageProcessorFactory,
            IMsiInfoReader msiInfoReader,
            IWindowsInstaller windowsInstaller,
            IAwaiter awaiter)
            : base(translator, item)
        {
            Require.NotNull(item, "item");
            Require.NotNull(loggerFactory, "loggerFactory");
            Require.NotNull(installCondition, "installCondition");
            Require.NotNull(rxScheduler, nameof(rxScheduler));
            Require.NotNull(messageNotifierFactory, nameof(messageNotifierFactory));
            Require.NotNull(installerVariablesStore, nameof(installerVariablesStore));
            Require.NotNull(installerPathsProvider, nameof(installerPathsProvider));
            Require.NotNull(oipTimerFactory, nameof(oipTimerFactory));
            Require.NotNull(checksumVerifier, nameof(checksumVerifier));
            Require.NotNull(oipHandler, nameof(oipHandler));
            Require.NotNull(options, nameof(options));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(msiHasEmbededTransformQuery, nameof(msiHasEmbededTransformQuery));
            Require.NotNull(installMessageProcessorFactory, nameof(installMessageProcessorFactory));
            Require.NotNull(windowsInstaller, nameof(windowsInstaller));
            Require.NotNull(logFilePathProvider, nameof(logFilePathProvider));
            Require.NotNull(awaiter, nameof(awaiter));

            // The logger is created for the runtime type, so a subclass logs under its own type.
            this.log = loggerFactory.Invoke(GetType());
            this.installCondition = installCondition;
            this.rxScheduler = rxScheduler;
            this.messageNotifierFactory = messageNotifierFactory;
            this.installerVariablesStore = installerVariablesStore;
            this.checksumVerifier = checksumVerifier;
            this.oipHandler = oipHandler;
            this.logFilePathProvider = logFilePathProvider;
            this.options = options;
            this.installationSession = installationSession;
            this.msiHasEmbededTransformQuery = msiHasEmbededTransformQuery;
            this.installMessageProcessorFactory = installMessageProcessorFactory;
            this.msiInfoReader = msiInfoReader;
            this.windowsInstaller = windowsInstaller;
            this.awaiter = awaiter;

            // The local path is worked out once here, and every later checksum check, condition
            // check, install and MSI read uses this same localFilePath.
            this.progressCounter = new InstallProgressCounter(installationSession.InstallationWorkflowType);
            this.localFilePath = installerPathsProvider.TransformToLocalInstallersPath(Item.ToDownloadResource());
            this.overallInstallTimer = oipTimerFactory.Create();

            // Sets the process-wide verbose MSI logging setting when the executor is built, before
            // SetupLogFile enables the MSI log with Settings.LogModes.
            Settings.UseVerboseMsiLogging = options.LogMsiVerbose;
        }

        /// <summary>
        /// Nothing runs until the returned observable is connected. SubscribeOn moves the whole
        /// install onto rxScheduler, because the install runs synchronously inside the subscribe
        /// delegate, and Publish shares that single run with every subscriber.
        /// </summary>
        public override IConnectableObservable<InstallMessages.InstallExecutorMessage> Execute()
        {
            return Observable.Create<InstallMessages.InstallExecutorMessage>(
                observer =>
                {
                    this.messageNotifier = messageNotifierFactory.CreateNotifier(InstallMessages.InstallExecutorType.MsiExecutor, observer);

                    this.messageProcessor = this.installMessageProcessorFactory.CreateProcessor(this.messageNotifier, this.progressCounter, this.oipHandler, Item);
                    // With this subscription, reboot messages seen during the install set the
                    // wrapper's RebootRequiredMessageAppeared flag, which IsRebootRequired checks
                    // after InstallProduct. The handler is removed again before completion.
                    this.messageProcessor.OnRebootRequiredMessageAppeared += this.windowsInstaller.SetRebootRequiredMessageAppeared;

                    if (IsInstallerChecksumValid())
                    {
                        this.log.Debug(string.Format("Checksum verification succeed for product {0}, file: '{1}'. The execution continues.", Item.ProductName, this.localFilePath));
                        this.DoInstall();
                    }
                    else
                    {
                        this.log.Warn(string.Format("Checksum verification failed for product {0}, file: '{1}'. The execution will fail. Re-try needed.", Item.ProductName, this.localFilePath));
                        // A failed checksum throws nothing: a failed message is sent with a null
                        // second argument and the sequence still completes normally.
                        this.messageNotifier.SendInstallationFailedMessage(Item, null);
                    }

                    this.messageProcessor.OnRebootRequiredMessageAppeared -= this.windowsInstaller.SetRebootRequiredMessageAppeared;

                    // This is reached only when DoInstall returns normally. An exception rethrown
                    // by ExecuteInstallation leaves the delegate before this point.
                    observer.OnCompleted();

                    // The returned disposable only logs, so unsubscribing does not touch a running
                    // install. Abort is the separate path, and it sets the processor's Cancel
                    // flag.
                    return Disposable.Create(() =>
                    {
                        log.Debug("MSI executor has unsubscribed");
                    });
                }
            ).SubscribeOn(rxScheduler).Publish();
        }

        public override void Abort()
        {
            // This only sets a flag on the processor of the current run, so it requires that the
            // observable from Execute has already been subscribed.
            this.messageProcessor.Cancel = true;
        }

        private bool IsInstallerChecksumValid()
        {
            var checksum = Item.InstallerChecksum;
            var filePath = localFilePath;
            // Compares the file at localFilePath with the checksum recorded on the chain item.
            return checksumVerifier.IsChecksumCorrect(filePath, checksum);
        }

        private void DoInstall()
        {
            oipHandler.SendEvent(OipStrings.InstallationHeader, OipStrings.MsiInstallMethodCalled, true, false);

            // When the condition refuses the package, the item is still reported with a success
            // message and no install is attempted.
            if (this.installCondition.CanBeInstalled(localFilePath, Item.InstallerUpgradeCode))
            {
                // Waits while EnvironmentUtils reports another installation in progress, passing a
                // 30-second interval and a count of 2. No result of this call is checked, so the
                // install is attempted once it returns.
                awaiter.AwaitIfTrueAndRetry(EnvironmentUtils.IsAnotherInstallationRunning, TimeSpan.FromSeconds(30), 2);
                ExecuteInstallation();
            }
            else
            {
                log.Info(string.Format("The same or newer version of {0} is already installed. Skipping installation of this version.", Item.InstallerRepository.LocalPath));
                messageNotifier.SendInstallationSuccessMessage(Item);
            }
        }

        private void ExecuteInstallation()
        {
            // The timer started here is stopped by SendOipSuccessEvent or SendOipErrorEvent,
            // depending on the outcome.
            this.overallInstallTimer.Start();
            try
            {
                string commandLineTailParams = PrepareInstallation();
                if (options.Pseudolocales)
                    commandLineTailParams = $"{commandLineTailParams} PSEUDOLOCALES=TRUE";
                // The parts come in this order: the processed item command line, optional
                // PSEUDOLOCALES, then REBOOT=ReallySuppress and any transform. For example,
                // ADDLOCAL=ALL with pseudolocales on and locale de-DE with an embedded de-de.mst
                // gives "ADDLOCAL=ALL PSEUDOLOCALES=TRUE REBOOT=ReallySuppress
                // TRANSFORMS=:de-de.mst". Suppressing the reboot leaves reboot detection to
                // IsRebootRequired.
                commandLineTailParams = commandLineTailParams + " REBOOT=ReallySuppress" + GetTransformsString(localFilePath, installationSession.ProductsLocale);

                InstallProduct(commandLineTailParams);

                SendOipSuccessEvent();
            }
            catch (InstallCanceledException ex)
            {
                // This catch must come before the InstallerException one, because
                // InstallCanceledException derives from it. A cancel with any code other than 1638
                // is logged and not rethrown.
                SendOipErrorEvent(ex);
                SendOipMsiErrorCode(ex);
                // Error code 1638 is turned into a success by
                // HandleAnotherVersionAlreadyInstalledError, and the method then returns without
                // logging an error.
                if (HandleAnotherVersionAlreadyInstalledError(ex))
                {
                    return;
                }
                log.Error(string.Format("Installer Canceled Exception. Error Record: {0} - Error Code: {1}", ex.GetErrorRecord(), ex.ErrorCode));
            }
            catch (InstallerException ex)
            {
                SendOipErrorEvent(ex);
                SendOipMsiErrorCode(ex);
                if (HandleAnotherVersionAlreadyInstalledError(ex))
                {
                    return;
                }
                log.Error(string.Format("Installer Exception. Error Record: {0} - Error Code: {1}", ex.GetErrorRecord(), ex.ErrorCode));
                throw;
            }
            catch (Exception ex)
            {
                // Within this method, a failed message is sent only for exceptions that are not
                // installer exceptions, and the exception is then rethrown.
                messageNotifier.SendInstallationFailedMessage(Item, null);
                log.Error(string.Format("Unhandled Installation Exception. Error: {0}", ex));
                SendOipErrorEvent(ex);
                throw;
            }
        }

        private string GetTransformsString(string installerPath, string locale)
        {
            // Locales that begin with "en" get no transform. StartsWith(string) is case-sensitive
            // and culture-sensitive, so "EN-us" still looks for a transform, and a null locale
            // throws here.
            if (locale.StartsWith("en"))
            {
                return string.Empty;
            }

            // For example, locale de-DE gives de-de.mst. The leading colon in the returned text
            // tells Windows Installer that the transform is stored inside the package rather than
            // in a separate file.
            var transformName = locale.ToLowerInvariant() + ".mst";
            log.Debug("Checking '" + transformName + "' transform for installer '" + installerPath + "'");
            // When the package has no matching storage, or reading the package fails, no
            // TRANSFORMS property is added.
            if (!this.msiHasEmbededTransformQuery.HasEmbededTransform(installerPath, transformName))
            {
                return String.Empty;
            }
            return string.Format(" TRANSFORMS=:{0}", transformName);
        }

        private string PrepareInstallation()
        {
            // These flags choose which installer messages reach the external UI handler set below,
            // and so reach the message processor.
            InstallLogModes logmode = InstallLogModes.FatalExit | InstallLogModes.Error | InstallLogModes.Warning | InstallLogModes.User
                | InstallLogModes.Info | InstallLogModes.ResolveSource | InstallLogModes.OutOfDiskSpace | InstallLogModes.ActionStart
                | InstallLogModes.ActionData | InstallLogModes.CommonData | InstallLogModes.Progress | InstallLogModes.Initialize
                | InstallLogModes.Terminate | InstallLogModes.ShowDialog;
            if (!Item.SkipFilesInUseDialog)
            {
                // Files-in-use messages reach the processor only when the item does not ask to
                // skip that dialog.
                logmode |= InstallLogModes.FilesInUse | InstallLogModes.RMFilesInUse;
            }
            else
            {
                log.Debug(@"SkipFilesInUseDialog property is set to True. Skipping flags : RMFilesInUse, FilesInUse for " + Item.ProductId);
            }

            // The install receives the variable-substituted command line, not the raw one.
            var commandLineProcessed = installerVariablesStore.ReplaceVariables(Item.CommandLine);
            log.Info(string.Format("Environment context applied to command line ... Before [{0}] -> After[{1}]", Item.CommandLine, commandLineProcessed));

            windowsInstaller.SetInternalUI(InstallUIOptions.Basic | InstallUIOptions.UacOnly);  // mandatory to load messages
            var externalUIHandler = new ExternalUIRecordHandler(messageProcessor.ProcessMessages);
            // The handler forwards each selected record to messageProcessor.ProcessMessages, so
            // the processor must already exist; Execute creates it before DoInstall.
            windowsInstaller.SetExternalUI(externalUIHandler, logmode);

            // Logging is enabled after the UI setup and before InstallProduct, so the log covers
            // the install call.
            SetupLogFile();

            return commandLineProcessed;
        }

        private void InstallProduct(string commandLine)
        {
            messageNotifier.SendInstallationStartMessage(Item);

            // This reads the package file's own product version, not the installed product's
            // version, and uses it only for the log line below.
            var installedProductMsiVersion = ReadMsiVersion();

            log.Info(string.Format("Installing {0} ({1}) in version {2} (MSI version = {3})", localFilePath, commandLine, Item.ProductVersion, installedProductMsiVersion));
            oipHandler.SendEvent(string.Empty, string.Format(OipStrings.MsiInstallStarting, Item.InstallerName, localFilePath), true, false);

            // Reboot state is read before and after the install so that only a newly caused reboot
            // is reported. If it is false before and true after, the reboot message is sent and
            // the session flag is set. If it is already true before, nothing more is sent.
            bool rebootState = IsRebootRequired();
            
            windowsInstaller.InstallProduct(localFilePath, commandLine);
            
            bool isRebootRequiredAfterInstall = IsRebootRequired();
            var isRebootNeeded = !rebootState && isRebootRequiredAfterInstall;
            if (isRebootNeeded)
            {
                log.Info("This is the first installation in chain that will require a reboot.");
                messageNotifier.SendRebootRequiredMessage();
                installationSession.RebootRequired = true;
            }

            // Success is reported after any reboot message, whether or not a reboot is now
            // pending.
            messageNotifier.SendInstallationSuccessMessage(Item);
            
        }

        private Version ReadMsiVersion()
        {
            var installedProductInformation = msiInfoReader.GetMsiInfo(localFilePath);
            return installedProductInformation.ProductVersion;
        }

        private bool IsRebootRequired()
        {
            // Combines the flag set by the processor's reboot event with the wrapper's own
            // RebootRequired and RebootInitiated states.
            return windowsInstaller.RebootRequiredMessageAppeared || windowsInstaller.RebootRequired || windowsInstaller.RebootInitiated;
        }

        private bool HandleAnotherVersionAlreadyInstalledError(InstallerException ex)
        {
            // 1638 is the only installer error code treated as success: the item is reported as
            // installed and the OIP timer is stopped with the success text.
            if (ex.ErrorCode == 1638)
            {
                log.Info(string.Format("Another version of {0} v{1} is already installed. Skipping installation of this version.", Item.ProductName, Item.ProductVersion));
                messageNotifier.SendInstallationSuccessMessage(Item);
                SendOipSuccessEvent();
                return true;
            }
            return false;
        }

        private void SendOipSuccessEvent()
        {
            overallInstallTimer.Stop(OipStrings.InstallationHeader, OipStrings.MsiInstallSuccess, true);
        }

        private void SendOipErrorEvent(Exception ex)
        {
            // The exception message is formatted into the OIP error text, and the timer is stopped
            // with false.
            overallInstallTimer.Stop(OipStrings.InstallationHeader, string.Format(OipStrings.MsiInstallException, ex.Message), false);
        }

        private void SendOipMsiErrorCode(InstallerException ex)
        {
            oipHandler.SendEvent(OipStrings.InstallationHeader, string.Format(OipStrings.MsiErrorCode, ex.ErrorCode), false, false);
        }

        private void SetupLogFile()
        {
            var msiLogPath = logFilePathProvider.GetPath(this.log, Item.InstallerRepository.LocalPath);
            // Passes Settings.LogModes and the item-specific path, with true and the negation of
            // LogMsiVerbose as the last two arguments.
            windowsInstaller.EnableLog(Settings.LogModes, msiLogPath, true, !options.LogMsiVerbose);
        }
    }
}
