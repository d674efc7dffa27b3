/*
 * Keeps one ActiveDiagnosticsProxy for the health-page scenario, building it on first use and
 * rebuilding it whenever it is missing or reports itself invalid. The constructor works out the
 * diagnostics engine path once, by downloading it or falling back to the embedded installer. The
 * Proxy getter takes proxyLock and calls RecreateProxy, which disposes the old proxy and then
 * calls CreateContractInternal up to five times. Each attempt sets the culture from the registry,
 * builds the contract from the stored path and publishes a new proxy through the private setter.
 */
using System;
using ExecutionScenario = ValteMex.Administration.ActiveDiagnosticsService.Contract.ExecutionScenario;
using ValteMex.Administration.ActiveDiagnosticsService.Wrappers;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils;
using ValteMex.Orion.ActiveDiagnostics.Contract;
using Valtemex.Administration.ActiveDiagnosticsManager;
using SystemInterface.Microsoft.Win32;

namespace ValteMex.Administration.ActiveDiagnosticsService
{
    public sealed class ActiveDiagnosticsServiceManager : IProxyProvider, IDisposable
    {
        private readonly ILogger log;
        /// <summary>
        /// Number of CreateContractInternal attempts RecreateProxy makes before it logs an error
        /// and gives up.
        /// </summary>
        private const int CreateContractRetries = 5;
        private ActiveDiagnosticsProxy proxy;
        /// <summary>
        /// Guards the proxy field; Monitor locks are reentrant, so the getter can call
        /// RecreateProxy and reach the setter on the same thread without deadlocking.
        /// </summary>
        private readonly object proxyLock = new object();
        private readonly IActiveDiagnosticsServiceDataAccess dataAccess;
        private readonly string activeDiagnosticsPath;
        private readonly IActiveDiagnosticsFileProvider activeDiagnosticsFileProvider;
        private readonly IRegistry registry;

        public ActiveDiagnosticsServiceManager(
            Func<Type, ILogger> loggerFactory,
            IActiveDiagnosticsServiceDataAccess dataAccess,
            IActiveDiagnosticsFileProvider activeDiagnosticsFileProvider,
            IRegistry registry)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(dataAccess, nameof(dataAccess));
            Require.NotNull(activeDiagnosticsFileProvider, nameof(activeDiagnosticsFileProvider));
            Require.NotNull(registry, nameof(registry));

            this.log = loggerFactory(GetType());
            this.dataAccess = dataAccess;
            this.activeDiagnosticsFileProvider = activeDiagnosticsFileProvider;
            this.registry = registry;
            // The path is resolved only here, so every later contract uses it; after a failed
            // download the embedded engine is used for this manager's whole lifetime.
            activeDiagnosticsPath = GetActiveDiagnosticsPath();
        }

        public ActiveDiagnosticsProxy Proxy
        {
            get
            {
                lock(proxyLock)
                {
                    // A proxy that exists but is no longer valid is rebuilt just like a missing
                    // one.
                    if (proxy == null || !proxy.IsValid)
                        RecreateProxy();
                    return proxy;
                }
            }

            private set
            {
                lock(proxyLock)
                {
                    proxy = value;
                }
            }
        }

        /// <summary>
        /// The one proxy this manager keeps is built over the health-page contract, so no other
        /// scenario is served.
        /// </summary>
        public ActiveDiagnosticsProxy GetProxyForScenario(ExecutionScenario executionScenario)
        {
            // Every other scenario value throws, so callers must ask only for OrionHealthPage.
            if (executionScenario != ExecutionScenario.OrionHealthPage)
                throw new NotSupportedException("Execution scenario " + executionScenario + " is not supported.");
            return Proxy;
        }

        public void DisposeProxies()
        {
            Dispose();
        }

        public void RecreateProxy()
        {
            lock (proxyLock)
            {
                if (proxy != null)
                {
                    proxy.Dispose();
                }
            }

            // The loop stops at the first success; each failed attempt has already been logged by
            // CreateContractInternal.
            for (int i = 0; i < CreateContractRetries; i++)
            {
                if (CreateContractInternal())
                    return;
            }

            log.Error($"CreateContract failed {CreateContractRetries} times. Cannot recreate contract.");
        }

        public void Dispose()
        {
            if (proxy != null)
            {
                proxy.Dispose();
                proxy = null;
            }
        }

        private bool CreateContractInternal()
        {
            try
            {
                // The culture is set again on every attempt, before the contract is built.
                LocaleConfigurator.SetCultureBaseOnInstalledProductsLocale(registry);

                var contractFactory = new ContractFactory();

                var contract = contractFactory.CreateForOrionHealthPage(
                        activeDiagnosticsPath,
                        new LogWrapper(log, "ADS: "));

                // The lambda captures this one contract, so each call gives a new ContractWrapper
                // around the same contract object.
                Proxy = new ActiveDiagnosticsProxy(log, dataAccess, () => new ContractWrapper(contract));

                log.Info("CreateContractInternal: ActiveDiagnosticsProxy created");
                return true;
            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown, so a failure returns false and
                // RecreateProxy can try again.
                log.Error($"CreateContractInternal: {e}");
            }

            return false;
        }

        private string GetActiveDiagnosticsPath()
        {
            try
            {
                return activeDiagnosticsFileProvider.DownloadDiagnosticsEngine(null);
            }
            catch (Exception e)
            {
                // Any download error leads to the embedded path, but an exception from the
                // embedded lookup leaves the constructor.
                log.Warn("Error when downloading ActiveDiagnostics. Falling back on embedded (local) ActiveDiagnostics", e);
                return activeDiagnosticsFileProvider.GetActiveEmbeddedDiagsInstallerPath();
            }
        }
    }
}
