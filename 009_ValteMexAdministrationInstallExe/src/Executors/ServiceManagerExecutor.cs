/*
 * Runs the configured ServiceOperation across the Windows services, IIS web sites and the service
 * named ServiceNames.RabbitMQServiceName reported by the service manager, and reports progress
 * through an install message notifier. Execute returns a published observable. Once it is
 * connected, its subscription runs on the Rx scheduler, creates the notifier and awaits
 * DoServiceOperationAsync before completing. That method sends 0 percent and lets
 * DoServiceOperationImpl scale progress up to 90 percent as each service finishes. It then runs
 * CheckServiceStatus, which only waits for stop operations, and sends 100 percent or an abort or
 * warning message. Abort only signals the shared cancellation token source, which the progress
 * continuations and the checks between steps observe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ServiceManager;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Utils.System;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Administration.WindowsServices;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    /// <summary>
    /// Executor step that applies one fixed ServiceOperation, chosen at construction, to every
    /// matching service.
    /// </summary>
    class ServiceManagerExecutor : ExecutorBase
    {
        public ServiceManagerExecutor(
            IServiceManager serviceManager, 
            ServiceOperation serviceOperation, 
            ITranslator translator,
            Func<Type, ILogger> loggerFactory, 
            IScheduler rxScheduler,
            IInstallMessageNotifierFactory messageNotifierFactory,
            IOrionServiceStatusChecker orionServiceStatusChecker,
            ServiceExecutorOptions options) : base(translator)
        {
            Require.NotNull(serviceManager, nameof(serviceManager));
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(rxScheduler, nameof(rxScheduler));
            Require.NotNull(messageNotifierFactory, nameof(messageNotifierFactory));
            Require.NotNull(orionServiceStatusChecker, nameof(orionServiceStatusChecker));
            
            this.serviceManager = serviceManager;
            this.serviceOperation = serviceOperation;
            this.rxScheduler = rxScheduler;
            this.messageNotifierFactory = messageNotifierFactory;
            // The logger is keyed by the runtime type of the instance.
            log = loggerFactory(GetType());
            this.options = options;
            this.orionServiceStatusChecker = orionServiceStatusChecker;
        }

        public override IConnectableObservable<InstallExecutorMessage> Execute()
        {
            return Observable
                .Create<InstallExecutorMessage>(async statusObserver =>
                {
                    // The notifier is stored in the inherited field before any work starts,
                    // because SendProgressMessage and DoServiceOperationAsync both require it to
                    // be non-null.
                    messageNotifier = messageNotifierFactory.CreateNotifier(InstallExecutorType.ServiceManager,
                        statusObserver);
                    await DoServiceOperationAsync().ConfigureAwait(false);
                    statusObserver.OnCompleted();
                    // The disposable only logs. It is returned after the whole operation has
                    // finished and cancels nothing.
                    return Disposable.Create(() =>
                    {
                        log.Debug("Service Manager executor has unsubscribed");
                    });
                })
                .SubscribeOn(rxScheduler)
                .Publish();
        }

        public override void Abort()
        {
            // Cancels the token shared by the progress continuations and the checks in
            // DoServiceOperationImpl. The token is not passed to serviceManager.DoAsync, so
            // operations it has already started keep running.
            cancellationTokenSource.Cancel();
        }

        private async Task DoServiceOperationAsync()
        {
            Require.NotNull(messageNotifier, nameof(messageNotifier));

            // ToList takes the service set once, so the operation and the later status check see
            // the same services.
            var services = serviceManager.EnumerateOrionServices().Where(s => s.IsWindowsService() || s.IsIISWebSite() || s.HasName(ServiceNames.RabbitMQServiceName)).ToList();
            log.Debug(GetActionNameForLogging(serviceOperation));
            SendProgressMessage(0);
            var isSuccess = await DoServiceOperationImpl(services).ConfigureAwait(false);
            if (isSuccess)
            {
                // The status check runs only when every operation reported success.
                isSuccess = await CheckServiceStatus(services).ConfigureAwait(false);
            }

            if (isSuccess)
            {
                SendProgressMessage(100);
            }
            else
            {
                // Once Abort has been called, any failure is reported as an abort, even one caused
                // by a failed operation rather than by the cancellation.
                if (cancellationTokenSource.IsCancellationRequested)
                {
                    messageNotifier.SendInstallMessage(
                        InstallExecutorEventType.Abort,
                        GetActionNameForLogging(serviceOperation) + " canceled,\r\n installation may continue but a reboot may be needed after it completes");
                }
                else
                {
                    messageNotifier.SendInstallMessage(
                        InstallExecutorEventType.Warning,
                        GetActionNameForLogging(serviceOperation) + " incomplete,\r\n installation may continue but a reboot may be needed after it completes");
                }
            }
        }

        private async Task<bool> DoServiceOperationImpl(ICollection<OrionService> orionServices)
        {
            var maxCount = orionServices.Count;
            var finishedCount = 0;

            // DoAsync receives all service names at once with the configured per-operation timeout
            // and returns a keyed collection of tasks, whose values are awaited below.
            var tasks = serviceManager.DoAsync(serviceOperation, TimeSpan.FromSeconds(options.ServiceOperationTimeoutSeconds), orionServices.Select(s => s.ServiceName).ToArray());
            var tasksWithProgress = tasks.Values.Select(task => task.ContinueWith(
                t =>
                {
                    // Interlocked keeps the count exact when continuations finish on different
                    // threads. Progress stops at 90 percent to leave room for the final step; for
                    // example, with 4 services the third completion gives 90 * 3 / 4 = 67 by
                    // integer division.
                    var newFinishedCount = Interlocked.Increment(ref finishedCount);
                    var progress = 90 * newFinishedCount / maxCount;
                    SendProgressMessage(progress);
                    // The antecedent has already completed here, so Result does not block; it
                    // passes the operation result on to WhenAll.
                    return t.Result;
                },
                cancellationTokenSource.Token,
                TaskContinuationOptions.RunContinuationsAsynchronously,
                TaskScheduler.Current)).ToArray();

            // Returning here skips the await, without waiting for the operations already started.
            if (cancellationTokenSource.IsCancellationRequested)
            {
                return false;
            }
            // A continuation cancelled through the token makes this await throw
            // TaskCanceledException, which is caught here and reported as an abort.
            try
            {
                await Task.WhenAll(tasksWithProgress).ConfigureAwait(false);
            }
            catch (OperationCanceledException) when (cancellationTokenSource.IsCancellationRequested)
            {
                return false;
            }

            if (cancellationTokenSource.IsCancellationRequested)
            {
                return false;
            }
            // This reads the original tasks, which are all complete once their continuations have
            // run. All is true for an empty set, so having no services counts as success.
            return tasks.Select(t => t.Value.Result).All(r => r.Result == ServiceOperationResult.ResultType.Success);
        }

        private void SendProgressMessage(int percent)
        {
            Require.NotNull(messageNotifier, nameof(messageNotifier));
            // The English action name serves both as log text and as the text handed to the
            // translator.
            var message = translator.Translate(GetActionNameForLogging(serviceOperation));
            messageNotifier.SendProgressMessage(percent, message);
        }

        private string GetActionNameForLogging(ServiceOperation operation)
        {
            switch (operation)
            {
                case ServiceOperation.Start:
                    return "Starting services";
                case ServiceOperation.Stop:
                    return "Stopping services";
                case ServiceOperation.StopAndDisable:
                    return "Stopping and disabling services";
                case ServiceOperation.Restart:
                case ServiceOperation.AsyncRestart:
                    return "Restarting services";
                default:
                    return null;
            }
        }

        private async Task<bool> CheckServiceStatus(ICollection<OrionService> services)
        {
            // Only Stop and StopAndDisable need confirmation that the services have actually
            // stopped. Other operations pass straight through as success.
            if (serviceOperation != ServiceOperation.Stop && serviceOperation != ServiceOperation.StopAndDisable)
            {
                return true;
            }
            int timeout = options.ServiceStatusCheckTimeoutSeconds;
            try
            {
                // The local token source bounds the wait to ServiceStatusCheckTimeoutSeconds and
                // is disposed once the checker returns or throws.
                using (var cancel = new CancellationTokenSource(TimeSpan.FromSeconds(timeout)))
                {
                    return await orionServiceStatusChecker.WaitForServicesStoppedAsync(services, cancel.Token);
                }
            }
            catch (OperationCanceledException)
            {
                // Any cancellation from the checker, normally the timeout, becomes a false result,
                // which DoServiceOperationAsync reports as a warning or abort.
                log.WarnFormat("Wait for Services Stopped timed out after {0} seconds", timeout);
                return false;
            }
        }

        /// <summary>
        /// One token source per executor that is never reset, so after Abort every later check on
        /// this instance sees cancellation.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        private readonly ILogger log;
        private readonly IServiceManager serviceManager;
        private readonly ServiceOperation serviceOperation;
        private readonly IScheduler rxScheduler;
        private readonly IInstallMessageNotifierFactory messageNotifierFactory;
        private readonly ServiceExecutorOptions options;
        private readonly IOrionServiceStatusChecker orionServiceStatusChecker;
    }
}
