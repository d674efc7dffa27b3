/*
 * Records a bundle product as installed by writing its version as a string value named Version in
 * the registry. The key is built from ValteMex\, Installed and the upper-cased product id. Execute
 * returns a published, cold observable. On Connect it subscribes on the given scheduler, binds a
 * message notifier to the subscriber, reports an Info message, writes the registry value through
 * AddRegistryEntry and completes. Product id, name and version all come from the chain item handed
 * to the base class.
 */
using System;
using System.Diagnostics;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Microsoft.Win32;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Exceptions;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Utils.Registry;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    public class BundleExecutor : ExecutorBase
    {
        private readonly IScheduler rxScheduler;
        private static ILogger log;
        private readonly IInstallMessageNotifierFactory messageNotifierFactory;
        private readonly IRegistryProvider registryProvider;

        public BundleExecutor(InstallChainItem installChainItem, ITranslator translator, Func<Type, ILogger> loggerFactory,
            IScheduler rxScheduler, IInstallMessageNotifierFactory messageNotifierFactory,
            IRegistryProvider registryProvider)
            : base(translator, installChainItem)
        {
            this.rxScheduler = rxScheduler;
            this.messageNotifierFactory = messageNotifierFactory;
            this.registryProvider = registryProvider;
            // The logger is held in a static field, so each new instance replaces the logger
            // shared by every instance.
            log = loggerFactory(GetType());
        }

        public override IConnectableObservable<InstallExecutorMessage> Execute()
        {
            return Observable.Create<InstallExecutorMessage>(statusObserver =>
                {
                    messageNotifier = messageNotifierFactory.CreateNotifier(InstallExecutorType.BundleExecutor, statusObserver);

                    messageNotifier.SendInstallMessage(InstallExecutorEventType.Info, "Adding registry entry for " + Item.ProductName + " bundle");
                    AddRegistryEntry();

                    // Rx disposes the returned disposable once OnCompleted is signalled, so the
                    // "added" debug line is logged only after AddRegistryEntry has returned.
                    statusObserver.OnCompleted();
                    return Disposable.Create(() =>
                    {
                        log.Debug("Registry entry for " + Item.ProductName + " bundle added");
                    });
                })
            .SubscribeOn(rxScheduler)
            .Publish();
        }

        private void AddRegistryEntry()
        {
            // Upper-casing with the invariant culture gives one key per product id whatever its
            // casing in the chain item; for example, ids abc and Abc both write under ABC.
            string productId = Item.ProductId.ToUpperInvariant();
            // A null ProductVersion gives null here, and that null is passed straight to SetValue
            // and the log line.
            string productVersion = Item.ProductVersion?.ToString();

            string regKeyName = RegistryKeys.SubKey(@"ValteMex\", RegistryKeys.SubKey("Installed", productId));
            registryProvider.SetValue(regKeyName, "Version", productVersion, RegistryValueKind.String);
            log.Info($"Registry write. Key: {regKeyName}, Variable: {"Version"}, Value: {productVersion}, ValueKind: {RegistryValueKind.String}");
        }

        public override void Abort()
        {
            // nothing to do here. Operation is too short
        }
    }
}
