/*
 * Applies a Windows Installer patch (.msp) for one install chain item and reports progress and
 * outcome as InstallExecutorMessage values. Execute builds a published observable whose
 * subscription runs on the given scheduler. That subscription creates the message notifier and
 * processor, checks the downloaded file's checksum, and asks the install condition whether the
 * patch applies. If it does, it calls the installer with an external UI handler that forwards
 * installer messages to the processor. Outcomes go out through the notifier and as OIP events and
 * timings, and the stream completes after every path that does not throw.
 */
using System;
using System.IO;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Microsoft.Deployment.WindowsInstaller;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.Utils.Extensions;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.Exceptions;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Utils;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    internal class MspExecutor : ExecutorBase
    {
        /// <summary>
        /// Windows Installer error 1638 means another version of the product is already installed;
        /// ExecuteInstallation treats it as a success rather than a failure.
        /// </summary>
        private const int AnotherVersionAlreadyInstalledErrorCode = 1638;

        private readonly IMspInstallCondition installCondition;
        private readonly IInstallMessageProcessorFactory installMessageProcessorFactory;
        private readonly IInstallMessageNotifierFactory messageNotifierFactory;
        private readonly IInstallerVariablesStore installerVariablesStore;
        private readonly ILogger log;
        private readonly IScheduler rxScheduler;
        private readonly string localFilePath;
        private readonly IOipTimer overallInstallTimer;
        private readonly IOipHandler oipHandler;
        private readonly IChecksumVerifier checksumVerifier;
        private readonly InstallProgressCounter progressCounter;
        private readonly IOptions options;
        private readonly IWindowsInstaller windowsInstaller;
        private readonly ILogFilePathProvider logFilePathProvider;
        /// <summary>
        /// Created in Execute's subscription and shared with Abort, which sets its Cancel flag; its
        /// ProcessMessages is the handler given to the installer's external UI.
        /// </summary>
        private IInstallMessageProcessor messageProcessor;

        public MspExecutor(
            InstallChainItem item,
            ITranslator translator,
            IInstallerVariablesStore installerVariablesStore,
            Func<Type, ILogger> loggerFactory,
            IScheduler rxScheduler,
            IInstallMessageNotifierFactory messageNotifierFactory,
            IInstallerPathsProvider installerPathsProvider,
            IOipTimerFactory oipTimerFactory,
            IChecksumVerifier checksumVerifier,
            IOipHandler oipHandler,
            IMspInstallCondition installCondition,
            IInstallMessageProcessorFactory installMessageProcessorFactory,
            IOptions options,
            IWindowsInstaller windowsInstaller,
            ILogFilePathProvider logFilePathProvider)
            : base(translator, item)
        {
            Require.NotNull(item, nameof(item));
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(rxScheduler, nameof(rxScheduler));
            Require.NotNull(messageNotifierFactory, nameof(messageNotifierFactory));
            Require.NotNull(installerVariablesStore, nameof(installerVariablesStore));
            Require.NotNull(installerPathsProvider, nameof(installerPathsProvider));
            Require.NotNull(checksumVerifier, nameof(checksumVerifier));
            Require.NotNull(oipHandler, nameof(oipHandler));
            Require.NotNull(installCondition, nameof(installCondition));
            Require.NotNull(options, nameof(options));
            Require.NotNull(windowsInstaller, nameof(windowsInstaller));
            Require.NotNull(logFilePathProvider, nameof(logFilePathProvider));

            log = loggerFactory(GetType());
            this.rxScheduler = rxScheduler;
            this.messageNotifierFactory = messageNotifierFactory;
            this.installerVariablesStore = installerVariablesStore;
            this.checksumVerifier = checksumVerifier;
            this.oipHandler = oipHandler;
            this.installCondition = installCondition;
            this.installMessageProcessorFactory = installMessageProcessorFactory;
            this.options = options;
            this.windowsInstaller = windowsInstaller;
            this.logFilePathProvider = logFilePathProvider;
            // The local installer path is resolved once here from the item's download resource and
            // reused for the checksum check, the install condition and ApplyPatch.
            localFilePath = installerPathsProvider.TransformToLocalInstallersPath(Item.ToDownloadResource());
            progressCounter = new InstallProgressCounter();
            // One timer spans the whole installation; ExecuteInstallation starts it, and every
            // outcome stops it with a success or error OIP event.
            overallInstallTimer = oipTimerFactory.Create();
        }

        public override IConnectableObservable<InstallExecutorMessage> Execute()
        {
            // Nothing runs until the returned connectable observable is connected; the
            // subscription body then runs on rxScheduler and does all the work synchronously
            // before returning its disposable, so disposing it only writes a debug log.
            return Observable.Create<InstallExecutorMessage>(
                observer =>
                {
                    // The notifier and processor must exist before any install step, since
                    // DoInstall, the catch blocks and the external UI handler all report through
                    // them.
                    messageNotifier = messageNotifierFactory.CreateNotifier(InstallExecutorType.MspExecutor, observer);
                    messageProcessor = installMessageProcessorFactory.CreateProcessor(
                        messageNotifier,
                        progressCounter,
                        oipHandler,
                        Item
                    );

                    // A checksum mismatch sends an installation-failed message but still completes
                    // the stream through OnCompleted rather than OnError.
                    if (IsInstallerChecksumValid())
                    {
                        log.Debug(
                            string.Format("Checksum verification succeed for product {0}, file: '{1}'. The execution continues.", Item.ProductName, localFilePath));
                        DoInstall();
                    }
                    else
                    {
                        log.Warn(
                            string.Format("Checksum verification failed for product {0}, file: '{1}'. The execution will fail. Re-try needed.", Item.ProductName,
                                localFilePath));
                        messageNotifier.SendInstallationFailedMessage(Item, null);
                    }

                    observer.OnCompleted();
                    return Disposable.Create(() => log.Debug("MSP executor has unsubscribed"));
                })
                .SubscribeOn(rxScheduler)
                .Publish();
        }

        public override void Abort()
        {
            // Sets Cancel on the processor created in Execute; that processor is the external UI
            // handler the installer calls while ApplyPatch runs.
            messageProcessor.Cancel = true;
        }

        private bool IsInstallerChecksumValid()
        {
            var expectedChecksum = Item.InstallerChecksum;
            var installerFilePath = localFilePath;
            var isChecksumCorrect = checksumVerifier.IsChecksumCorrect(installerFilePath, expectedChecksum);
            return isChecksumCorrect;
        }

        private void DoInstall()
        {
            // The 'install method called' OIP event is sent before the condition check, so it is
            // recorded even when the patch is skipped.
            oipHandler.SendEvent(OipStrings.InstallationHeader, OipStrings.MsiInstallMethodCalled, true, false);

            if (installCondition.CanBeInstalled(Item, localFilePath))
            {
                ExecuteInstallation();
                return;
            }

            // Every false result from CanBeInstalled lands here and is reported as success. That
            // includes an unreadable package, no installed related product, or a verification
            // exception.
            log.Info(
                "The same or newer version of " + Item.InstallerRepository.LocalPath + " is already installed. Skipping installation of this version.");
            messageNotifier.SendInstallationSuccessMessage(Item);
        }

        private void ExecuteInstallation()
        {
            overallInstallTimer.Start();
            try
            {
                string commandLine = installerVariablesStore.ReplaceVariables(Item.CommandLine);
                // REBOOT=ReallySuppress is the standard Windows Installer property that suppresses
                // restarts; it is appended after variable replacement, so it is passed exactly as
                // written.
                commandLine += " REBOOT=ReallySuppress";
                InstallProduct(commandLine);
                SendOipSuccessEvent();
            }
            catch (InstallCanceledException ex)
            {
                // InstallCanceledException derives from InstallerException, so this catch must
                // come before the next one. Unless the code is 1638, the cancel is logged and not
                // rethrown, so the observable still completes.
                SendOipErrorEvent(ex);
                SendOipMspErrorCode(ex);
                if (HandleAnotherVersionAlreadyInstalledError(ex))
                {
                    return;
                }

                log.Error(string.Format("Installer Canceled Exception. Error Record: {0} - Error Code: {1}", ex.GetErrorRecord(), ex.ErrorCode));
            }
            catch (InstallerException ex)
            {
                // A rethrow from this block does not reach the general Exception catch below. For
                // error codes other than 1638, no installation-failed message is sent from here,
                // and the exception propagates out of DoInstall.
                SendOipErrorEvent(ex);
                SendOipMspErrorCode(ex);
                if (HandleAnotherVersionAlreadyInstalledError(ex))
                {
                    return;
                }


                log.Error(string.Format("Installer Exception. Error Record: {0} - Error Code: {1}", ex.GetErrorRecord(), ex.ErrorCode));
                throw;
            }
            catch (Exception ex)
            {
                // Only exceptions that are not InstallerException reach here; they are reported as
                // failed, logged, timed as an error and rethrown.
                messageNotifier.SendInstallationFailedMessage(Item, null);
                log.Error(string.Format("Unhandled Installation Exception. Error: {0}", ex));
                SendOipErrorEvent(ex);
                throw;
            }
        }

        private void InstallProduct(string commandLine)
        {
            // These flags select which installer message types reach the external UI handler
            // registered below.
            var logMode = (
                InstallLogModes.FatalExit
                | InstallLogModes.Error
                | InstallLogModes.Warning
                | InstallLogModes.User
                | InstallLogModes.Info
                | InstallLogModes.ResolveSource
                | InstallLogModes.OutOfDiskSpace
                | InstallLogModes.ActionStart
                | InstallLogModes.ActionData
                | InstallLogModes.CommonData
                | InstallLogModes.Progress
                | InstallLogModes.Initialize
                | InstallLogModes.Terminate
                | InstallLogModes.ShowDialog
            );

            // Files-in-use messages are requested only when the item allows the dialog; with
            // SkipFilesInUseDialog set, the handler never receives FilesInUse or RMFilesInUse
            // messages.
            if (!Item.SkipFilesInUseDialog)
            {
                logMode = logMode
                          | InstallLogModes.FilesInUse
                          | InstallLogModes.RMFilesInUse;
            }
            else
            {
                log.Debug("SkipFilesInUseDialog property is set to True. Skipping flags : RMFilesInUse, FilesInUse for " + Item.ProductId);
            }

            messageNotifier.SendInstallationStartMessage(Item);

            log.Info(string.Format("Installing {0} ({1}) in version {2}", localFilePath, commandLine, Item.ProductVersion));
            oipHandler.SendEvent(
                string.Empty, string.Format(OipStrings.MspInstallStarting, Item.InstallerName, localFilePath), true, false);

            // The internal UI is silenced except for source resolution, leaving the external
            // handler to receive the message types chosen above.
            windowsInstaller.SetInternalUI(InstallUIOptions.Silent | InstallUIOptions.SourceResolutionOnly);

            ExternalUIRecordHandler externalUIHandler = messageProcessor.ProcessMessages;
            windowsInstaller.SetExternalUI(externalUIHandler, logMode);

            // Logging is enabled right before ApplyPatch so the log file covers this patch
            // application.
            SetupLogFile();
            // ApplyPatch reports failure by throwing, so the success message below is sent only
            // when it returns.
            windowsInstaller.ApplyPatch(localFilePath, commandLine);
            log.Debug("Package '" + localFilePath + "' successfully installed.");

            messageNotifier.SendInstallationSuccessMessage(Item);
        }

        private bool HandleAnotherVersionAlreadyInstalledError(InstallerException ex)
        {
            // Only error code 1638 is handled here; any other code returns false, and the calling
            // catch block decides whether to rethrow.
            if (ex.ErrorCode != AnotherVersionAlreadyInstalledErrorCode)
            {
                return false;
            }

            log.Info(string.Format("Another version of {0} v{1} is already installed. Skipping installation of this version.", Item.ProductName,
                Item.ProductVersion));
            // The already-installed case is reported to the notifier as success, and a success OIP
            // timing is recorded. This happens after the caller has already recorded the error
            // timing and the error code.
            messageNotifier.SendInstallationSuccessMessage(Item);
            SendOipSuccessEvent();
            return true;
        }

        private void SendOipSuccessEvent()
        {
            overallInstallTimer.Stop(OipStrings.InstallationHeader, OipStrings.MsiInstallSuccess, true);
        }

        private void SendOipErrorEvent(Exception ex)
        {
            // The exception message is embedded in the OIP text, and false marks the timing as a
            // failure.
            overallInstallTimer.Stop(OipStrings.InstallationHeader, String.Format(OipStrings.MsiInstallException, ex.Message), false);
        }

        private void SendOipMspErrorCode(InstallerException ex)
        {
            oipHandler.SendEvent(OipStrings.InstallationHeader, String.Format(OipStrings.MspErrorCode, ex.ErrorCode), false, false);
        }

        private void SetupLogFile()
        {
            // The log file path is derived from the installer's local repository path; the last
            // argument passed is the inverse of the LogMsiVerbose option.
            var logFilePath = logFilePathProvider.GetPath(log, Item.InstallerRepository.LocalPath);
            windowsInstaller.EnableLog(Settings.LogModes, logFilePath, true, !options.LogMsiVerbose);
        }
    }
}
