/*
 * Writes installation recovery data for the whole install chain as one step of that chain. Execute
 * returns a published observable whose subscription passes the chain to the recovery data writer
 * and then completes without emitting any message. No scheduler is applied, so the write runs on
 * the thread that connects the observable. Abort does nothing.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Recovery;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.InstallMessages;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    public class RecoveryDataWriterExecutor : IExecutor
    {
        private readonly IInstallationRecoveryDataWriter installationRecoveryDataWriter;
        private readonly InstallChainItem[] installChain;
        private readonly ILogger log;

        public RecoveryDataWriterExecutor(
            IInstallationRecoveryDataWriter installationRecoveryDataWriter,
            InstallChainItem[] installChain, 
            Func<Type, ILogger> logFunc)
        {
            Require.NotNull(installationRecoveryDataWriter, nameof(installationRecoveryDataWriter));
            Require.NotEmpty(installChain, nameof(installChain));
            Require.NotNull(logFunc, nameof(logFunc));

            this.installationRecoveryDataWriter = installationRecoveryDataWriter;
            this.installChain = installChain;
            log = logFunc(GetType());
        }

        /// <summary>
        /// Never assigned anywhere in this class, so Item is always null for this executor.
        /// </summary>
        public InstallChainItem Item { get; }

        public IConnectableObservable<InstallExecutorMessage> Execute()
        {
            return Observable.Create<InstallExecutorMessage>(
                observer =>
                {
                    // The write happens synchronously inside the subscription, before OnCompleted;
                    // an exception from it leaves before completion.
                    installationRecoveryDataWriter.CreateData(installChain, null);
                    observer.OnCompleted();
                    return Disposable.Create(() => log.Debug("RecoveryDataWriterExecutor executor has unsubscribed"));
                }
            ).Publish();
        }

        public void Abort()
        {
        }

        public Guid GetId()
        {
            // Returns a new Guid on every call, so two calls never give the same id for this
            // executor.
            return Guid.NewGuid();
        }
    }
}
