/*
 * Creates InstallMessageNotifier instances that share one logger factory and translator, each
 * bound to the executor type and observer given in the call.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.InstallMessages;

namespace ValteMex.Administration.InstallExecutor.InstallMessages
{
    /// <summary>
    /// Factory to create <see cref="IInstallMessageNotifier"/>
    /// </summary>
    public class InstallMessageNotifierFactory : IInstallMessageNotifierFactory
    {
        private readonly Func<Type, ILogger> loggerFactory;
        private readonly ITranslator translator;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="loggerFactory">ILogger instance factory for current class.</param>
        /// <param name="translator">Translator</param>
        public InstallMessageNotifierFactory(Func<Type, ILogger> loggerFactory, ITranslator translator)
        {
            // Both shared dependencies are checked once here, so CreateNotifier only has to check
            // the per-call observer.
            Contract.Utils.Require.NotNull(loggerFactory, nameof(loggerFactory));
            Contract.Utils.Require.NotNull(translator, nameof(translator));
            this.loggerFactory = loggerFactory;
            this.translator = translator;
        }

        /// <inheritdoc />
        [SuppressMessage("Reliability", "CA2000: Dispose objects before losing scope", Justification = "Object is disposed by the caller")]
        public IInstallMessageNotifier CreateNotifier(InstallExecutorType executorType, IObserver<InstallExecutorMessage> observer)
        {
            Require.NotNull(observer, nameof(observer));

            // Each call returns a new notifier; the factory keeps no reference to it, so the
            // caller owns its lifetime.
            return new InstallMessageNotifier(loggerFactory, executorType, observer, translator);
        }
    }
}
