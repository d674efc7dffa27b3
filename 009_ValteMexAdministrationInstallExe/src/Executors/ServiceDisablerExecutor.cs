/*
 * Disables services through an injected disabler when its published observable is connected and
 * reports progress and outcome through an install message notifier. Execute uses the asynchronous
 * Observable.Create overload. The subscription token and the instance token cancelled by Abort are
 * linked and passed to the disabler, along with a fixed 20-second timeout. If a cancel is seen
 * after the disabler returns, an Abort message is sent; otherwise the executor reports 100 percent
 * progress, and both paths complete the observer. An exception is reported as a warning message
 * and then passed to subscribers through OnError.
 */
namespace ValteMex.Administration.InstallExecutor.Executors
{
    using System;
    using System.Reactive.Concurrency;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Threading;
    using System.Threading.Tasks;

    using ValteMex.Administration.Common.ObjectModel;
    using ValteMex.Administration.Contract.Installer.i18n;
    using ValteMex.Administration.Contract.Logger;
    using ValteMex.Administration.Contract.Utils;
    using ValteMex.Administration.InstallExecutor.InstallMessages;
    using ValteMex.Administration.WindowsServices;

    internal class ServiceDisablerExecutor : ExecutorBase
    {
        private readonly ILogger log;
        private readonly IScheduler reactiveScheduler;
        private readonly IInstallMessageNotifierFactory notifierFactory;
        private readonly IOrionServiceDisabler serviceDisabler;
        /// <summary>
        /// One source per executor instance. Once Abort cancels it, it stays cancelled for any
        /// later Execute on the same instance.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource;

        public ServiceDisablerExecutor(
            IOrionServiceDisabler serviceDisabler,
            IScheduler reactiveScheduler,
            IInstallMessageNotifierFactory notifierFactory,
            Func<Type, ILogger> loggerFactory,
            ITranslator translator)
            : base(translator)
        {
            Require.NotNull(serviceDisabler, "serviceDisabler");
            Require.NotNull(reactiveScheduler, "reactiveScheduler");
            Require.NotNull(notifierFactory, "notifierFactory");
            Require.NotNull(loggerFactory, "loggerFactory");

            this.serviceDisabler = serviceDisabler;
            this.reactiveScheduler = reactiveScheduler;
            this.notifierFactory = notifierFactory;
            this.log = loggerFactory(GetType());
            this.cancellationTokenSource = new CancellationTokenSource();
        }
        
        /// <summary>
        ///     Does abort of the DisableServices executor.
        /// </summary>
        public override void Abort()
        {
            this.cancellationTokenSource.Cancel();
        }
        
        /// <summary>
        ///     Executes the disabling of services.
        /// </summary>
        public override IConnectableObservable<InstallExecutorMessage> Execute()
        {
            // The async Create overload supplies a token that is cancelled when the subscription
            // is disposed, and it uses the returned disposable once the task completes.
            var observable = Observable.Create<InstallExecutorMessage>(ExecuteAsync);
            return observable.SubscribeOn(this.reactiveScheduler).Publish();
        }
        
        private async Task<IDisposable> ExecuteAsync(IObserver<InstallExecutorMessage> statusObserver, CancellationToken cancellationToken)
        {
            // The linked source is cancelled when either the subscription token or the Abort token
            // is cancelled. It is disposed as soon as DisableServicesAsync returns, before the
            // returned disposable runs.
            using (var canceller = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, this.cancellationTokenSource.Token))
            {
                await DisableServicesAsync(statusObserver, canceller.Token).ConfigureAwait(false);
                return Disposable.Create(() => this.log.Debug("Disable Services executor has unsubscribed"));
            }
        }

        private async Task DisableServicesAsync(IObserver<InstallExecutorMessage> statusObserver, CancellationToken cancellationToken)
        {
            this.messageNotifier = notifierFactory.CreateNotifier(InstallExecutorType.ServiceManager, statusObserver);

            try
            {
                this.messageNotifier.SendInstallMessage(InstallExecutorEventType.Info, "Orion Services Disabling...");

                // The 20-second timeout is fixed here and not taken from ServiceExecutorOptions.
                await this.serviceDisabler.DisableOrionServices(TimeSpan.FromSeconds(20), cancellationToken)
                    .ConfigureAwait(false);

                // Cancellation is checked only after the disabler returns. If the disabler itself
                // throws OperationCanceledException, the catch below reports it as a warning
                // followed by OnError.
                if (cancellationToken.IsCancellationRequested)
                {
                    this.messageNotifier.SendInstallMessage(InstallExecutorEventType.Abort, "Disabling Orion Service canceled");
                }
                else
                {
                    this.messageNotifier.SendProgressMessage(100, "Orion Services Disabled OK");
                }

                statusObserver.OnCompleted();
            }
            catch (Exception ex)
            {
                this.messageNotifier.SendInstallMessage(InstallExecutorEventType.Warning, $"Disabling Orion Service error {ex}");
                // This path signals failure through OnError, so subscribers see the exception
                // instead of a normal completion.
                statusObserver.OnError(ex);
            }
        }
    }
}
