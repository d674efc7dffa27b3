/*
 * Writes the high-availability install type for the current server into the registry as one
 * installer step. Execute builds a connectable observable whose subscription runs on the injected
 * scheduler. That subscription creates a message notifier bound to the subscriber and gets one
 * string from the session's installation role through GetHaRegistryKeyValue. It writes that string
 * to both InstallType and RunType under ValteMex\HighAvailability, sends one translated info
 * message and completes. Nothing runs until the returned observable is connected.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Microsoft.Win32;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Utils.Registry;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    internal class HaRegistryExecutor : ExecutorBase
    {
        private readonly ILogger log;
        private readonly IInstallationSession session;
        private readonly IScheduler rxScheduler;
        private readonly IRegistryProvider registryProvider;
        private readonly IInstallMessageNotifierFactory messageNotifierFactory;

        public HaRegistryExecutor(ITranslator translator,
            Func<Type, ILogger> loggerFactory,
            IInstallationSession session,
            IScheduler rxScheduler,
            IRegistryProvider registryProvider,
            IInstallMessageNotifierFactory messageNotifierFactory) : base(translator, null)
        {
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(session, nameof(session));
            Require.NotNull(rxScheduler, nameof(rxScheduler));
            Require.NotNull(registryProvider, nameof(registryProvider));
            Require.NotNull(messageNotifierFactory, nameof(messageNotifierFactory));

            this.session = session;
            this.rxScheduler = rxScheduler;
            this.registryProvider = registryProvider;
            this.messageNotifierFactory = messageNotifierFactory;
            log = loggerFactory(GetType());
        }

        /// <summary>
        /// Publish makes the result connectable, so the registry writes happen when it is
        /// connected, not on each Subscribe. SubscribeOn moves that work onto rxScheduler. The
        /// debug line in the disposable is logged when the subscription is disposed, not at the
        /// moment the values are written.
        /// </summary>
        public override IConnectableObservable<InstallExecutorMessage> Execute()
        {
            return Observable.Create<InstallExecutorMessage>(statusObserver =>
            {
                messageNotifier = messageNotifierFactory.CreateNotifier(InstallExecutorType.HaRegistryExecutor, statusObserver);
                var haRegistryKeyValue = GetHaRegistryKeyValue();
                // Both registry values are written as strings and always hold the same text.
                registryProvider.SetValue("ValteMex\\HighAvailability", "InstallType", haRegistryKeyValue, RegistryValueKind.String);
                registryProvider.SetValue("ValteMex\\HighAvailability", "RunType", haRegistryKeyValue, RegistryValueKind.String);
                messageNotifier.SendInstallMessage(InstallExecutorEventType.Info, translator.Translate("Configuring HighAvailability"));
                statusObserver.OnCompleted();
                return Disposable.Create(() =>
                {
                    log.Debug("Ha settings set in registryProvider");
                });
            }).SubscribeOn(rxScheduler).Publish();
        }

        public override void Abort()
        { }

        /// <summary>
        /// A MasterHA server type is reported as MainPoller, and for an HA role "Standby" is
        /// appended to the enum name. Example: MasterHA with IsHa true gives "MainPollerStandby",
        /// and with IsHa false gives "MainPoller". Any other type keeps its own name, with the
        /// suffix added only when IsHa is true.
        /// </summary>
        private string GetHaRegistryKeyValue()
        {
            var role = session.InstallationRole;
            var serverType = role.ServerType == OrionServerType.MasterHA ? OrionServerType.MainPoller : role.ServerType;
            var haRegistryKeyValue = role.IsHa ? serverType + "Standby" : serverType.ToString();

            log.Info($"ServerType: {role.ServerType}. IsHa: {role.IsHa}. " +
                $"HaServerType: {serverType}. HAInstallType was set to {haRegistryKeyValue}");

            return haRegistryKeyValue;
        }
    }
}
