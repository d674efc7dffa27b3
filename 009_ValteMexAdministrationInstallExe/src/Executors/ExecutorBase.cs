/*
 * Serves as the base for install-chain executors: it holds the translator, an optional chain item,
 * a unique id per instance and the message notifier. Subclasses assign messageNotifier when their
 * Execute observable is subscribed, before they send any messages.
 */
using System;
using System.Reactive.Subjects;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    public abstract class ExecutorBase : IExecutor
    {
        private readonly Guid guid;

        protected readonly ITranslator translator;

        /// <summary>
        /// Stays null until a subclass assigns it inside its Execute subscription; the derived Send
        /// methods require it to be set.
        /// </summary>
        protected IInstallMessageNotifier messageNotifier;

        /// <summary>
        /// The item is optional; for example, the Event Log restart executor passes none.
        /// </summary>
        protected ExecutorBase(ITranslator translator, InstallChainItem item = null)
        {
            Require.NotNull(translator, "translator");

            // A new GUID per instance, so two executors for the same item still have different
            // ids.
            this.guid = Guid.NewGuid();
            this.translator = translator;
            Item = item;
        }

        public Guid GetId()
        {
            return guid;
        }

        public InstallChainItem Item { get; protected set; }

        public abstract IConnectableObservable<InstallExecutorMessage> Execute();

        public abstract void Abort();
    }
}
