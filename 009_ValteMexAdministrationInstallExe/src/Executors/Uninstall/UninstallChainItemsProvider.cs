/*
 * Works out which installers an uninstall should run, in two variants selected by legacyOrion, and
 * caches each variant. Installed products and components from the current setup go to the
 * detector, which picks the packages to remove. The resolver turns those packages into an ordered
 * product path. Each product is expanded into its distinct product-type installers, agent and WPM
 * player items may be added, and several exclusion filters are applied. Each variant is computed
 * on its first request through its own Lazy and reused until InvalidateCache replaces both.
 */
#region

using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Administration.UpdatePathResolver;
using ValteMex.ReleaseManagement.Model;

#endregion

namespace ValteMex.Administration.InstallExecutor.Executors.Uninstall
{
    public class UninstallChainItemsProvider : IUninstallChainItemsProvider
    {
        private readonly ICurrentSetupInfo currentSetup;
        private readonly IUninstallPathResolver uninstallPathResolver;
        private readonly IPackagesToUninstallDetector packagesToUninstallDetector;
        private readonly ILogger logger;
        private readonly IAgentUninstallItemProvider agentUninstallItemProvider;
        private readonly IWpmPlayerUninstallItemProvider wpmPlayerUninstallItemProvider;
        private readonly ICatalogCacheInvalidator catalogCacheInvalidator;
        private readonly IOptions options;
        private readonly ICentralizedUpgradeInfoProvider centralizedUpgradeInfoProvider;
        private readonly IHostConfiguration hostConfiguration;

        // Initialized by Initialize()
        private System.Lazy<IEnumerable<InstallChainItem>> observabilityUninstallChain;

        /// <summary>
        /// Built with legacyOrion set to true, which also reloads the catalog in legacy mode around
        /// the calculation.
        /// </summary>
        private System.Lazy<IEnumerable<InstallChainItem>> legacyModulesUninstallChain;

        public UninstallChainItemsProvider(
            ICurrentSetupInfo currentSetup,
            IUninstallPathResolver uninstallPathResolver,
            IPackagesToUninstallDetector packagesToUninstallDetector,
            IAgentUninstallItemProvider agentUninstallItemProvider,
            IWpmPlayerUninstallItemProvider wpmPlayerUninstallItemProvider,
            ILoggerFactory loggerFactory,
            ICatalogCacheInvalidator catalogCacheInvalidator,
            IOptions options,
            ICentralizedUpgradeInfoProvider centralizedUpgradeInfoProvider,
            IHostConfiguration hostConfiguration)
        {
            Require.NotNull(currentSetup, "currentSetup");
            Require.NotNull(uninstallPathResolver, "uninstallPathResolver");
            Require.NotNull(packagesToUninstallDetector, "packagesToUninstallDetector");
            Require.NotNull(agentUninstallItemProvider, "agentUninstallItemProvider");
            Require.NotNull(wpmPlayerUninstallItemProvider, "wpmPlayerUninstallItemProvider");
            Require.NotNull(loggerFactory, "loggerFactory");
            Require.NotNull(catalogCacheInvalidator, "catalogCacheInvalidator");
            Require.NotNull(options, "options");
            Require.NotNull(centralizedUpgradeInfoProvider, "centralizedUpgradeInfoProvider");
            Require.NotNull(hostConfiguration, "hostConfiguration");

            this.currentSetup = currentSetup;
            this.uninstallPathResolver = uninstallPathResolver;
            this.packagesToUninstallDetector = packagesToUninstallDetector;
            this.agentUninstallItemProvider = agentUninstallItemProvider;
            this.wpmPlayerUninstallItemProvider = wpmPlayerUninstallItemProvider;
            this.catalogCacheInvalidator = catalogCacheInvalidator;
            this.options = options;
            this.centralizedUpgradeInfoProvider = centralizedUpgradeInfoProvider;
            this.hostConfiguration = hostConfiguration;
            logger = loggerFactory.Create(this);


            // Both Lazy fields must exist before GetUninstallChainItems is called; nothing is
            // computed here, only on the first Value read.
            Initialize();
        }

        /// <summary>
        /// The first call for each mode does the full calculation, and later calls reuse its
        /// result. Under the default Lazy mode, an exception thrown while computing is cached and
        /// rethrown on each later read until InvalidateCache runs.
        /// </summary>
        public IEnumerable<InstallChainItem> GetUninstallChainItems(bool legacyOrion)
        {
            if (legacyOrion)
                return legacyModulesUninstallChain.Value;

            return observabilityUninstallChain.Value;
        }

        /// <summary>
        /// Both chains are reset whatever legacyOrion is. The new Lazy instances make the next read
        /// for either mode recalculate from the current setup.
        /// </summary>
        public void InvalidateCache(bool legacyOrion)
        {
            observabilityUninstallChain = null;
            legacyModulesUninstallChain = null;
            Initialize();
        }

        private IEnumerable<InstallChainItem> GetUninstallChainItemsInternal(bool legacyOrion)
        {
            List<ProductModel> uninstallationPath = CalculateUninstallationPath(legacyOrion).ToList();

            logger.Debug("Expanding products/components model to get installers to uninstall...");

            // Each product is paired with its installers, deduplicated by UpgradeCode. Only
            // Product-type installers outside the THIRD-PARTY family become chain items, each
            // stamped with the owning product's DisplayVersion.
            var currentChainItems = uninstallationPath
                .SelectMany(GetUniqueInstallers,
                    (productModel, installer) => new
                    {
                        productModel = productModel,
                        installer = installer
                    })
                .Where(i => i.installer.InstallType == ResourceType.Product 
                && (i.installer.PackageFamily == null || i.installer.PackageFamily.EqualsIgnoreCase("THIRD-PARTY") == false))   // Do not try to uninstall third party packages as they not supported by WixToolset. They share the same UpgradeCode/ProductCode as ValteMex components
                .Select(i => new InstallChainItem(i.productModel, i.installer, i.productModel.DisplayVersion))
                .ToList();

            InstallChainItem[] resultUninstallChain = FilterOutUninstallChain(currentChainItems, legacyOrion).ToArrayIfNeeded();

            // Used only for the debug log: each item appears as its repository file name or its
            // installer name, and an item with neither shows as an empty entry.
            var filteredMsis = string.Join(", ", resultUninstallChain.Select(x => GetInstallerMsiName(x) ?? ""));
            logger.Debug($"Final uninstall chain after applying all filters: {filteredMsis}");

            return resultUninstallChain;
        }

        /// <summary>
        /// Adds to the list it is given. Extra items are appended before filtering, so the agent
        /// and WPM player items must also pass the product-id and empty-field checks below; for
        /// example, an agent item without an InstallerUpgradeCode is added and then removed.
        /// </summary>
        private IEnumerable<InstallChainItem> FilterOutUninstallChain(List<InstallChainItem> currentChainItems, bool legacyOrion)
        {
            if (options.Uninstall)
            {
                InstallChainItem agentUninstallChainItem = agentUninstallItemProvider.GetAgentUninstallItem();

                if (agentUninstallChainItem != null)
                    currentChainItems.Add(agentUninstallChainItem);
            }

            if (legacyOrion)
            {
                IList<InstallChainItem> wpmPlayerUninstallChainItems = wpmPlayerUninstallItemProvider.GetWpmPlayerUninstallItem();

                if (wpmPlayerUninstallChainItems.Any())
                    currentChainItems.AddRange(wpmPlayerUninstallChainItems);
            }

            //ValteMex Desktop Notification Tool should not be uninstalled
            currentChainItems = currentChainItems.Where(item => !item.ProductId.EqualsIgnoreCase("DESKTOPNOTIFICATIONTOOL")).ToList();

            //Do not uninstall components with no data specified
            currentChainItems = currentChainItems.Where(x => string.IsNullOrEmpty(x.ProductId) == false
                && string.IsNullOrEmpty(x.ProductName) == false
                && string.IsNullOrEmpty(x.InstallerProductCode) == false
                && string.IsNullOrEmpty(x.InstallerUpgradeCode) == false).ToList();

            // Any result other than true keeps SWA items. This Where is deferred and runs when the
            // caller materializes the returned sequence.
            if (centralizedUpgradeInfoProvider.IsServerParticipateInCentralizedUpgradeSession(hostConfiguration.HostName) == true)
                return currentChainItems.Where(c => c.ProductId.EqualsIgnoreCase("SWA") == false);
            return currentChainItems;
        }

        /// <summary>
        /// GroupBy keeps groups in order of first appearance, so the earliest installer for each
        /// UpgradeCode wins. For example, an MSI followed by a package that share code U leaves
        /// only the MSI. Installers with a null UpgradeCode also form one group, so only the first
        /// of them remains.
        /// </summary>
        private IEnumerable<InstallerModel> GetUniqueInstallers(ProductModel productModel)
        {
            //It's possible to have MSI and Package with exactly the same UpgradeCode
            return productModel.Installers
                .GroupBy(x => x.UpgradeCode)
                .Select(x => x.First());
        }

        /// <summary>
        /// In legacy mode the catalog is reloaded with legacy data before the detector and resolver
        /// run, then switched back to non-legacy once the chain is returned. Products and
        /// components are merged with Union, so an entry equal in both lists is referenced once.
        /// </summary>
        private IEnumerable<ProductModel> CalculateUninstallationPath(bool legacyOrion)
        {
            if (legacyOrion)
            {
                logger.Info("Legacy mode is enabled");
                RefreshCatalog(true);
            }

            IEnumerable<PackageReference> installedComponents = currentSetup.Products.Union(currentSetup.Components)
                .Select(x => x.ToPackageReference());

            IEnumerable<PackageReference> packagesToUninstall = packagesToUninstallDetector.GetPackagesToUninstall(installedComponents)
                .Select(package => package.ToPackageReference());

            var result = uninstallPathResolver.GetUninstallChain(packagesToUninstall);

            if (legacyOrion)
            {
                RefreshCatalog(false);
            }

            return result;
        }

        private void RefreshCatalog(bool legacy)
        {
            logger.Info($"Invalidate product catalog cache");
            catalogCacheInvalidator.InvalidateCacheAndForceReload(legacy);
        }

        private void Initialize()
        {
            observabilityUninstallChain = new System.Lazy<IEnumerable<InstallChainItem>>(() => GetUninstallChainItemsInternal(false));
            legacyModulesUninstallChain = new System.Lazy<IEnumerable<InstallChainItem>>(() => GetUninstallChainItemsInternal(true));
        }

        /// <summary>
        /// A repository location such as ...\packages\Agent.msi yields Agent.msi. Without a
        /// repository the installer name is returned, which may be null.
        /// </summary>
        private string GetInstallerMsiName(InstallChainItem item)
        {
            if (item.InstallerRepository != null)
                return System.IO.Path.GetFileName(item.InstallerRepository.ToString());

            return item.InstallerName;
        }
    }
}
