/*
 * Starts and cancels preflight checks over WCF for the local installation session. Start logs
 * legacy packages when the session's role is a scalability engine. It then asks the update path
 * resolver for an install chain built from the requested packages and the session's features to
 * install, and passes that chain to the diagnostics manager. Cancel forwards straight to the
 * diagnostics manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valtemex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.Executors.Uninstall;
using ValteMex.Administration.InstallExecutor.Extensions;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.AdminService.WCF
{
    /// <summary>
    /// UseSynchronizationContext = false keeps WCF from marshalling calls onto the host's
    /// synchronization context. With a single instance and ConcurrencyMode.Multiple, Start and
    /// Cancel can run on this object at the same time.
    /// </summary>
    [System.ServiceModel.ServiceBehavior(InstanceContextMode = System.ServiceModel.InstanceContextMode.Single, IncludeExceptionDetailInFaults = true, AutomaticSessionShutdown = true, UseSynchronizationContext = false, ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Multiple)]
    internal class PreflightCheckService : IPreflightCheckService
    {
        private readonly IDiagnosticsManager diagnosticsManager;
        private readonly IUpdatePathResolver updatePathResolver;
        private readonly IInstallationSession installationSession;
        private readonly IUninstallChainItemsProvider uninstallChainItemsProvider;
        private readonly ILegacyModulesDetector legacyModulesDetector;
        private readonly ILogger logger;

        public PreflightCheckService(
            IDiagnosticsManager diagnosticsManager,
            IUpdatePathResolver updatePathResolver,
            IInstallationSession installationSession,
            IUninstallChainItemsProvider uninstallChainItemsProvider,
            ILegacyModulesDetector legacyModulesDetector,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(diagnosticsManager, nameof(diagnosticsManager));
            Require.NotNull(updatePathResolver, nameof(updatePathResolver));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(uninstallChainItemsProvider, nameof(uninstallChainItemsProvider));
            Require.NotNull(legacyModulesDetector, nameof(legacyModulesDetector));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.diagnosticsManager = diagnosticsManager;
            this.updatePathResolver = updatePathResolver;
            this.installationSession = installationSession;
            this.uninstallChainItemsProvider = uninstallChainItemsProvider;
            this.legacyModulesDetector = legacyModulesDetector;
            this.logger = loggerFactory(this.GetType());
        }

        public void Start(IEnumerable<PackageReference> packages)
        {
            this.logger.Info("Starting preflight checks requested");
            // Legacy package logging runs only for the scalability engine role, and it runs before
            // the chain is resolved, so it is written even when resolution later fails.
            if (this.installationSession.InstallationRole.IsScalabilityEngine)
            {
                this.uninstallChainItemsProvider.LogLegacyPackagesIfExist(this.legacyModulesDetector, this.logger);
            }

            // FeaturesToInstall comes from the session, not from the caller, so the chain combines
            // the caller's packages with the session's feature selection.
            var installChain = this.updatePathResolver.GetInstallChain(packages, this.installationSession.FeaturesToInstall);
            // A null chain stops here: the error is logged and a NullReferenceException goes to
            // the caller, so the diagnostics manager never receives a null chain.
            if (installChain == null)
            {
                this.logger.Error("Failed to calculate install chain");
                throw new NullReferenceException("Install chain model is empty");
            }

            this.logger.Info("Starting preflight checks");
            this.diagnosticsManager.StartPreflightCheck(installChain);
            this.logger.Debug("Preflight checks started");
        }

        public void Cancel()
        {
            this.logger.Info("Cancelling preflight checks.");
            // Cancellation is delegated entirely, and this service keeps no record of whether
            // checks were ever started.
            this.diagnosticsManager.Cancel();
            this.logger.Debug("Cancelling preflight checks.");
        }
    }
}
