/*
 * Picks the newest catalog version of a package's product requirement that the compatibility
 * checker accepts. The version limit caps that choice. Candidates are chosen in two passes over
 * one list sorted newest first. The first pass picks a base product reachable by upgrade. The
 * second picks a hotfix built on that base. Whichever pass finds nothing falls back to the
 * previous result, so the original requirement is the final fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdatePathResolver
{
    public class NewestRequirementProvider : INewestRequirementProvider
    {
        /// <summary>
        /// Decides whether a candidate suits the package; it is queried for every candidate in both
        /// passes.
        /// </summary>
        private readonly IProductsCompatibilityChecker productsCompatibilityChecker;

        public NewestRequirementProvider(IProductsCompatibilityChecker productsCompatibilityChecker)
        {
            Require.NotNull(productsCompatibilityChecker, nameof(productsCompatibilityChecker));

            this.productsCompatibilityChecker = productsCompatibilityChecker;
        }

        public ProductModel GetNewestRequirementForPackage(
            ProductModel package,
            ProductModel originalRequirement,
            IEnumerable<ProductModel> catalog,
            Version versionLimit)
        {
            Require.NotNull(catalog, nameof(catalog));
            Require.NotNull(package, nameof(package));
            Require.NotNull(originalRequirement, nameof(originalRequirement));

            // A hotfix whose requirement has its own type and Id points at its base version, and
            // bundles keep their stated requirement, so neither is replaced.
            if (IsHotfixWithBaseVersionRequirement(package, originalRequirement) || package.IsBundle())
            {
                return originalRequirement;
            }

            // Requirements that are not products, such as components, are returned unchanged.
            if (originalRequirement.Type.IsProduct())
            {
                var requirementsWithNewerVersion = GetRequirementWithNewerVersions(originalRequirement, catalog, versionLimit);

                // If no newer product qualifies, the original becomes the base for the hotfix
                // search.
                var compatibleBaseVersion = this.GetFirstCompatibleProductOrNull(requirementsWithNewerVersion, package, originalRequirement.Version) ?? originalRequirement;
                // The hotfix must sit exactly on the chosen base version; for example, base 2.1
                // accepts only hotfixes whose self-requirement is 2.1.
                return this.GetFirstCompatibleHotfixOrNull(requirementsWithNewerVersion, package, compatibleBaseVersion.Version) ?? compatibleBaseVersion;
            }

            return originalRequirement;
        }

        private static List<ProductModel> GetRequirementWithNewerVersions(ProductModel requirement, IEnumerable<ProductModel> catalog, Version versionLimit)
        {
            // The bounds are inclusive, so the original version itself is a candidate. A null
            // limit means no cap. For example, with original 2.0 and limit 2.5, catalog versions
            // 1.9, 2.0, 2.5 and 3.0 yield 2.5 then 2.0.
            return catalog
                .Where(p => p.IsEqual(requirement.Id) && p.Version >= requirement.Version && (versionLimit == null || p.Version <= versionLimit))
                .OrderByDescending(p => p.Version)
                .ToList();
        }

        private ProductModel GetFirstCompatibleProductOrNull(IEnumerable<ProductModel> packages, ProductModel compatibleTo, Version upgradeFromVersion)
        {
            // Because the input is sorted descending, the first match is the highest qualifying
            // version.
            return packages
                .FirstOrDefault(p => p.Type.IsProduct() &&
                                     p.CanUpgradeFrom(upgradeFromVersion) &&
                                     this.productsCompatibilityChecker.AreProductsCompatible(compatibleTo, p));
        }

        private ProductModel GetFirstCompatibleHotfixOrNull(IEnumerable<ProductModel> packages, ProductModel compatibleTo, Version hotfixBaseVersion)
        {
            return packages
                .FirstOrDefault(p => p.IsHotfix() &&
                                     p.GetSelfRequirement().Version == hotfixBaseVersion &&
                                     this.productsCompatibilityChecker.AreProductsCompatible(compatibleTo, p));
        }

        private static bool IsHotfixWithBaseVersionRequirement(ProductModel package, ProductModel requirement)
        {
            return package.IsHotfix() && requirement.Type == package.Type && package.IsEqual(requirement.Id);
        }
    }
}
