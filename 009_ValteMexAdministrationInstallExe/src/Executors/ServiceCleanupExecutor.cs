/*
 * Holds timeout settings for service operations and defines an executor that runs a two-step
 * cleanup when its published observable is connected. On an AdditionalWebsite server that is not a
 * fresh installation, the first step stops or kills one named service and deletes it with sc.exe,
 * with 0 and 100 percent progress messages around the attempt. The second step deletes the folder
 * at Constants.RabbitmqMnesiaDbFolder under the common application data directory, if that folder
 * exists. Failures in either step are logged as warnings and never stop the observer from
 * completing. Abort sets a cancellation flag that is checked once, between stopping and deleting
 * the service.
 */
using System;
using System.IO;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.InstallExecutor;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Administration.WindowsServices;
using System.Threading;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    using System.Diagnostics;

    using JetBrains.Annotations;

    using SystemInterface.Diagnostics;
    using SystemInterface.IO;

    public class ServiceExecutorOptions
    {
        /// <summary>
        /// Both timeouts default to 60 seconds when not supplied.
        /// </summary>
        public ServiceExecutorOptions(int serviceOperationTimeoutSeconds = 60, int serviceStatusCheckTimeoutSeconds = 60)
        {
            this.ServiceStatusCheckTimeoutSeconds = serviceStatusCheckTimeoutSeconds;
            this.ServiceOperationTimeoutSeconds = serviceOperationTimeoutSeconds;
        }

        public int ServiceOperationTimeoutSeconds { get; }

        public int ServiceStatusCheckTimeoutSeconds { get; }
    }

    internal class ServiceCleanupExecutor : ExecutorBase
    {
        private readonly ILogger log;
        private readonly IScheduler rxScheduler;
        private readonly IInstallMessageNotifierFactory messageNotifierFactory;
        private readonly ServiceExecutorOptions options;
        private readonly IProcess process;
        private readonly IInstallationSession installationSession;
        private readonly IWindowsServiceController serviceController;
        private readonly IDirectory directory;
        private readonly IFileHelper fileHelper;
        /// <summary>
        /// Created once per instance and cancelled by Abort. TryRemoveUnsupportedServices only
        /// polls IsCancellationRequested, so cancelling does not interrupt StopOrKill or sc.exe
        /// once they are running.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        public ServiceCleanupExecutor(ITranslator translator, Func<Type, ILogger> loggerFactory, IScheduler rxScheduler, 
                                      IInstallMessageNotifierFactory messageNotifierFactory, ServiceExecutorOptions options, [NotNull] IProcess process,
                                      [NotNull] IInstallationSession installationSession, [NotNull] IWindowsServiceController serviceController,
                                      IDirectory directory, IFileHelper fileHelper)
            : base(translator)
        {
            Require.NotNull(translator, "translator");
            Require.NotNull(loggerFactory, "loggerFactory");
            Require.NotNull(rxScheduler, "rxScheduler");
            Require.NotNull(messageNotifierFactory, "messageNotifierFactory");
            Require.NotNull(process, "process");
            Require.NotNull(installationSession, "installationSession");
            Require.NotNull(serviceController, "serviceController");
            Require.NotNull(directory, "directory");
            Require.NotNull(fileHelper, "fileHelper");

            this.rxScheduler = rxScheduler;
            this.messageNotifierFactory = messageNotifierFactory;
            this.log = loggerFactory(GetType());
            this.options = options;
            this.process = process;
            this.installationSession = installationSession;
            this.serviceController = serviceController;
            this.directory = directory;
            this.fileHelper = fileHelper;
        }

        public override IConnectableObservable<InstallExecutorMessage> Execute()
        {
            var observable = Observable.Create<InstallExecutorMessage>(statusObserver =>
            {
                messageNotifier = messageNotifierFactory.CreateNotifier(InstallExecutorType.ServiceCleanup, statusObserver);
                
                TryRemoveUnsupportedServices();

                ResetRabbitMq();

                statusObserver.OnCompleted();
                return Disposable.Create(() => log.Debug("Service Cleanup executor has unsubscribed"));
            });

            return observable.SubscribeOn(rxScheduler).Publish();
        }

        public override void Abort()
        {
            this.cancellationTokenSource.Cancel();
        }

        private void TryRemoveUnsupportedServices()
        {
            SendProgressMessage(0);

            // Both conditions must hold. Other server types and fresh installations go straight to
            // the 100 percent message.
            if (installationSession.InstallationRole.ServerType == OrionServerType.AdditionalWebsite && !installationSession.IsFreshInstallation())
            {
                try
                {
                    log.Debug("Removing unsupported AdditionalWebsite services: " + ServiceNames.JMXBridgeServiceName);
                    // The same ServiceOperationTimeoutSeconds value limits both the stop and the
                    // wait for sc.exe. With the default of 60, the two steps together can take
                    // about two minutes.
                    serviceController.StopOrKill(ServiceNames.JMXBridgeServiceName, TimeSpan.FromSeconds(options.ServiceOperationTimeoutSeconds));
                    // A cancel requested during StopOrKill returns before the delete and also
                    // skips the 100 percent progress message.
                    if (cancellationTokenSource.IsCancellationRequested)
                    {
                        return;
                    }

                    // Neither the result of the wait nor the sc.exe exit code is checked, so the
                    // removal is logged as done once the wait returns.
                    process.StartProcessWithArgs("sc.exe", "delete " + ServiceNames.JMXBridgeServiceName).WaitForExit((int)TimeSpan.FromSeconds(options.ServiceOperationTimeoutSeconds).TotalMilliseconds);
                    log.Debug("Service: " + ServiceNames.JMXBridgeServiceName + " was removed");
                }
                catch (Exception e)
                {
                    // Any failure in the stop or the delete is only a warning. The cleanup then
                    // sends the 100 percent message and goes on to ResetRabbitMq.
                    log.Warn("Unable to uninstall service: ", e);
                }
            }

            SendProgressMessage(100);
        }
        
        private void SendProgressMessage(int percent)
        {
            // messageNotifier is set in Execute's subscribe callback, and a call made before that
            // point fails this check.
            Require.NotNull(messageNotifier, "messageNotifier");
            var message = translator.Translate("Stopping and disabling services");
            messageNotifier.SendProgressMessage(percent, message);
        }

        private void ResetRabbitMq()
        {
            // The path is built from the machine-wide common application data folder, not from the
            // install path, and this step does not check the cancellation flag.
            var pathToRabbitMnesiaDb = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Constants.RabbitmqMnesiaDbFolder);
            if (directory.Exists(pathToRabbitMnesiaDb))
            {
                log.Debug("Removing RabbitMQ Mnesia DB folder: " + pathToRabbitMnesiaDb);
                try
                {
                    // Errors while deleting, including a partial delete, are logged as warnings
                    // and the executor still completes.
                    fileHelper.DeleteDirectoryRecursively(pathToRabbitMnesiaDb);
                }
                catch (Exception e)
                {
                    this.log.Warn($"Error during deleting files from '{pathToRabbitMnesiaDb}' directory. Error: {e}");
                }
            }
        }
    }
}
