/*
 * Resolves which hotfix packages apply to each package a bundle requires. GetLatestHotfixes picks
 * its source by server role. On a scalability engine it filters the custom package products.
 * Otherwise it asks the catalog provider for each requirement's hotfixes, applies the mode filter
 * and keeps the highest version. GetLatestNotInstalledHotfixes removes from that result anything
 * already in the current setup, and GetInstalledHotfixes maps installed hotfixes back to their
 * catalog entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdatePathResolver
{
    public class BundleHotfixesProvider : IBundleHotfixesProvider
    {
        private readonly IFilteredCatalogPackagesProvider packagesProvider;
        private readonly ICurrentSetupInfo currentSetupInfo;
        private readonly IServerRoleProvider serverRoleProvider;
        private readonly ICustomPackagesProvider customPackagesProvider;
        private readonly IProductsByModeFilter productsByModeFilter;

        public BundleHotfixesProvider(IFilteredCatalogPackagesProvider packagesProvider, ICurrentSetupInfo currentSetupInfo, IServerRoleProvider serverRoleProvider, ICustomPackagesProvider customPackagesProvider, IProductsByModeFilter productsByModeFilter)
        {
            Require.NotNull(packagesProvider, nameof(packagesProvider));
            Require.NotNull(currentSetupInfo, nameof(currentSetupInfo));
            Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));
            Require.NotNull(customPackagesProvider, nameof(customPackagesProvider));
            Require.NotNull(productsByModeFilter, nameof(productsByModeFilter));

            this.packagesProvider = packagesProvider;
            this.currentSetupInfo = currentSetupInfo;
            this.serverRoleProvider = serverRoleProvider;
            this.customPackagesProvider = customPackagesProvider;
            this.productsByModeFilter = productsByModeFilter;
        }

        public IReadOnlyCollection<ProductModel> GetLatestHotfixes(ProductModel bundle)
        {
            // On this branch the catalog and mode filter are not used, and there is no version
            // ordering, so several hotfixes matching one requirement name can all be returned.
            if (serverRoleProvider.InstallationRole.IsScalabilityEngine)
            {
                return customPackagesProvider.Products
                   .Where(package => bundle.Requirements.Any(r => package.IsEqual(r.Name)) && package.IsHotfix())
                   .AsReadOnly();
            }

            // Requirements without a usable hotfix come back as null and are dropped here, so the
            // result can be shorter than Requirements or empty.
            return bundle.Requirements
               .Select(GetLatestHotfix)
               .WhereNotNull()
               .AsReadOnly();
        }

        public IReadOnlyCollection<ProductModel> GetLatestNotInstalledHotfixes(ProductModel bundle)
        {
            // A hotfix counts as installed when any current setup product is equal to it by
            // IsEqual.
            return GetLatestHotfixes(bundle).Where(IsNotInstalled).ToArray();
        }

        private ProductModel GetLatestHotfix(PackageReference package)
        {
            var hotfixes = packagesProvider.FindHotfixes(package).ToList();
            // An empty catalog result short-circuits before filtering; if the mode filter removes
            // every entry, FirstOrDefault also yields null.
            if (!hotfixes.Any())
            {
                return null;
            }
            // Filtering comes before ordering, so the version picked is the highest among the
            // hotfixes the current mode allows.
            return productsByModeFilter
                .Filter(hotfixes)
                .OrderByDescending(p => p.Version)
                .FirstOrDefault(x => x.IsHotfix());
        }

        private bool IsNotInstalled(ProductModel package)
        {
            return !currentSetupInfo.Products.Any(p => p.IsEqual(package));
        }

        public IReadOnlyCollection<ProductModel> GetInstalledHotfixes(ProductModel bundle)
        {
            return bundle.Requirements
               .Select(GetInstalledHotfix)
               .WhereNotNull()
               .ToList();
        }

        private ProductModel GetInstalledHotfix(PackageReference package)
        {
            // Only the first installed hotfix with this requirement's name is matched; any later
            // ones are ignored.
            var installedHotfix = currentSetupInfo.Products.FirstOrDefault(x => x.IsEqual(package.Name) && x.IsHotfix());
            if (installedHotfix == null)
            {
                return null;
            }
            var packageModel = packagesProvider.Find(package);
            // A requirement that already points at a hotfix is traced to its base release through
            // its self requirement, so both forms compare against the same base version.
            var rtmVersion = packageModel.IsHotfix() ? packageModel.GetSelfRequirement() : package;
            //package model must be searched by Id (Name == null) because otherwise it will care about hotfix version
            return packagesProvider.Find(packageModel.Id).FirstOrDefault(x => x.IsHotfix()
                && x.GetSelfRequirement().Version == rtmVersion.Version//filter other hotfixes
                && x.IsEqual(installedHotfix));
        }
    }
}
