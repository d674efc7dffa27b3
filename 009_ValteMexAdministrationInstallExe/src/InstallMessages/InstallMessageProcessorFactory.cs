/*
 * Builds InstallMessageProcessor instances for single chain items, supplying the logger factory
 * and translator held here. The caller provides the notifier, progress counter, OIP handler and
 * item for each installation. The factory therefore keeps no per-installation state.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.Executors;

namespace ValteMex.Administration.InstallExecutor.InstallMessages
{
    /// <summary>
    /// Factory to create <see cref="IInstallMessageProcessor"/>
    /// </summary>
    public class InstallMessageProcessorFactory : IInstallMessageProcessorFactory
    {
        private readonly Func<Type, ILogger> loggerFactory;
        private readonly ITranslator translator;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="loggerFactory">ILogger instance factory for current class.</param>
        /// <param name="translator">Translator</param>
        public InstallMessageProcessorFactory(Func<Type, ILogger> loggerFactory, ITranslator translator)
        {
            // Shared dependencies are checked once here, so CreateProcessor only validates the
            // per-call arguments.
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(translator, nameof(translator));
            this.loggerFactory = loggerFactory;
            this.translator = translator;
        }

        /// <inheritdoc />
        [SuppressMessage("Reliability", "CA2000: Dispose objects before losing scope", Justification = "Object is disposed by the caller")]
        public IInstallMessageProcessor CreateProcessor(
            IInstallMessageNotifier messageNotifier,
            InstallProgressCounter progressCounter,
            IOipHandler oipHandler,
            InstallChainItem item)
        {
            // Checked here as well as in the processor constructor, so a null argument fails at
            // the factory call.
            Require.NotNull(messageNotifier, nameof(messageNotifier));
            Require.NotNull(progressCounter, nameof(progressCounter));
            Require.NotNull(oipHandler, nameof(oipHandler));
            Require.NotNull(item, nameof(item));

            // Each call creates a separate processor, so its Cancel flag and
            // OnRebootRequiredMessageAppeared subscribers belong to that installation only.
            return new InstallMessageProcessor(messageNotifier, progressCounter, loggerFactory, oipHandler, translator, item);
        }
    }
}
