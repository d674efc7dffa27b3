/*
 * Indexes a fixed collection of product models for lookup by id and version. The constructor
 * builds two maps once, both ignoring the case of the id. One maps each id to a version-keyed
 * dictionary for exact lookups. The other maps each id to an array ordered newest version first,
 * for listing and highest-version queries. Later id lookups only read those maps, while the
 * predicate search and AllPackages go to the collection directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.DataProviders
{
    public class ProductCatalogQueryProvider : IProductCatalogQueryProvider
    {
        private readonly IReadOnlyCollection<ProductModel> packages;
        /// <summary>
        /// Keyed by product id ignoring case, so 'Foo' and 'FOO' share one version group, while
        /// versions within a group must match exactly as Version keys.
        /// </summary>
        private readonly IDictionary<string, IDictionary<Version, ProductModel>> packagesDict = new Dictionary<string, IDictionary<Version, ProductModel>>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Holds the same ids as packagesDict, with each group's models as an array sorted by
        /// descending version; Populate builds it after packagesDict is complete.
        /// </summary>
        private readonly IDictionary<string, IReadOnlyCollection<ProductModel>> sortedPackagesDict = new Dictionary<string, IReadOnlyCollection<ProductModel>>(StringComparer.InvariantCultureIgnoreCase);

        public ProductCatalogQueryProvider(IReadOnlyCollection<ProductModel> packages)
        {
            Require.NotNull(packages, nameof(packages));

            this.packages = packages;
            Populate();
        }

        public IReadOnlyCollection<ProductModel> AllPackages => packages;

        /// <summary>
        /// Returns null when either the id or the exact version is absent, because TryGetValue
        /// leaves product null on a miss.
        /// </summary>
        public ProductModel Find(string id, Version version)
        {
            ProductModel product = null;

            if (FindVersions(id, out IDictionary<Version, ProductModel> versions))
            {
                versions.TryGetValue(version, out product);
            }

            return product;
        }

        public ProductModel Find(PackageReference reference)
        {
            Require.NotNull(reference, nameof(reference));

            return Find(reference.Name, reference.Version);
        }

        public IEnumerable<ProductModel> Find(Func<ProductModel, bool> predicate)
        {
            return packages.Where(predicate);
        }

        public IEnumerable<ProductModel> Find(string id)
        {
            return FindSortedVersions(id, out IReadOnlyCollection<ProductModel> products)
                ? products
                : Enumerable.Empty<ProductModel>();
        }

        /// <summary>
        /// The first element of the descending array is the newest version; for example, versions
        /// 1.0, 2.1 and 2.0 give 2.1. An unknown id yields null.
        /// </summary>
        public ProductModel FindHighestVersion(string id) 
        {
            return FindSortedVersions(id, out IReadOnlyCollection<ProductModel> products)
                ? products.FirstOrDefault()
                : null;
        }

        public IEnumerable<ProductModel> FindHotfixes(PackageReference reference)
        {
            ProductModel product = Find(reference);
            // Only product and component types are supported, and any other type throws
            // ArgumentException.
            if (product.Type.IsProduct() || product.Type.IsComponent())
            {
                // Finds the base release: a hotfix's self requirement points at the version it
                // patches, while a non-hotfix reference is itself the base.
                PackageReference rtmVersion = product.IsHotfix() ? product.GetSelfRequirement() : reference;

                // For example, reference 2.0.1 is a hotfix of 2.0, and hotfixes 2.0.1, 2.0.2 and
                // 2.0.3 all require 2.0. Only 2.0.2 and 2.0.3 are newer, so those two are returned
                // in descending order, as the sorted array supplies them.
                return Find(reference.Name).Where(x => x.IsHotfix() && x.GetSelfRequirement().Version == rtmVersion.Version && x.Version > reference.Version);
            }

            throw new ArgumentException("Unsupported package type.");
        }

        /// <summary>
        /// Runs once from the constructor. A later model with the same id and version overwrites an
        /// earlier one, so each group holds one model per version.
        /// </summary>
        private void Populate()
        {
            foreach (ProductModel product in packages)
            {
                if (!packagesDict.TryGetValue(product.Id, out IDictionary<Version, ProductModel> groupItem))
                {
                    groupItem = new SortedDictionary<Version, ProductModel>();
                    packagesDict[product.Id] = groupItem;
                }

                groupItem[product.Version] = product;
            }

            foreach (string key in packagesDict.Keys)
            {
                // The SortedDictionary holds its values in ascending version order, and
                // OrderByDescending reverses them into the cached array.
                sortedPackagesDict[key] = packagesDict[key].Values.OrderByDescending(x => x.Version).ToArray();
            }
        }

        private bool FindSortedVersions(string id, out IReadOnlyCollection<ProductModel> versions)
        {
            return sortedPackagesDict.TryGetValue(id, out versions);
        }

        private bool FindVersions(string id, out IDictionary<Version, ProductModel> versions)
        {
            return packagesDict.TryGetValue(id, out versions);
        }
    }
}
