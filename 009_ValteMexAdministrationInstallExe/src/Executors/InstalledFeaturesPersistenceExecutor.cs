/*
 * Records the installed features as one installer step. Execute returns a connectable observable;
 * when connected, the subscription runs on the injected scheduler. It creates a notifier tied to
 * the subscriber, reports an info message, calls the installed features store once and then
 * completes. Abort does nothing, so once the store call has started it runs to the end.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.InstallExecutor.InstallMessages;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    internal class InstalledFeaturesPersistenceExecutor : ExecutorBase
    {
        private readonly IInstalledFeaturesStore installedFeaturesStore;
        private readonly ILogger log;
        private readonly IScheduler rxScheduler;
        private readonly IInstallMessageNotifierFactory messageNotifierFactory;

        public InstalledFeaturesPersistenceExecutor(IInstalledFeaturesStore installedFeaturesStore,
            IScheduler rxScheduler,
            Func<Type, ILogger> loggerFactory,
            IInstallMessageNotifierFactory messageNotifierFactory, ITranslator translator) : base(translator, null)
        {
            Require.NotNull(installedFeaturesStore, nameof(installedFeaturesStore));
            Require.NotNull(rxScheduler, nameof(rxScheduler));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(messageNotifierFactory, nameof(messageNotifierFactory));

            this.installedFeaturesStore = installedFeaturesStore;
            this.rxScheduler = rxScheduler;
            this.messageNotifierFactory = messageNotifierFactory;
            log = loggerFactory(GetType());
        }

        public override IConnectableObservable<InstallExecutorMessage> Execute()
        {
            return Observable.Create<InstallExecutorMessage>(statusObserver =>
            {
                // The notifier is built around statusObserver and must exist before the message
                // below is sent.
                messageNotifier = messageNotifierFactory.CreateNotifier(InstallExecutorType.InstalledFeaturesPersistenceExecutor, statusObserver);
                // Unlike the HA step, this text is sent as a literal and does not pass through the
                // translator.
                messageNotifier.SendInstallMessage(InstallExecutorEventType.Info, "Saving installed features");
                // OnCompleted is reached only after AddInstalledFeatures returns, so completion
                // means the store call has finished.
                installedFeaturesStore.AddInstalledFeatures();
                statusObserver.OnCompleted();
                return Disposable.Create(() =>
                {
                    log.Debug("Installed features persistence executor has unsubscribed");
                });
            }).SubscribeOn(rxScheduler).Publish();
        }

        public override void Abort()
        { }
    }
}
