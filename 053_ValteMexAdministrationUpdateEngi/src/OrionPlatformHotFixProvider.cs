/*
 * Decides which Orion platform hotfix, if any, should be offered alongside a set of selected
 * products. GetOrionPlatformWithHotFixToInstall first finds the highest ORIONPLATFORM version
 * required by the selected products (optionally remapped through maintenance) and by the installed
 * platform. It then looks up the newest default-branch hotfix in the filtered catalog that
 * requires exactly that base version. When a custom package contains a platform, that package is
 * compared against the original platform from the injected original-platform provider instead. A
 * result is returned only when the candidate is strictly newer than its baseline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdateEngine
{
    public class OrionPlatformHotFixProvider : IOrionPlatformHotFixProvider
    {
        private readonly IProductModelProvider productModelProvider;
        private readonly IRequirementsProvider requirementsProvider;
        private readonly ICurrentSetupInfo currentSetupInfo;
        private readonly IProductsByMaintananceProvider productsByMaintananceProvider;
        private readonly ICustomPackagesProvider customPackagesProvider;
        private readonly IOriginalOrionPlatformHotfixProvider originalOrionPlatformHotfixProvider;
        private readonly IFilteredProductCatalogProvider productCatalogProvider;

        public OrionPlatformHotFixProvider(IProductModelProvider productModelProvider, IFilteredProductCatalogProvider productCatalogProvider, IRequirementsProvider requirementsProvider,
            ICurrentSetupInfo currentSetupInfo, IProductsByMaintananceProvider productsByMaintananceProvider, ICustomPackagesProvider customPackagesProvider, 
            IOriginalOrionPlatformHotfixProvider originalOrionPlatformHotfixProvider)
        {
            Require.NotNull(productModelProvider, "productModelProvider");
            Require.NotNull(productCatalogProvider, "productCatalogProvider");
            Require.NotNull(requirementsProvider, "requirementsProvider");
            Require.NotNull(currentSetupInfo, "currentSetupInfo");
            Require.NotNull(productsByMaintananceProvider, "productsByMaintananceProvider");
            Require.NotNull(customPackagesProvider, nameof(customPackagesProvider));
            Require.NotNull(originalOrionPlatformHotfixProvider, nameof(originalOrionPlatformHotfixProvider));

            this.productModelProvider = productModelProvider;
            this.productCatalogProvider = productCatalogProvider;
            this.requirementsProvider = requirementsProvider;
            this.currentSetupInfo = currentSetupInfo;
            this.productsByMaintananceProvider = productsByMaintananceProvider;
            this.customPackagesProvider = customPackagesProvider;
            this.originalOrionPlatformHotfixProvider = originalOrionPlatformHotfixProvider;
        }
            
        /// <summary>
        /// Picks the highest-version platform component among the current setup's components, or
        /// null when none is a platform.
        /// </summary>
        public ProductModel GetInstalledOrionPlatform()
        {
            return currentSetupInfo
                .Components
                .Where(x => x.IsOrionPlatform())
                .OrderByDescending(x => x.Version)
                .FirstOrDefault();
        }

        public ProductModel GetOrionPlatformWithHotFixToInstall(IReadOnlyCollection<SelectedProduct> selectedProducts)
        {
            // Maintenance adjustment is applied by default.
            return GetOrionPlatformWithHotFixToInstall(selectedProducts, true);
        }

        public ProductModel GetOrionPlatformWithHotFixToInstall(IReadOnlyCollection<SelectedProduct> selectedProducts, bool adjustToMaintanance)
        {
            // All three candidates are computed up front, even though only one pair is used by the
            // branch taken below.
            var latestOrionPlatformForSelectedProducts = GetLatestOrionPlatformForSelectedProducts(selectedProducts, adjustToMaintanance);
            var latestOrionPlatformHf = GetLatestOrionPlatformHf(latestOrionPlatformForSelectedProducts);
            var originalOrionPlatformFromSelectedProducts = originalOrionPlatformHotfixProvider.GetOriginalOrionPlatformFromSelectedProducts(selectedProducts);
            
            var customOrionPlatform = customPackagesProvider.Components.FirstOrDefault(component => component.IsOrionPlatform());
            var installedOrionPlatform = GetInstalledOrionPlatform();
            // If an installed hotfix is already newer than the platform version the selection
            // needs, nothing is offered; an installed 2020.2.1 against a required 2020.2 returns
            // null.
            if (installedOrionPlatform != null && latestOrionPlatformForSelectedProducts != null && installedOrionPlatform.IsOrionPlatformHotfix() &&
                installedOrionPlatform.Version > latestOrionPlatformForSelectedProducts.Version)
                return null;
            
            // Without a custom platform package, the newest catalog hotfix is compared with the
            // required platform; with one, the custom package is compared with the original
            // platform mapped from the selected products.
            if (customOrionPlatform == null)
            {
                return GetOrionPlatformWithHotFixToDisplay(latestOrionPlatformHf, latestOrionPlatformForSelectedProducts);
            }
            
            return GetOrionPlatformWithHotFixToDisplay(customOrionPlatform, originalOrionPlatformFromSelectedProducts);
        }

        /// <summary>
        /// Returns newest only when both values exist and newest is strictly higher: 2020.2.1 over
        /// 2020.2 returns the hotfix, while 2020.2 over 2020.2, or any null, returns null.
        /// </summary>
        private static ProductModel GetOrionPlatformWithHotFixToDisplay(ProductModel newest, ProductModel original)
        {
            if (original != null && newest != null && original.Version < newest.Version)
                return newest;
            return null;
        }

        
        /// <summary>
        /// Resolves the base platform behind the given one, then scans the catalog for
        /// default-branch hotfixes whose requirements include ORIONPLATFORM at exactly that base
        /// version, returning the highest; null input gives null.
        /// </summary>
        private ProductModel GetLatestOrionPlatformHf(ProductModel latestOrionPlatformForSelectedProducts)
        {
            if (latestOrionPlatformForSelectedProducts == null)
                return null;

            ProductModel latestNotHfOrionPlatformForSelectedProducts;
            // When the required platform is itself a hotfix, its base release is resolved from its
            // requirements, so the search runs relative to the base and not the hotfix.
            if (latestOrionPlatformForSelectedProducts.Stage == ProductStage.Hf)
            {
                latestNotHfOrionPlatformForSelectedProducts = GetOrionPlatformFromHf(latestOrionPlatformForSelectedProducts);
            }
            else
            {
                latestNotHfOrionPlatformForSelectedProducts = latestOrionPlatformForSelectedProducts;
            }
            
            var productCatalogModel = productCatalogProvider.GetProductCatalogModel();

            // The version bound only prefilters candidates; the exact requirement match below
            // decides which hotfixes count.
            var orionPlatformHotfixes = productCatalogModel.Catalog.Where(p => p.IsOrionPlatformHotfix() && p.IsDefaultBranch
                && p.Version >= latestNotHfOrionPlatformForSelectedProducts.Version);
            var hfsOfLatestOrionPlatform = new HashSet<ProductModel>();
            
            foreach (var orionPlatformHf in orionPlatformHotfixes)
            {
                // A hotfix counts only if one of its requirements is the platform at exactly the
                // base version, so hotfixes built on other base releases are excluded even when
                // their own version is higher.
                if (requirementsProvider.GetAllRequirements(orionPlatformHf).Any(r => r.IsEqual("ORIONPLATFORM") && r.Version.Equals(latestNotHfOrionPlatformForSelectedProducts.Version)))
                {
                    hfsOfLatestOrionPlatform.Add(orionPlatformHf);
                }
            }

            // The highest version wins, and an empty set gives null.
            return hfsOfLatestOrionPlatform.OrderByDescending(p => p.Version).FirstOrDefault();
        }

        /// <summary>
        /// Takes the first requirement that is a platform but not a component hotfix, and falls
        /// back to the input itself when none exists, so the search then uses the hotfix's own
        /// version as its base.
        /// </summary>
        private ProductModel GetOrionPlatformFromHf(ProductModel latestOrionPlatformForSelectedProducts)
        {
            return requirementsProvider.GetAllRequirements(latestOrionPlatformForSelectedProducts)
                                       .FirstOrDefault(requirement => requirement.IsOrionPlatform() && !requirement.IsComponentHotfix()) ?? latestOrionPlatformForSelectedProducts;
        }

        /// <summary>
        /// Builds product models for the selection, expands each one and the installed platform
        /// into all their requirements, and returns the highest-version ORIONPLATFORM requirement,
        /// compared case-insensitively; products requiring 2019.4 and 2020.2 yield 2020.2, and no
        /// match yields null.
        /// </summary>
        private ProductModel GetLatestOrionPlatformForSelectedProducts(IReadOnlyCollection<SelectedProduct> selectedProducts, bool adjustToMaintanance)
        {
            var installedOrionPlatform = GetInstalledOrionPlatform();
            // An empty array when nothing is installed lets the Union below proceed unchanged.
            var additionalProductModels = installedOrionPlatform != null ? new[] { installedOrionPlatform } : new ProductModel[0];

            return (adjustToMaintanance ? productsByMaintananceProvider.AdjustToMaintanance(selectedProducts) : selectedProducts)
                   .Where(selectedProduct => !selectedProduct.ProductId.Equals("ORIONPLATFORM", StringComparison.InvariantCultureIgnoreCase))
                   .Select(selectedProduct => productModelProvider.GetProductModel(selectedProduct.ProductId, selectedProduct.Version))
                   .Union(additionalProductModels)
                   .SelectMany(productModel => requirementsProvider.GetAllRequirements(productModel)).Where(productModel => productModel.Id.Equals("ORIONPLATFORM", StringComparison.InvariantCultureIgnoreCase))
                   .OrderByDescending(x => x.Version).FirstOrDefault();
        }
    }
}
