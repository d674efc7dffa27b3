/*
 * Runs the server certificate upgrade service once when its published observable is connected and
 * reports the outcome as an Info or Error install message. The upgrade call runs synchronously
 * inside the subscribe callback on the injected scheduler. Both success and failure complete the
 * observer, so a failed upgrade never reaches subscribers as OnError. Abort does nothing, so a
 * running upgrade cannot be stopped.
 */
namespace ValteMex.Administration.InstallExecutor.Executors
{
    using System;

    using ValteMex.Administration.Common.ObjectModel;
    using ValteMex.Administration.Contract.Installer.i18n;
    using ValteMex.Administration.Contract.Logger;
    using ValteMex.Administration.Contract.Utils;
    using ValteMex.Administration.Download;
    using ValteMex.Administration.InstallExecutor.InstallMessages;

    using System.Reactive.Concurrency;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;

    public class ServerCertificateUpgradeExecutor : ExecutorBase
    {
        private readonly IScheduler rxScheduler;
        private readonly IInstallMessageNotifierFactory messageNotifierFactory;
        private readonly IServerCertificateUpgradeService certificateUpgradeService;
        private readonly ILogger log;

        /// <summary>
        /// Only the base constructor overload that takes the translator is used, so no install
        /// chain item is attached to this executor.
        /// </summary>
        public ServerCertificateUpgradeExecutor(IScheduler rxScheduler, IInstallMessageNotifierFactory messageNotifierFactory, IServerCertificateUpgradeService certificateUpgradeService, Func<Type, ILogger> loggerFactory, ITranslator translator)
            :base(translator)
        {
            this.rxScheduler = rxScheduler ?? throw new ArgumentNullException("rxScheduler");
            this.messageNotifierFactory = messageNotifierFactory ?? throw new ArgumentNullException("messageNotifierFactory");
            this.certificateUpgradeService = certificateUpgradeService ?? throw new ArgumentNullException("certificateUpgradeService");
            if (loggerFactory == null) {
                throw new ArgumentNullException("loggerFactory");
            }

            log = loggerFactory(GetType());
        }

        public override IConnectableObservable<InstallExecutorMessage> Execute()
        {
            // This message and the one logged after Observable.Create are both written when
            // Execute is called, not when the observable is later connected.
            log.Debug("Server certificate upgrade executing...");
            var innerObservable = Observable.Create<InstallExecutorMessage>(observer =>
            {
                messageNotifier = messageNotifierFactory.CreateNotifier(InstallExecutorType.CertificateUpdater, observer);

                try
                {
                    certificateUpgradeService.UpgradeServerCertificates();
                    messageNotifier.SendInstallMessage(InstallExecutorEventType.Info, translator.Translate("Upgrading Main server certificates OK."));
                    observer.OnCompleted();
                }
                catch (Exception ex)
                {
                    // Any exception from the service is caught. The full exception goes only to
                    // the log, while subscribers receive a general translated error message.
                    log.ErrorFormat("Failed to upgrade Main server certificates. {0}", ex);
                    messageNotifier.SendInstallMessage(InstallExecutorEventType.Error, translator.Translate("Failed to upgrade Main server certificates."));
                    observer.OnCompleted();
                }

                return Disposable.Create(() => log.Debug("Server certificate upgrade executor unsubscribed."));
            });
            log.Debug("Server certificate upgrade executor subscribed.");
            return innerObservable.SubscribeOn(rxScheduler).Publish();
        }

        public override void Abort()
        {
            ;
        }
    }
}
