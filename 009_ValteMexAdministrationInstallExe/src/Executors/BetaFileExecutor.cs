/*
 * Creates an empty marker file named beta.txt in a Beta folder under the install directory.
 * Execute builds a cold observable. On subscription it runs on the scheduler passed to the
 * constructor: it binds a message notifier to the subscriber, reads the install directory from the
 * installer variables store, reports an Info message, creates the folder and the file, and then
 * completes. Publish makes the result connectable, so none of this runs until Connect is called.
 */
using System;
using System.IO;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using ValteMex.Administration.Contract.Exceptions;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using SystemInterface.Microsoft.Win32;
using SystemInterface.IO;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    /// <summary>
    /// Create beta file in <br />
    /// Orion install directory. It is used to check if installation was beta
    /// </summary>
    internal class BetaFileExecutor : ExecutorBase
    {
        private readonly IScheduler rxScheduler;
        private static ILogger log;
        private readonly IInstallerVariablesStore installerVariablesStore;
        private readonly IInstallMessageNotifierFactory messageNotifierFactory;
        private readonly IDirectory directory;
        private readonly IFile file;

        /// <summary>
        /// The base receives null as the chain item, and nothing in this class reads Item.
        /// </summary>
        public BetaFileExecutor(
            ITranslator translator,
            Func<Type, ILogger> loggerFactory,
            IScheduler rxScheduler,
            IInstallerVariablesStore installerVariablesStore,
            IInstallMessageNotifierFactory messageNotifierFactory,
            IDirectory directory,
            IFile file) : base(translator, null)
        {
            this.rxScheduler = rxScheduler;
            this.installerVariablesStore = installerVariablesStore;
            this.messageNotifierFactory = messageNotifierFactory;
            this.directory = directory;
            this.file = file;
            // The logger lives in a static field, so each new instance replaces the logger shared
            // by all instances.
            log = loggerFactory(GetType());
        }

        public override IConnectableObservable<InstallExecutorMessage> Execute()
        {
            return Observable.Create<InstallExecutorMessage>(statusObserver =>
                {
                    // messageNotifier belongs to the base class and is rebound on each
                    // subscription to that subscriber's observer.
                    messageNotifier = messageNotifierFactory.CreateNotifier(InstallExecutorType.BetaFileExecutor, statusObserver);

                    string orionDir = installerVariablesStore.GetVariable(InstallationContextVariables.InstallDirVariableName);
                    // For an install directory of C:\Apps\Install this yields
                    // C:\Apps\Install\Beta\beta.txt.
                    string betaFilePath = Path.Combine(orionDir, "Beta", "beta.txt");

                    messageNotifier.SendInstallMessage(InstallExecutorEventType.Info, "Creating beta.txt file in " + betaFilePath);
                    // The folder is created before the file because creating a file inside a
                    // missing folder would fail.
                    directory.CreateDirectory(Path.GetDirectoryName(betaFilePath));
                    file.Create(betaFilePath);

                    // After OnCompleted, Rx disposes the disposable returned below, so the
                    // unsubscribe debug line is written right after the file is created.
                    statusObserver.OnCompleted();
                    return Disposable.Create(() =>
                    {
                        log.Debug("Beta File executor has unsubscribed");
                    });
                })
            .SubscribeOn(rxScheduler)
            .Publish();
        }

        public override void Abort()
        {
            // nothing to do here. Operation is too short
        }
    }
}
