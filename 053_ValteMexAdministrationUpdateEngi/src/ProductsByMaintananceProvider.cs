/*
 * Adjusts a caller's product selection, either capping versions at the latest licensed maintenance
 * version or raising them to the newest version available for what is installed. The
 * newest-version list is built lazily from the update path resolver's upgrade options plus the
 * highest installed platform component, then cached in a field and read while the refresh
 * service's lock is held. The refresh service calls Reset, which clears that cache so the next
 * read rebuilds it. Both adjust methods return new SelectedProduct instances, except when no
 * licence data exists, in which case the input collection itself is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.UpdateEngine
{
    public sealed class ProductsByMaintananceProvider : IProductsByMaintananceProvider, IResetable
    {
        #region Constructor

        public ProductsByMaintananceProvider(
            IRefreshService refreshService,
            IProductLicenseDetector productLicenseDetector,
            IProductModelProvider productModelProvider,
            Func<Type, ILogger> loggerFactory,
            IDisplayVersionFormatter displayVersionFormatter,
            IUpdatePathResolver updatePathResolver,
            ICurrentSetupInfo currentSetupInfo)
        {
            Require.NotNull(refreshService, nameof(refreshService));
            Require.NotNull(productLicenseDetector, nameof(productLicenseDetector));
            Require.NotNull(productModelProvider, nameof(productModelProvider));
            Require.NotNull(displayVersionFormatter, nameof(displayVersionFormatter));
            Require.NotNull(updatePathResolver, nameof(updatePathResolver));
            Require.NotNull(currentSetupInfo, nameof(currentSetupInfo));
            this.refreshService               = refreshService;
            this.productLicenseDetector       = productLicenseDetector;
            this.productModelProvider         = productModelProvider;
            this.logger                       = loggerFactory(GetType());
            this.displayVersionFormatter      = displayVersionFormatter;
            this.updatePathResolver           = updatePathResolver;
            this.currentSetupInfo             = currentSetupInfo;

            // Subscribing registers this instance for Reset callbacks; without it the cached list
            // would never be cleared after a refresh.
            refreshService.Subscribe(this);
        }

        #endregion

        /// <summary>
        /// The refresh type is ignored, so every kind of refresh drops the cache.
        /// </summary>
        public void Reset(RefreshType type)
        {
            this.latestVersionsOfInstalledProducts = null;
        }

        /// <summary>
        /// Only products with ProductToUpdate set can have their version lowered; the rest are
        /// copied unchanged.
        /// </summary>
        public IReadOnlyCollection<SelectedProduct> AdjustToMaintanance(IReadOnlyCollection<SelectedProduct> selectedProducts)
        {
            Require.NotNull(selectedProducts, nameof(selectedProducts));
            
            return GetLicensedVersions(selectedProducts);
        }

        public IReadOnlyCollection<SelectedProduct> AdjustToLatest(IReadOnlyCollection<SelectedProduct> selectedProducts)
        {
            Require.NotNull(selectedProducts, nameof(selectedProducts));

            return GetLatestVersions(selectedProducts);
        }

        /// <summary>
        /// Returns list of products installed on the system with their latest available versions.
        /// </summary>
        /// <returns>Newest versions of installed products.</returns>
        public IList<SelectedProduct> GetLatestVersionsOfInstalledProducts()
        {
            // The handle from LockRefresh is disposed when the block exits, so the lock covers
            // both reading the cache and building it.
            using (this.refreshService.LockRefresh())
            {
                // The list is built only while the field is null, which means on the first call or
                // after a Reset. Every caller then receives the same list instance.
                return this.latestVersionsOfInstalledProducts ?? (this.latestVersionsOfInstalledProducts = GetInitialProductSelection());
            }
        }
        
        
        IReadOnlyCollection<SelectedProduct> GetLatestVersions(IReadOnlyCollection<SelectedProduct> selectedProducts)
        {
            logger.Debug("Getting list of newest versions of selected products");
            
            return selectedProducts
                .Select(NewestUpgradeableProduct)
                .ToArrayIfNeeded();
        }

        private SelectedProduct NewestUpgradeableProduct(SelectedProduct x)
        {
            // This runs once per selected product, but only the first call builds the list; later
            // calls read the cache. If two entries share a ProductId, the first one wins.
            SelectedProduct latestVersionOfInstalledProduct = this.GetLatestVersionsOfInstalledProducts()
                .FirstOrDefault(y => y.ProductId == x.ProductId);

            // For example, a selected 2.0 with an installed latest of 3.0 becomes 3.0 with the
            // latest's display version. A latest of 1.5 keeps 2.0. Equal versions take the
            // latest's display version.
            if (!x.ProductToUpdate ||
                latestVersionOfInstalledProduct == null ||
                latestVersionOfInstalledProduct.Version < x.Version)
            {
                return new SelectedProduct(x.ProductId, x.Version, x.Name, x.ProductToUpdate, x.IsMandatory, x.HasBeenSelectedBySystem, x.DisplayVersion);
            }

            return new SelectedProduct(x.ProductId, latestVersionOfInstalledProduct.Version, x.Name, x.ProductToUpdate, x.IsMandatory, x.HasBeenSelectedBySystem, latestVersionOfInstalledProduct.DisplayVersion);
        }

        private IReadOnlyCollection<SelectedProduct> GetLicensedVersions(IReadOnlyCollection<SelectedProduct> selectedProducts)
        {
            logger.Debug("Getting list of versions of selected products limited to maintanance");
            
            var licensedProducts = productLicenseDetector.GetLatestLicensedVersionByProductId();

            // With a null or empty licence map, the original collection is returned as-is rather
            // than copied.
            if (licensedProducts == null || !licensedProducts.Any())
            {
                return selectedProducts;
            }

            // ToList evaluates the projection once, so the licence lookup is not repeated each
            // time the result is enumerated.
            IReadOnlyCollection<SelectedProduct> limitedProducts = selectedProducts.Select(
                product => LimitedUpgradeableProduct(product, licensedProducts)).ToList();

            return limitedProducts;
        }

        private SelectedProduct LimitedUpgradeableProduct(SelectedProduct product, IDictionary<string, Version> licensedProducts)
        {
            if (product.ProductToUpdate)
            {
                // When the id is absent, maxLicensedVersion stays null, which GetAdjustedVersion
                // treats as no cap.
                licensedProducts.TryGetValue(product.ProductId, out var maxLicensedVersion);

                return new SelectedProduct(
                    product.ProductId,
                    GetAdjustedVersion(product.Version, maxLicensedVersion),
                    product.Name,
                    product.ProductToUpdate,
                    product.IsMandatory,
                    product.HasBeenSelectedBySystem,
                    product.DisplayVersion);
            }
            
            return new SelectedProduct(
                product.ProductId,
                product.Version,
                product.Name,
                product.ProductToUpdate,
                product.IsMandatory,
                product.HasBeenSelectedBySystem,
                product.DisplayVersion);
        }
        
        /// <summary>
        /// Returns the smaller of the two versions, and a null licence means no limit. With a
        /// selected 5.2, a licensed 5.0 gives 5.0, a licensed 6.0 gives 5.2, and a null gives 5.2.
        /// </summary>
        private static Version GetAdjustedVersion(Version selectedVersion, Version maxLicensedVersion) =>
            maxLicensedVersion == null || maxLicensedVersion > selectedVersion ? selectedVersion : maxLicensedVersion;
        
        private IList<SelectedProduct> GetInitialProductSelection()
        {
            // Upgrade options with no applicable update are dropped. Each remaining update is
            // marked as to update, not mandatory and not system-selected, and its display version
            // comes from the product model for that id and version.
            List<SelectedProduct> installedProducts = this.updatePathResolver.GetCurrentSetupUpgradeOptions()
                .Select(product => product.GetNewestApplicableUpdateOrNull())
                .Where(update => update != null)
                .Select(update =>
                {
                    ProductModel updateToInstall = this.productModelProvider.GetProductModel(update.Id, update.Version);
                    return new SelectedProduct(update.Id, update.Version, update.Name, true, false, false, this.displayVersionFormatter.GetDisplayVersion(updateToInstall));
                })
                .ToList();

            // Only the highest-versioned component for which IsOrionPlatform is true is kept; if
            // there is none, nothing is added.
            var platform = this.currentSetupInfo.Components
                .Where(x => x.IsOrionPlatform())
                .OrderByDescending(x => x.Version)
                .FirstOrDefault();

            if (platform != null)
            {
                // The platform is added at its installed version and flagged as selected by the
                // system. Because it is appended after the updates, an update sharing its id is
                // found first by NewestUpgradeableProduct.
                SelectedProduct alreadyInstalledPlatform = new SelectedProduct(platform.Id, platform.Version, platform.Name,
                             true, false, true, platform.DisplayVersion);
                installedProducts.Add(alreadyInstalledPlatform);
            }

            return installedProducts;
        }

        readonly IRefreshService refreshService;
        readonly IProductLicenseDetector productLicenseDetector;
        readonly IProductModelProvider productModelProvider;
        readonly ILogger logger;
        readonly IDisplayVersionFormatter displayVersionFormatter;
        readonly IUpdatePathResolver updatePathResolver;
        readonly ICurrentSetupInfo currentSetupInfo;
        /// <summary>
        /// A null value marks the cache as not yet built or cleared by Reset.
        /// </summary>
        IList<SelectedProduct> latestVersionsOfInstalledProducts;
    }
}
