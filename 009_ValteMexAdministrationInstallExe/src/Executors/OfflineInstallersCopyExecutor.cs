/*
 * Copies one chain item's installer from the offline bundle directory into the local installers
 * directory. Execute returns a published observable whose subscription runs on the given
 * scheduler, creates the message notifier, runs DoCopy synchronously and then completes. DoCopy
 * finds the bundle file under the configured sub-installers path and the local target from the
 * item's download resource. It reports progress and problems through the notifier and records the
 * elapsed time as an OIP success or failure event. Abort does nothing, so a running copy is not
 * interrupted.
 */
using System;
using System.IO;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Utils.Helpers;
using SystemInterface.IO;
using ValteMex.Administration.Common.Utils.Extensions;
using ValteMex.Administration.Common.OIP;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    public class OfflineInstallersCopyExecutor : ExecutorBase
    {
        private readonly IFile file;
        private readonly IInstallerPathsProvider installerPathsProvider;
        private readonly IScheduler scheduler;
        private readonly IInstallMessageNotifierFactory messageNotifierFactory;
        private readonly ILogger logger;
        /// <summary>
        /// Started at the beginning of DoCopy and stopped once, either on the missing-file path or
        /// after the copy.
        /// </summary>
        private readonly IOipTimer overallCopyTimer;
        private readonly IOptions options;
        private readonly IFilesAttributeSetter filesAttributeSetter;

        public OfflineInstallersCopyExecutor(
            InstallChainItem installChainItem,
            IFile file,
            IInstallerPathsProvider installerPathsProvider,
            ITranslator translator,
            IScheduler scheduler,
            IInstallMessageNotifierFactory messageNotifierFactory,
            Func<Type, ILogger> loggerFactory,
            IOipTimerFactory oipTimerFactory,
            IOptions options,
            IFilesAttributeSetter filesAttributeSetter)
            : base(translator, installChainItem)
        {
            Require.NotNull(installChainItem, nameof(installChainItem));
            Require.NotNull(filesAttributeSetter, nameof(filesAttributeSetter));
            Require.NotNull(file, "file");
            Require.NotNull(installerPathsProvider, nameof(installerPathsProvider));
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(scheduler, nameof(scheduler));
            Require.NotNull(messageNotifierFactory, nameof(messageNotifierFactory));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(oipTimerFactory, nameof(oipTimerFactory));
            Require.NotNull(options, nameof(options));


            this.file = file;

            this.installerPathsProvider = installerPathsProvider;
            this.scheduler = scheduler;
            this.messageNotifierFactory = messageNotifierFactory;
            this.options = options;
            this.filesAttributeSetter = filesAttributeSetter;
            logger = loggerFactory(GetType());
            overallCopyTimer = oipTimerFactory.Create();
        }

        public override IConnectableObservable<InstallExecutorMessage> Execute()
        {
            return Observable.Create<InstallExecutorMessage>(
                statusObserver =>
                {
                    // The notifier is stored before DoCopy, which sends all its messages through
                    // it.
                    messageNotifier = messageNotifierFactory.CreateNotifier(InstallExecutorType.OfflineInstallersCopy, statusObserver);
                    DoCopy();
                    // The stream completes normally whether the copy succeeded or the bundle file
                    // was missing; an exception from a file operation leaves DoCopy before this
                    // point.
                    statusObserver.OnCompleted();
                    return Disposable.Create(() => logger.Debug("OfflineInstallersCopyExecutor has unsubscribed"));
                })
                .SubscribeOn(scheduler)
                .Publish();
        }

        public override void Abort()
        {
        }

        private void DoCopy()
        {
            overallCopyTimer.Start();
            // Only the file name part of the repository path appears in user messages and OIP
            // text.
            var filename = Path.GetFileName(Item.InstallerRepository.LocalPath);
            var offlineBundlePath = installerPathsProvider.TransformToCustomInstallersPath(Item.ToDownloadResource(), options.SubInstallersPath);
            var message = string.Format("{0}: {1}", translator.Translate("Copying files from the bundle to the installers"), filename);
            // A zero-progress message announces the copy before any file is checked.
            messageNotifier.SendProgressMessage(0, message, null);

            // A missing bundle file is reported as an error message and an OIP failure, and DoCopy
            // returns without touching the local file; no exception is raised.
            if (!file.Exists(offlineBundlePath))
            {
                messageNotifier.SendInstallMessage(
                    InstallExecutorEventType.Error,
                    string.Format("{0}: {1}", translator.Translate("File does not exist in the offline bundle directory."), filename),
                    null
                );

                // The failure format receives the file name, the reason text and the elapsed
                // seconds, in that order.
                overallCopyTimer.Stop(OipStrings.InstallationHeader, 
                    String.Format(OipStrings.PackageBundleCopyFailed,filename, "File does not exist in the offline bundle directory.", overallCopyTimer.GetElapsedTime().TotalSeconds), false);


                return;
            }
            var localInstallerFilePath = installerPathsProvider.TransformToLocalInstallersPath(Item.ToDownloadResource());
            // An existing local file is deleted first and the copy also overwrites, so the local
            // installer always ends up as the bundled version.
            if (file.Exists(localInstallerFilePath))
            {
                logger.Debug("File "+ localInstallerFilePath + " already exists. Replacing with bundled version");
                file.Delete(localInstallerFilePath);
            }

            file.Copy(offlineBundlePath, localInstallerFilePath, true);
            // The read-only attribute is cleared on the local copy, in case it carries one from
            // the bundle, so later deletes or overwrites of that file are not blocked by it.
            filesAttributeSetter.RemoveReadOnlyAttribute(localInstallerFilePath);

            overallCopyTimer.Stop(OipStrings.InstallationHeader, 
                String.Format(OipStrings.PackageBundleCopySucceed, filename, overallCopyTimer.GetElapsedTime().TotalSeconds), true);
        }
    }
}
