/*
 * Decides whether one catalog package is contained in another, using the highest version of each
 * from the filtered catalog provider. Only a bundle can contain anything. A smaller package counts
 * as contained when the larger bundle lists it directly as a requirement, or when the smaller one
 * is itself a bundle whose requirements all appear in the larger bundle's requirements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.Exceptions;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;
using ValteMex.Administration.Contract.Utils.Extensions;

namespace ValteMex.Administration.DataProviders.Bundles
{
    public class PackagesRelationChecker : IPackagesRelationChecker
    {
        private readonly IFilteredCatalogPackagesProvider packagesProvider;

        public PackagesRelationChecker(IFilteredCatalogPackagesProvider packagesProvider)
        {
            Require.NotNull(packagesProvider, nameof(packagesProvider));
            this.packagesProvider = packagesProvider;
        }

        public bool IsSubsetOf(string smallerPackageId, string largerPackageId)
        {
            var subset = packagesProvider.FindHighestVersion(largerPackageId);
            if (subset == null)
            {
                throw new PackageNotFoundException("Package with id: " + largerPackageId + " was not found in product catalog.");
            }

            // A non-bundle larger package returns false before its requirements are read.
            if (!subset.Type.IsBundle())
            {
                return false;
            }

            var subsetRequirements = GetRequirements(subset);
            // The direct check comes before the smaller package is looked up, so a listed id
            // returns true even when that id has no catalog entry.
            if (subsetRequirements.Contains(smallerPackageId))
            {
                return true;
            }

            var subPackage = packagesProvider.FindHighestVersion(smallerPackageId);
            if (subPackage == null)
            {
                throw new PackageNotFoundException("Package with id: " + smallerPackageId + " was not found in product catalog.");
            }

            // A missing smaller package throws only when the direct check failed.
            return SmallBundleProductsAreIncludedInLargeBundle(subPackage, subsetRequirements);
        }

        private static bool SmallBundleProductsAreIncludedInLargeBundle(ProductModel smallBundle, HashSet<string> largeBundleRequirements)
        {
            // A bundle with no requirements passes All trivially and so counts as contained in any
            // bundle.
            return smallBundle.Type.IsBundle() &&
                   smallBundle.Requirements.All(x => largeBundleRequirements.Contains(x.Name));
        }

        private static HashSet<string> GetRequirements(ProductModel package)
        {
            var subsetRequirements =
                new HashSet<string>(package.Requirements.Select(x => x.Name), StringComparer.InvariantCultureIgnoreCase);
            return subsetRequirements;
        }
    }
}
