/*
 * Computes the order in which detected packages are removed, placing each package before the
 * packages it requires. GetUninstallChain maps hotfix inputs to their base packages and then walks
 * catalog requirements and features depth-first from each input. A package is prepended only after
 * everything it depends on has been placed, so dependents end up in front. All recursive calls
 * share the visited set, the name-to-version map of pending removals and the result list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdatePathResolver
{
    public class UninstallPathResolver : IUninstallPathResolver
    {
        private readonly IUnfilteredCatalogPackagesProvider catalogProvider;
        private readonly ILogger logger;

        public UninstallPathResolver(
            IUnfilteredCatalogPackagesProvider catalogProvider,
            ILoggerFactory loggerFactory)
        {
            Require.NotNull(catalogProvider, "catalogProvider");
            Require.NotNull(loggerFactory, "loggerFactory");

            this.catalogProvider = catalogProvider;
            this.logger = loggerFactory.Create(this);
        }

        /// <summary>
        /// Packages reached only as dependencies are walked but not returned unless their name
        /// matches an input's base name. Example: inputs A and B, where A requires B: visiting A
        /// visits B first, B is added giving [B], then A is prepended giving [A, B].
        /// </summary>
        public ICollection<ProductModel> GetUninstallChain(IEnumerable<PackageReference> detectedPackages)
        {
            var inputPackages = detectedPackages.ToArray();
            // Hotfixes are keyed by the base package they require, so a hotfix and its base
            // collapse to one entry; two inputs with the same resulting name are kept once.
            var packagesVersionsToUninstall = inputPackages
                .Select(GetBasePackageOrSelf)
                .GroupBy(x => x.Name)
                .ToDictionary(g => g.Key, g => g.First());

            logger.Info("Calculating uninstall chain for products/components: " +
                        string.Join(", ", inputPackages.Select(x => $"{x.Name}:{x.Version}")));

            // Shared across all inputs so that a package reached from several roots, or through a
            // cycle, is expanded once.
            var visitedPackages = new HashSet<PackageReference>(PackageReferenceComparer.Instance);
            var uninstallOrder = new LinkedList<ProductModel>();

            foreach(var package in inputPackages)
            {
                this.VisitPackage(
                    package,
                    packagesVersionsToUninstall,
                    visitedPackages,
                    uninstallOrder);
            }

            this.logger.Info("Calculated uninstall chain: " +
                             string.Join(", ", uninstallOrder.Select(x => $"{x.Id}:{x.Version}")));

            return uninstallOrder;
        }

        /// <summary>
        /// A hotfix is replaced by the package returned from its self requirement; other packages
        /// pass through unchanged.
        /// </summary>
        private PackageReference GetBasePackageOrSelf(PackageReference package)
        {
            var product = this.catalogProvider.Find(package);
            return product.IsHotfix()
                ? product.GetSelfRequirement()
                : package;
        }

        private void VisitPackage(
            PackageReference package,
            IDictionary<string, PackageReference> packageVersionsToUninstall,
            ISet<PackageReference> visitedPackages,
            LinkedList<ProductModel> uninstallOrder)
        {
            if(visitedPackages.Contains(package))
            {
                return;
            }

            visitedPackages.Add(package);

            foreach(var requiredPackage in this.catalogProvider.Find(package).GetRequirementsAndFeatures())
            {
                this.VisitPackage(
                    requiredPackage,
                    packageVersionsToUninstall,
                    visitedPackages,
                    uninstallOrder);
            }

            // Matching is by name only, so the version removed is the one stored in the map, which
            // can differ from the version reached in the walk.
            if (packageVersionsToUninstall.TryGetValue(package.Name, out var packageToUninstall))
            {
                var resolvedPackage = this.catalogProvider.Find(packageToUninstall);

                uninstallOrder.AddFirst(resolvedPackage);
                // Removing the name keeps a package reached again under another version from being
                // added twice.
                packageVersionsToUninstall.Remove(package.Name);
            }
        }
    }
}
