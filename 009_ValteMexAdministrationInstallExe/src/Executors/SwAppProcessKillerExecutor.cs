/*
 * Finds which processes from a fixed set are running and kills them by name, sending 0 percent
 * before and 100 percent after through an install message notifier. Execute returns a published
 * observable that, once connected, runs the work synchronously on the Rx scheduler and then
 * completes. A process that cannot be killed is logged as a warning, and the remaining ones are
 * still attempted. The final progress message is sent either way. Abort does nothing, so a started
 * run always goes to its end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Utils.System;
using ValteMex.Administration.Contract.Installer.i18n;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    class SwAppProcessKillerExecutor : ExecutorBase
    {
        public SwAppProcessKillerExecutor(
            ITranslator translator,
            Func<Type, ILogger> loggerFactory,
            IScheduler rxScheduler,
            IInstallMessageNotifierFactory messageNotifierFactory,
            IProcessStatics processStatics) : base(translator)
        {
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(rxScheduler, nameof(rxScheduler));
            Require.NotNull(messageNotifierFactory, nameof(messageNotifierFactory));
            Require.NotNull(processStatics, nameof(processStatics));
            this.rxScheduler = rxScheduler;
            this.messageNotifierFactory = messageNotifierFactory;
            this.processStatics = processStatics;

            log = loggerFactory(GetType());
        }

        public override IConnectableObservable<InstallExecutorMessage> Execute()
        {
            return Observable
                .Create<InstallExecutorMessage>(statusObserver =>
                {
                    // The notifier goes into the inherited field before DoProcessOperation, which
                    // requires it to be set.
                    messageNotifier = messageNotifierFactory.CreateNotifier(InstallExecutorType.SwProcessKiller, statusObserver);
                    DoProcessOperation();
                    statusObserver.OnCompleted();
                    return Disposable.Create(() => { log.Debug("Sw process killer executor has unsubscribed"); });
                })
                .SubscribeOn(rxScheduler)
                .Publish();
        }

        public override void Abort()
        {
            // We don't do anything when we try to abort this executor
        }

        private void DoProcessOperation()
        {
            Require.NotNull(messageNotifier, nameof(messageNotifier));

            // The query is deferred, so Any, the name join and ForEach each enumerate it again and
            // call GetProcessesByName anew for every entry. The logged set and the killed set are
            // therefore read at slightly different moments.
            var processesToKill = ProcessesToCheck.Where(kvp => IsProcessRunning(kvp.Key));
            SendProgressMessage(0);
            if (processesToKill.Any())
            {
                var names = string.Join(",", processesToKill.Select(kvp => kvp.Value));
                log.Debug("Following ValteMex standalone processes are active and will be killed: " + names);
                processesToKill.ForEach(kvp =>
                {
                    try
                    {
                        // Kills by the key, the process name without extension; the dictionary
                        // value serves only as log text.
                        processStatics.KillProcessByName(kvp.Key);
                    }
                    catch (Exception ex)
                    {
                        log.Warn("Unable to kill process " + kvp.Value + ". Error:", ex);
                    }
                });
            }

            SendProgressMessage(100);
        }

        private bool IsProcessRunning(string processName)
        {
            var processes = processStatics.GetProcessesByName(processName);
            // A name counts as running if at least one process with it exists, however many
            // instances there are.
            return processes.Any();
        }

        private void SendProgressMessage(int percent)
        {
            // The same fixed text is translated for both the 0 and the 100 percent message.
            var message = translator.Translate("Stopping ValteMex standalone processes");
            messageNotifier.SendProgressMessage(percent, message);
        }

        /// <summary>
        /// Keys are the names passed to GetProcessesByName and KillProcessByName; values are the
        /// display names written to the log.
        /// </summary>
        private static readonly Dictionary<string, string> ProcessesToCheck = new Dictionary<string, string>
        {
            {"ScpServerTray", "ValteMex SFTP & SCP Server (ScpServerTray.exe)"},
            {"TFTPServer", "ValteMex TFTP Server (TFTPServer.exe)"},
            {"epmd", "Erlang Port Mapper Daemon (epmd.exe)"},
            {"erl", "Erlang runtime system (erl.exe)"}
        };

        private readonly ILogger log;
        private readonly IScheduler rxScheduler;
        private readonly IInstallMessageNotifierFactory messageNotifierFactory;
        private readonly IProcessStatics processStatics;
    }
}
