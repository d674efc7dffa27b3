/*
 * Selects the catalog packages whose id and version match an installed package, drops those in the
 * third-party product family, then logs and returns them. Matching runs over the catalog, so an
 * installed package absent from the catalog is never returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

using static ValteMex.Administration.Contract.Utils.Require;
using static System.String;


namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    public class PackagesToUninstallDetector : IPackagesToUninstallDetector
    {
        private readonly IUnfilteredCatalogPackagesProvider catalogPackagesProvider;
        private readonly ILogger logger;

        public PackagesToUninstallDetector(IUnfilteredCatalogPackagesProvider catalogPackagesProvider, ILoggerFactory loggerFactory)
        {
            NotNull(catalogPackagesProvider, nameof(catalogPackagesProvider));
            NotNull(loggerFactory, nameof(loggerFactory));

            this.catalogPackagesProvider = catalogPackagesProvider;
            logger = loggerFactory.Create(this);
        }

        /// <summary>
        /// Ids are compared ignoring case, but versions must be exactly equal, and a package with a
        /// null ProductFamily is kept. For example, installed 'Foo' 1.0 matches catalog 'foo' 1.0
        /// but not 'foo' 1.1. installedPackages is enumerated again for each catalog entry, so a
        /// lazy sequence is re-evaluated every time.
        /// </summary>
        public IEnumerable<ProductModel> GetPackagesToUninstall(IEnumerable<PackageReference> installedPackages)
        {
            var productCatalogModel = catalogPackagesProvider.AllPackages;
            var variants = productCatalogModel
                .Where(package => installedPackages.Any(x => x.Name.Equals(package.Id, StringComparison.InvariantCultureIgnoreCase) && x.Version == package.Version))
                .Where(package => package.ProductFamily == null || !package.ProductFamily.Equals("THIRD-PARTY", StringComparison.InvariantCultureIgnoreCase))
                .ToArrayIfNeeded();

            var packages = Join(", ", variants.Select(x => $"{x.Id}:{x.Version}"));
            logger.Info($"Products/components to uninstall after removing 3rd party components: {packages}");
            return variants;
        }
    }
}
