/*
 * Picks at most one "OrionPlatform" catalog entry that best fits the detected modules. Each such
 * entry is scored by how many of its requirements are both in a fixed set of core names and found
 * among the detected modules with a matching name and version. Entries scoring zero are discarded.
 * The highest score wins, and a tie goes to the higher version. A hotfix entry is scored on its
 * own requirements merged with those of the catalog entry it requires.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    
    public class InstalledOrionPlatformDetector : IInstalledProductCustomDetector
    {
        /// <summary>
        /// Matching is case-insensitive. A requirement whose name is not in this set never adds to
        /// the score, even if that module is installed.
        /// </summary>
        private static readonly HashSet<string> orionCoreRequirements = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase) { "CORE", "SWIS", "JobEngine", "Collector", "MIBs", "OrionHA", "HA", "OrionImprovement" };
        private readonly IProductCatalogProvider productCatalogProvider;

        
        public InstalledOrionPlatformDetector(IProductCatalogProvider productCatalogProvider)
        {
            Require.NotNull(productCatalogProvider, "productCatalogProvider");
            this.productCatalogProvider = productCatalogProvider;
        }

        
        public IEnumerable<ProductModel> GetCustomProducts(IEnumerable<ProductModel> detectedValidModules)
        {
            // Example: entry A 1.0 scores 3, B 2.0 scores 3 and C 3.0 scores 0. C is filtered out,
            // and B beats A on version.
            var notEmptyModules = from platform in productCatalogProvider.GetProductCatalogModel().Catalog.Where((ProductModel x) => x.IsEqual("OrionPlatform"))
                select new
                {
                    ProductModel = platform,
                    InstalledRequirementsCount = HowManyCoreRequirementsAreInstalled(platform, detectedValidModules)
                } into pair
                where pair.InstalledRequirementsCount > 0
                orderby pair.InstalledRequirementsCount descending, pair.ProductModel.Version descending
                select pair;

            var bestModule = notEmptyModules.FirstOrDefault();
            if (bestModule == null)
            {
                return Enumerable.Empty<ProductModel>();
            }

            // The result is either empty or a single-element array, never more than one entry.
            return new[] { bestModule.ProductModel };
        }

        
        private int HowManyCoreRequirementsAreInstalled(ProductModel productModel, IEnumerable<ProductModel> validModules)
        {
            return (from requirement in GetRequirements(productModel)
                select IsOrionModuleInstalled(requirement, validModules)).Count((bool x) => x);
        }

        
        private IEnumerable<PackageReference> GetRequirements(ProductModel productModel)
        {
            // For a hotfix, its requirements are unioned with those of its self-required entry,
            // and the highest version per name is kept. For example, own CORE 2.1 plus base CORE
            // 2.0 and SWIS 1.0 gives CORE 2.1 and SWIS 1.0.
            if (productModel.IsHotfix())
            {
                var selfRequirement = productModel.GetSelfRequirement();
                var requiredProductModel = GetProductModel(selfRequirement);
                return from grouping in productModel.Requirements.Union(requiredProductModel.Requirements).GroupBy((PackageReference requirement) => requirement.Name)
                    select grouping.OrderByDescending((PackageReference x) => x.Version).First();
            }

            return productModel.Requirements;
        }

        private static bool IsOrionModuleInstalled(PackageReference requirement, IEnumerable<ProductModel> validModules)
        {
            if (!orionCoreRequirements.Contains(requirement.Name))
            {
                return false;
            }

            // A core requirement counts only if some detected module passes IsEqual with both the
            // requirement's name and its version.
            return validModules.Any((ProductModel x) => x.IsEqual(requirement.Name, requirement.Version));
        }

        private ProductModel GetProductModel(PackageReference packageReference)
        {
            // Returns the first catalog entry that IsEqual accepts for the reference, or null when
            // none does.
            return productCatalogProvider.GetProductCatalogModel().Catalog.FirstOrDefault((ProductModel package) => package.IsEqual(packageReference));
        }
    }
}
