/*
 * Decides which products and features the main poller reports: either the target set chosen for
 * the current installation session, or what is already installed. GetProducts and GetFeatures
 * share one decision, ShouldSelectTargetElements, which reads the main poller session state on
 * every call. When it holds, values come from the installation session values provider. Otherwise
 * products come from the installed packages cache, converted to package references, and features
 * come from the installed features store. Nothing is cached in this class, so each call reflects
 * the providers' current state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Utils;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.Installer;
using ValteMex.Administration.Installer.Utils;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.InstalledProducts
{
    /// <summary>
    /// Provides installed products on main poller.
    /// </summary>
    public class MainPollerInstalledProductsProvider : IMainPollerInstalledProductsProvider
    {
        private readonly IMainPollerSessionStateProvider mainPollerSessionStateProvider;
        private readonly IInstallationSessionValuesProvider installationSessionValuesProvider;
        private readonly IInstalledPackagesCache installedPackagesCache;
        private readonly IInstalledFeaturesStore installedFeaturesStore;
        private readonly ICuSessionChecker cuSessionChecker;
        private readonly ILogger logger;

        [UsedImplicitly]
        public MainPollerInstalledProductsProvider(
            IMainPollerSessionStateProvider mainPollerSessionStateProvider,
            IInstallationSessionValuesProvider installationSessionValuesProvider,
            IUpdatePathResolver updatePathResolver,
            IInstalledPackagesCache installedPackagesCache,
            IProductModelSelector productModelSelector,
            IInstalledFeaturesStore installedFeaturesStore,
            ICentralizedUpgradeInfoProvider centralizedUpgradeInfoProvider,
            ICuSessionChecker cuSessionChecker,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(mainPollerSessionStateProvider, nameof(mainPollerSessionStateProvider));
            Require.NotNull(installationSessionValuesProvider, nameof(installationSessionValuesProvider));
            Require.NotNull(updatePathResolver, nameof(updatePathResolver));
            Require.NotNull(installedPackagesCache, nameof(installedPackagesCache));
            Require.NotNull(productModelSelector, nameof(productModelSelector));
            Require.NotNull(installedFeaturesStore, nameof(installedFeaturesStore));
            Require.NotNull(centralizedUpgradeInfoProvider, nameof(centralizedUpgradeInfoProvider));

            this.mainPollerSessionStateProvider = mainPollerSessionStateProvider;
            this.installationSessionValuesProvider = installationSessionValuesProvider;
            this.installedPackagesCache = installedPackagesCache;
            this.installedFeaturesStore = installedFeaturesStore;
            this.cuSessionChecker = cuSessionChecker;
            // The logger is created for the runtime type, so log entries carry the concrete class
            // even from a subclass.
            this.logger = loggerFactory(GetType());
        }

        /// <summary>
        /// Gets products to be installed on MP.
        /// </summary>
        /// <returns>New products selected for installation.</returns>
        public PackageReference[] GetProducts()
        {
            // Target products win only while an update or connection check is in play and the main
            // is not in CU and finished; otherwise the installed set is returned.
            if (ShouldSelectTargetElements())
            {
                // The session's target array is returned as is after logging its count and each
                // name and version; an empty array logs a count of zero and returns empty.
                var packageReferences = installationSessionValuesProvider.GetMainPollerTargetProducts();
                logger.Info($"Getting {packageReferences.Length} products (to be installed on MP) for Scalability Engine.");
                foreach (var package in packageReferences)
                {
                    logger.Info($"Got {package.Name} {package.Version} (to be installed on MP) for Scalability Engine");
                }

                return packageReferences;
            }

            return GetInstalledProducts();
        }

        /// <summary>
        /// Gets installed products on MP.
        /// </summary>
        /// <returns>Installed products.</returns>
        public PackageReference[] GetInstalledProducts()
        {
            // Each cached package is mapped with ToPackageReference and materialized once, so both
            // the count log and the loop below see the same elements.
            var packageReferences = installedPackagesCache.GetInstalledPackages()
                .Select(item => item.ToPackageReference()).ToArray();

            logger.Info($"Getting {packageReferences.Length} installed products (installed on MP) for Scalability Engine");
            foreach (var package in packageReferences)
            {
                logger.Info($"Got {package.Name} {package.Version} (installed on MP) for Scalability Engine");
            }

            return packageReferences;
        }

        /// <summary>
        /// Gets features to be installed on MP.
        /// </summary>
        /// <returns>New features selected for installation.</returns>
        public IEnumerable<string> GetFeatures()
        {
            if (ShouldSelectTargetElements())
            {
                // ToArrayIfNeeded yields an array, so Length can be logged and the same elements
                // returned.
                var features = installationSessionValuesProvider.GetMainPollerTargetFeatures().ToArrayIfNeeded();
                logger.Info($"Getting {features.Length} features (to be installed on MP) for Scalability Engine.");
                return features;
            }

            // Unlike GetInstalledProducts, this path logs nothing.
            return installedFeaturesStore.GetInstalledFeatures().ToArrayIfNeeded();
        }

        /// <summary>
        /// The rule is (updatable OR connection check running or pending) AND NOT (main in CU and
        /// finished). Example: not updatable, check pending, not finished gives true; updatable but
        /// finished gives false.
        /// </summary>
        private bool ShouldSelectTargetElements()
        {
            return (mainPollerSessionStateProvider.IsMainPollerUpdatable()
                    || mainPollerSessionStateProvider.IsConnectionCheckRunningOrPendingOnMain())
                   && !mainPollerSessionStateProvider.IsMainInCuAndFinished();
        }
    }
}
