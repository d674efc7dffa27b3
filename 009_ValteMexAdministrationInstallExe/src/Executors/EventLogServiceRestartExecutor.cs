/*
 * Removes an old Event Log source registration from the registry and restarts the Windows Event
 * Log service when a helper executable is locked. Execute first deletes the registry subtree, then
 * checks the lock by trying to open the executable exclusively, and stops and starts the EventLog
 * service only if that open fails. Failures inside the step are logged and sent as a warning, and
 * the observable still completes instead of raising an error. Abort does nothing.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.ServiceProcess;
using Microsoft.Win32;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Utils.Registry;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Despite a considerable number of classes that this one has to interact with, the maintainability is still very good.")]
    internal class EventLogServiceRestartExecutor : ExecutorBase
    {
        #region Fields

        private readonly ILogger log;

        private readonly IScheduler rxScheduler;

        private readonly IInstallMessageNotifierFactory messageNotifierFactory;

        private readonly IRegistryProvider registryProvider;

        #endregion

        /// <summary>
        /// No chain item is passed, so Item stays null for this executor.
        /// </summary>
        public EventLogServiceRestartExecutor(ITranslator translator, Func<Type, ILogger> loggerFactory,
            IScheduler rxScheduler, IInstallMessageNotifierFactory messageNotifierFactory, IRegistryProvider registryProvider) : base(translator)
        {
            Require.NotNull(translator, "translator");
            Require.NotNull(loggerFactory, "loggerFactory");
            Require.NotNull(rxScheduler, "rxScheduler");
            Require.NotNull(messageNotifierFactory, "messageNotifierFactory");
            Require.NotNull(registryProvider, "registryProvider");

            this.rxScheduler = rxScheduler;
            this.messageNotifierFactory = messageNotifierFactory;
            this.registryProvider = registryProvider;
            log = loggerFactory(GetType());
        }

        #region Overrides of ExecutorBase

        /// <summary>
        /// Like the other executors, nothing runs until Connect; the notifier is created outside
        /// the try block because the catch block sends through it.
        /// </summary>
        public override IConnectableObservable<InstallExecutorMessage> Execute()
        {
            return Observable.Create<InstallExecutorMessage>(state =>
            {
                messageNotifier = this.messageNotifierFactory.CreateNotifier(InstallExecutorType.EventLogServiceRestarter, state);
                try
                {
                    // The registration is deleted on every run, whether or not the lock check
                    // later leads to a restart.
                    DeletePreviousErlEventRegistration();

                    if (IsErlsrvLocked())
                    {
                        var infoMessage = translator.Translate("Restarting Event Log service...");
                        messageNotifier.SendInstallMessage(InstallExecutorEventType.Info, infoMessage);
                        // The info message goes out before the restart, which can take up to two
                        // 30-second waits.
                        DoEventLogServiceRestart();
                    }
                    state.OnCompleted();
                }
                catch (Exception e)
                {
                    log.Error(string.Format("Event Log service restart was not successful: {0}", e));
                    string errorMessage = translator.Translate("Event Log service restart was not successful:");
                    messageNotifier.SendInstallMessage(InstallExecutorEventType.Warning, string.Format("{0} {1}", errorMessage, e));
                    // Completing here instead of calling OnError lets the chain continue after a
                    // failed restart.
                    state.OnCompleted();
                }
                return Disposable.Create(() => log.Debug("EventLogServiceRestartExecutorexecutor has unsubscribed"));
            }).SubscribeOn(rxScheduler).Publish();
        }

        /// <summary>
        /// The service is stopped first unless it is already stopped, then started unless it is
        /// already running, each with a 30-second wait. A timeout or service error from the
        /// controller propagates to the catch block in Execute and becomes a warning.
        /// </summary>
        private void DoEventLogServiceRestart()
        {
            using (var serviceController = new ServiceController("EventLog"))
            {
                var timeoutMilliseconds = TimeSpan.FromSeconds(30);
                if (!serviceController.Status.Equals(ServiceControllerStatus.Stopped))
                {
                    serviceController.Stop();
                    serviceController.WaitForStatus(ServiceControllerStatus.Stopped, timeoutMilliseconds);

                    if (serviceController.Status.Equals(ServiceControllerStatus.Stopped))
                    {
                        log.Info(string.Format("Event Log service is stopped, service controller status: {0}", serviceController.Status));
                    }
                    else
                    {
                        log.Error(string.Format("Event Log service is not stopped, service controller status: {0}", serviceController.Status));
                    }
                }
                if (!serviceController.Status.Equals(ServiceControllerStatus.Running))
                {
                    serviceController.Start();
                    serviceController.WaitForStatus(ServiceControllerStatus.Running, timeoutMilliseconds);

                    if (serviceController.Status.Equals(ServiceControllerStatus.Running))
                    {
                        log.Info(string.Format("Event Log service is running, service controller status: {0}", serviceController.Status));
                    }
                    else
                    {
                        log.Error(string.Format("Event Log service is not running, service controller status: {0}", serviceController.Status));
                    }
                }
            }
        }
        private void DeletePreviousErlEventRegistration()
        {
            log.Info("Deleting Erlang event log registration");

            // The subtree is deleted under HKEY_LOCAL_MACHINE in the 64-bit registry view.
            registryProvider.DeleteSubTree(@"SYSTEM\CurrentControlSet\Services\EventLog\System\ErlSrv", RegistryHive.LocalMachine, RegistryView.Registry64);
        }

        /// <summary>
        /// Returns true only when opening the executable throws IOException. A missing registry
        /// value, a missing file or any other exception returns false, so no restart happens. The
        /// file path is the directory of the registry value joined with erlsrv.exe; for example,
        /// C:\\a\\bin\\x.exe gives C:\\a\\bin\\erlsrv.exe.
        /// </summary>
        private bool IsErlsrvLocked()
        {
            string erlsrvPath;
            if (!registryProvider.TryGetValueAsString(@"SOFTWARE\Ericsson\Erlang\ErlSrv\1.1\RabbitMQ\", "Machine", out erlsrvPath, true, RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                log.Warn("Could not find erlsrv.exe path");
                return false;
            }
            var erlsrvFilePath = Path.Combine(Path.GetDirectoryName(erlsrvPath), "erlsrv.exe");
            if (!System.IO.File.Exists(erlsrvFilePath))
            {
                return false;
            }
            log.Info("Found erlsrv.exe path...");
            try
            {
                // File.Open with only a mode requests read-write access with no sharing, so any
                // other open handle makes this throw IOException.
                using (System.IO.File.Open(erlsrvFilePath, FileMode.Open)) { }
            }
            catch (IOException)
            {
                log.Warn(erlsrvFilePath + " is locked, restarting Windows Event Log service.");
                return true;
            }
            catch (Exception e)
            {
                log.Error(string.Format("Error while opening erlsrv.exe file, exception: {0}", e));
                return false;
            }
            return false;
        }
        #endregion

        #region Overrides of ExecutorBase

        public override void Abort()
        {
            // Nothing to abort
        }

        #endregion
    }
}
