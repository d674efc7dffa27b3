/*
 * Removes poller packages that need a licensed free poller feature when the license lacks it, and
 * passes every other package through unchanged. For each package listed in the licensed-compatible
 * table, it looks up the catalog model and finds the matching license by its license name or
 * product Id. The package is kept only if that license has the free poller feature set to 1. All
 * licenses are fetched once on first use and cached until the refresh service calls Reset, which
 * the constructor subscribes for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdateEngine
{
    public class FreePollerLicenseFeatureFilter : IFreePollerLicenseFeatureFilter, IResetable
    {
        private readonly ILicensesByServerRoleProvider licensesByServerRoleProvider;
        private readonly IFilteredCatalogPackagesProvider filteredCatalogPackagesProvider;
        private readonly ILicenseNameProvider licenseNameProvider;
        private readonly ILogger logger;

        /// <summary>
        /// A null value means the licenses are not loaded; the property below fills it on first
        /// access, and Reset sets it back to null so the next access reloads.
        /// </summary>
        private LicenseDetailModel[] licenseDetailModels;
        private LicenseDetailModel[] LicenseDetailModels => licenseDetailModels ?? (licenseDetailModels = licensesByServerRoleProvider.GetAllLicenses().ToArrayIfNeeded());

        public FreePollerLicenseFeatureFilter(
        	ILicensesByServerRoleProvider licensesByServerRoleProvider,
        	IFilteredCatalogPackagesProvider filteredCatalogPackagesProvider,
        	ILicenseNameProvider licenseNameProvider,
        	IRefreshService refreshService,
        	Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(licensesByServerRoleProvider, nameof(licensesByServerRoleProvider));
            Require.NotNull(filteredCatalogPackagesProvider, nameof(filteredCatalogPackagesProvider));
            Require.NotNull(licenseNameProvider, nameof(licenseNameProvider));
            Require.NotNull(refreshService, nameof(refreshService));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.licensesByServerRoleProvider = licensesByServerRoleProvider;
            this.filteredCatalogPackagesProvider = filteredCatalogPackagesProvider;
            this.licenseNameProvider = licenseNameProvider;
            logger = loggerFactory(GetType());

            // Subscribing here lets any refresh type clear the license cache.
            refreshService.Subscribe(this);
        }

        /// <summary>
        /// Example: for [SAM, X], only SAM is checked, and if its license lacks the feature the
        /// result is [X]. Except keeps source order but also drops duplicate entries, using
        /// PackageReference equality.
        /// </summary>
        public List<PackageReference> FilterNonFreePollerLicenseFeatureProducts(List<PackageReference> freePollerPackages)
        {
            // We filter only those poller products which has free poller feature (e.g. SAM has it, NTA hasn't)
            var packagesToFilterByFreePollerLicenseFeature = freePollerPackages
                .Where(package => FreePollerPackages.MinimumFreePollerLicensedCompatibleProducts.Keys.Contains(package.Name, StringComparer.CurrentCultureIgnoreCase)).ToList();

            logger.Debug("Checking if following products can be installed on free poller based on its license: " +
                         string.Join(",", packagesToFilterByFreePollerLicenseFeature.ToNameVersionString()));

            // we remove poller products which matches our filter criteria from the source list. The rest is returned.
            return freePollerPackages.Except(packagesToFilterByFreePollerLicenseFeature.Where(x => !HasFreePollerLicenseFeature(x))).ToList();
        }

        /// <summary>
        /// The product is rebuilt as a PackageReference from its Id and Version, so it goes through
        /// the same catalog and license lookup.
        /// </summary>
        public bool HasFreePollerFeature(ProductModel product) => HasFreePollerLicenseFeature(new PackageReference(product.Id, product.Version));

        public void Reset(RefreshType type) => licenseDetailModels = null;

        private bool HasFreePollerLicenseFeature(PackageReference product)
        {
            var productModel = filteredCatalogPackagesProvider.Find(product);
            var productLicense = GetProductLicense(productModel);

            // A package missing from the catalog, with no matching license, or with a license that
            // has no features is treated as not free poller capable.
            if (productLicense?.Features == null)
            {
                return false;
            }

            logger.Debug($"Checking free poller license feature for {productModel.Id}:");

            // The feature name match ignores case, but the value must be exactly 1.
            if (productLicense.Features.Any(x => x.FeatureName.EqualsIgnoreCase("ValteMex.Orion.Is.FreePollerAvailable") && x.FeatureValue == 1))
            {
                logger.Debug($"{productModel.Id} has 'FreePollerAvailable' feature.");
                return true;
            }

            logger.Debug($"{productModel.Id} is not being installable on Free Poller because it doesn't have FreePoller license.");
            return false;
        }

        private LicenseDetailModel GetProductLicense(ProductModel productModel)
        {
            if (productModel == null)
            {
                return null;
            }

            // The name comparison with == is ordinal and case-sensitive. The license name is
            // recomputed for each license examined, and the first match wins.
            return LicenseDetailModels.FirstOrDefault(x => x.ProductName == licenseNameProvider.GetLicenseName(productModel) || x.ProductName == productModel.Id);
        }
    }
}
