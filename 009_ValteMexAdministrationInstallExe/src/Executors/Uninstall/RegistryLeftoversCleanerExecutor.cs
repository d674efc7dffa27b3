/*
 * Deletes registry keys left behind after uninstallation, as one step run through an Rx
 * observable. Once the published observable is connected, the cleanup runs on the injected
 * scheduler. It first sends a closing event through the OIP handler and finalizes sending, then
 * gathers candidate key paths from fixed roots and service lists. It drops those that overlap the
 * exception keys for the current legacyOrion mode, logs the rest and deletes each subtree. Any
 * exception is logged and surfaced as one Error message rather than OnError, and the stream
 * completes either way.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text;
using Microsoft.Win32;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Utils.Registry;

#endregion

namespace ValteMex.Administration.InstallExecutor.Executors.Uninstall
{
    internal class RegistryLeftoversCleanerExecutor : ExecutorBase
    {
        private readonly ILogger log;
        private readonly IRegistryProvider registryProvider;
        private readonly IScheduler rxScheduler;
        private readonly IOipHandler oipHandler;
        private readonly IUninstallationExceptionsProvider exceptionsProvider;
        /// <summary>
        /// Chooses which set of protected keys the exceptions provider returns, and so which
        /// candidate paths survive filtering.
        /// </summary>
        private readonly bool legacyOrion;

        public RegistryLeftoversCleanerExecutor(ITranslator translator, Func<Type, ILogger> loggerFactory,
            IScheduler rxScheduler, IRegistryProvider registryProvider, IOipHandler oipHandler,
            IUninstallationExceptionsProvider exceptionsProvider, bool legacyOrion)
            : base(translator)
        {
            ValteMex.Administration.Contract.Utils.Require.NotNull(loggerFactory, "loggerFactory");
            ValteMex.Administration.Contract.Utils.Require.NotNull(registryProvider, "registryProvider");
            ValteMex.Administration.Contract.Utils.Require.NotNull(rxScheduler, "rxScheduler");
            ValteMex.Administration.Contract.Utils.Require.NotNull(oipHandler, "oipHandler");
            ValteMex.Administration.Contract.Utils.Require.NotNull(exceptionsProvider, "exceptionsProvider");
            
            log = loggerFactory(GetType());
            this.registryProvider = registryProvider;
            this.rxScheduler = rxScheduler;
            this.oipHandler = oipHandler;
            this.exceptionsProvider = exceptionsProvider;
            this.legacyOrion = legacyOrion;
        }

        /// <summary>
        /// Nothing runs until Connect is called. Publish shares a single subscription, and
        /// SubscribeOn moves that subscription, and with it the whole cleanup, onto rxScheduler. On
        /// success no message is emitted, only completion; on failure one Error message precedes
        /// completion. The returned disposable only logs, and it cannot interrupt the cleanup,
        /// because the cleanup has already run synchronously inside the subscribe call.
        /// </summary>
        public override IConnectableObservable<InstallExecutorMessage> Execute()
        {
            return Observable.Create<InstallExecutorMessage>(observer =>
            {
                ExecuteRegistryCleanup(observer);
                observer.OnCompleted();
                return Disposable.Create(() => log.Debug("Registry leftovers cleaner executor has unsubscribed"));
            }).SubscribeOn(rxScheduler).Publish();
        }

        public override void Abort()
        {
        }

        /// <summary>
        /// An exception from any step skips everything after it. A failing OIP call means no key is
        /// deleted, and a failure inside the loop leaves earlier subtrees deleted and later ones
        /// untouched.
        /// </summary>
        private void ExecuteRegistryCleanup(IObserver<InstallExecutorMessage> observer)
        {
            try
            {
                FinalizeOipClient();

                List<KnownRegistryPath> registryPathsToCleanup = GetRegistryPathsToCleanup();
                var registryKeyExceptions = exceptionsProvider.GetRegistryKeysToIgnore(legacyOrion);
                List<KnownRegistryPath> filteredRegistryPathsToCleanup = ApplyRegistryExceptions(registryPathsToCleanup, registryKeyExceptions);
                LogRegistryPathsToCleanup(filteredRegistryPathsToCleanup);
                foreach (KnownRegistryPath knownPath in filteredRegistryPathsToCleanup)
                    registryProvider.DeleteSubTree(knownPath.SubKeyPath, knownPath.RegistryHive);
            }
            catch (Exception ex)
            {
                log.Error($"Unhandled Exception during registryProvider Cleanup. Error: {ex}");
                // The exception is not rethrown, so the caller learns of the failure only through
                // this message; Execute still completes the stream afterwards.
                observer.OnNext(new InstallExecutorMessage() { EventType = InstallExecutorEventType.Error });
            }
        }

        private void FinalizeOipClient()
        {
            oipHandler.SendEvent(OipStrings.UninstallationHeader, "Registry leftovers cleaner called.", true, false);
            oipHandler.FinalizeSending();
        }

        /// <summary>
        /// Each of the three HKLM roots is included itself with every descendant found, and Union
        /// drops repeats among them. Prefix-matched entries from HKCU Software and the three
        /// service-key lists are then appended with AddRange, which does not remove duplicates.
        /// </summary>
        private List<KnownRegistryPath> GetRegistryPathsToCleanup()
        {
            var knownPaths = GetSubKeysRecursively(new KnownRegistryPath()
            {
                RegistryHive = RegistryHive.LocalMachine,
                SubKeyPath = @"Software\Wow6432Node\ValteMex\"
            }).Union(GetSubKeysRecursively(new KnownRegistryPath()
            {
                RegistryHive = RegistryHive.LocalMachine,
                SubKeyPath = @"Software\Wow6432Node\ValteMex.Net\"
            })).Union(GetSubKeysRecursively(new KnownRegistryPath()
            {
                RegistryHive = RegistryHive.LocalMachine,
                SubKeyPath = @"Software\ValteMex\"
            })).ToList();

            knownPaths.AddRange(GetValteMexRegistrySubKeys(RegistryHive.CurrentUser, @"Software\"));
            knownPaths.AddRange(GetValteMexRegistrySubKeys(RegistryHive.LocalMachine, @"SYSTEM\CurrentControlSet\Services"));
            knownPaths.AddRange(GetValteMexRegistrySubKeys(RegistryHive.LocalMachine, @"SYSTEM\ControlSet001\Services"));
            knownPaths.AddRange(GetValteMexRegistrySubKeys(RegistryHive.LocalMachine, @"SYSTEM\ControlSet002\Services"));

            return knownPaths;
        }

        /// <summary>
        /// This is a depth-first walk: the root comes first and each child's own walk is merged in
        /// after it, so every key precedes its descendants. Each string the provider returns for
        /// the root with an empty prefix becomes a child's full SubKeyPath in the same hive.
        /// Recursion stops where the provider returns nothing.
        /// </summary>
        private List<KnownRegistryPath> GetSubKeysRecursively(KnownRegistryPath root)
        {
            var result = new List<KnownRegistryPath>{ root };

            var subKeys = registryProvider.GetAllValuesStartsFrom(root.SubKeyPath, "", root.RegistryHive)
                .Select(x => new KnownRegistryPath() { RegistryHive = root.RegistryHive, SubKeyPath = x });

            subKeys.ForEach(krp =>
            {
                result = result.Union(GetSubKeysRecursively(krp)).ToList();
            });

            return result;
        }

        private void LogRegistryPathsToCleanup(List<KnownRegistryPath> knownRegistryPaths)
        {
            // An empty list logs nothing at all.
            if (knownRegistryPaths.Any())
            {
                var registryPathsLogMessage = new StringBuilder();
                registryPathsLogMessage.AppendLine("Following registryProvider paths will be deleted:");
                knownRegistryPaths.ForEach(x => registryPathsLogMessage.AppendLine(x.RegistryHive + ": " + x.SubKeyPath));
                log.Info(registryPathsLogMessage.ToString());
            }
        }

        /// <summary>
        /// Gathers the provider's results for each listed prefix under one hive and parent path.
        /// Union on the returned strings drops exact, case-sensitive duplicates before each one is
        /// wrapped as a KnownRegistryPath in keyType.
        /// </summary>
        private List<KnownRegistryPath> GetValteMexRegistrySubKeys(RegistryHive keyType, string path)
        {
            return registryProvider.GetAllValuesStartsFrom(path, @"ValteMex\", keyType)
                .Union(registryProvider.GetAllValuesStartsFrom(path, "SWCollector", keyType)
                .Union(registryProvider.GetAllValuesStartsFrom(path, "SWInfoService", keyType))
                .Union(registryProvider.GetAllValuesStartsFrom(path, "SWJMXBridge", keyType))
                .Union(registryProvider.GetAllValuesStartsFrom(path, "SWJobEngine", keyType))
                .Union(registryProvider.GetAllValuesStartsFrom(path, "SWSEUMAgent", keyType))
                .Union(registryProvider.GetAllValuesStartsFrom(path, "OrionModuleEngine", keyType))
                .Union(registryProvider.GetAllValuesStartsFrom(path, "NetFlowService", keyType))) 
                .Select(x => new KnownRegistryPath() { RegistryHive = keyType, SubKeyPath = x })
                .ToList();
        }

        /// <summary>
        /// A path is kept only if no exception in the same hive is its prefix or has it as a
        /// prefix, so both ancestors and descendants of an excepted key are spared. Example: with
        /// exception HKLM Software\A\B, candidate Software\A\ is dropped because deleting it would
        /// take B with it. Software\A\B\C is dropped as lying inside B, while Software\A\D is still
        /// deleted.
        /// </summary>
        private List<KnownRegistryPath> ApplyRegistryExceptions(IEnumerable<KnownRegistryPath> knownPaths, IEnumerable<KnownRegistryPath> exceptions)
            => knownPaths.Where(x => !exceptions.Any(ex => ex.RegistryHive == x.RegistryHive && (ex.SubKeyPath.StartsWith(x.SubKeyPath) || x.SubKeyPath.StartsWith(ex.SubKeyPath)))).ToList();
    }
}
