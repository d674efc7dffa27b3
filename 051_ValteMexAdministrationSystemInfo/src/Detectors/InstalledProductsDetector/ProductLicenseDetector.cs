/*
 * Works out, per product id, the newest version that the machine's licenses allow installing. With
 * options.SkipUpdateToMaintenance set, license checks are bypassed and catalog or installed
 * versions are returned instead. Otherwise each product gets a newest-first slice of candidate
 * versions and a set of matching licenses. A product with a commercial license gets the newest
 * candidate released no later than that license's maintenance expiration; other products go to a
 * fallback for free or unlicensed products. Products for which nothing qualifies are left out of
 * the returned dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;

using ValteMex.Administration.Utils.Extensions;
using static ValteMex.Orion.Licensing.KnownProducts;

using static ValteMex.Administration.Contract.Utils.Require;
using static ValteMex.Administration.Common.ObjectModel.ProductModelExtensions;
using static System.String;


namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    public class ProductLicenseDetector : IProductLicenseDetector
    {
        // Free products are promotional and they have unique Id - it's the same for all versions
        private readonly string[] freeProductsIds = { "DPAIntegrationModule", "PM" };

        private readonly ILogger logger;
        private readonly IFilteredProductCatalogProvider productCatalogProvider;
        private readonly ILicenseNameProvider licenseNameProvider;
        private readonly ICurrentSetupInfo currentSetupInfo;
        private readonly ILicensesByServerRoleProvider licensesByServerRoleProvider;
        private readonly IOptions options;

        public ProductLicenseDetector(IFilteredProductCatalogProvider productCatalogProvider, ILicenseNameProvider licenseNameProvider, ICurrentSetupInfo currentSetupInfo, Func<Type, ILogger> loggerFactory, ILicensesByServerRoleProvider licensesByServerRoleProvider, IOptions options)
        {
            NotNull(productCatalogProvider, nameof(productCatalogProvider));
            NotNull(currentSetupInfo, nameof(currentSetupInfo));
            NotNull(licenseNameProvider, nameof(licenseNameProvider));
            NotNull(licensesByServerRoleProvider, nameof(licensesByServerRoleProvider));
            NotNull(loggerFactory, nameof(loggerFactory));

            this.productCatalogProvider = productCatalogProvider;
            this.licenseNameProvider = licenseNameProvider;
            this.currentSetupInfo = currentSetupInfo;
            this.licensesByServerRoleProvider = licensesByServerRoleProvider;
            this.options = options;
            logger = loggerFactory(GetType());
        }

        /// <summary>
        /// Returns the same array instance that HandleNonCommercialLicense consults, so a caller
        /// writing into it changes which products are treated as free.
        /// </summary>
        public string[] GetFreeProductIds()
        {
            return freeProductsIds;
        }

        /// <summary>
        /// With SkipUpdateToMaintenance set, every catalog product is allowed at its highest
        /// catalog version whatever the licenses say. Otherwise the current setup's products go
        /// through the license check.
        /// </summary>
        public IDictionary<string, Version> GetLatestLicensedVersionByProductId()
        {
            return options.SkipUpdateToMaintenance ? GetLatestVersionsFromProductCatalog() : DoGetLatestLicensedVersionByProductId(currentSetupInfo.Products);
        }

        /// <summary>
        /// Legacy products are checked only against their own installed version. With
        /// SkipUpdateToMaintenance set they are returned at their installed versions, and
        /// ToDictionary throws if two installed products share an id.
        /// </summary>
        public IDictionary<string, Version> GetLatestLicensedVersionForLegacyProducts(IEnumerable<ProductModel> installedProducts)
        {
            return options.SkipUpdateToMaintenance ? installedProducts.ToDictionary(i => i.Id, p => p.Version) : DoGetLatestLicensedVersionByProductId(installedProducts, true);
        }

        /// <summary>
        /// Results are added with Dictionary.Add, so a product id appearing twice among
        /// installedProducts throws ArgumentException when it qualifies twice.
        /// </summary>
        private IDictionary<string, Version> DoGetLatestLicensedVersionByProductId(IEnumerable<ProductModel> installedProducts, bool isLegacy = false)
        {
            logger.Debug("Starting license check on Falcon side");

            var productCatalog = productCatalogProvider.GetProductCatalogModel();
            var result = new Dictionary<string, Version>();

            var licenses = licensesByServerRoleProvider.GetProductAndBundleLicenses().ToArrayIfNeeded();
            // Takes the release date of the highest catalog version that has one. First throws if
            // no catalog entry has a release date.
            var latestReleaseDate = productCatalog.Catalog.OrderByDescending(p => p.Version).First(p => p.ReleaseDate.HasValue).ReleaseDate;

            logger.Debug($"Product catalog version:{productCatalog.Version}, Release date: {latestReleaseDate}");

            foreach (var product in installedProducts)
            {
                logger.Debug($"Checking license for: {product.Id} : {product.Version}");
                ProductModel[] catalogSlice;
                // A legacy product is its own only candidate, and its ReleaseDate is overwritten
                // on the caller's object. As a result, CheckMaintenance allows it only if the
                // chosen commercial license's maintenance runs to at least the catalog's latest
                // release date.
                if (isLegacy)
                {
                    product.ReleaseDate = latestReleaseDate;
                    catalogSlice = new[] { product };
                }
                else
                {
                    // Candidates are catalog entries of the same product at or above the installed
                    // version, ordered newest first. For example, installed 2.0 with catalog
                    // versions 1.5, 2.0 and 2.1 gives the slice [2.1, 2.0].
                    catalogSlice = productCatalog.Catalog
                    .Where(model => model.IsEqual(product.Id) && model.Version >= product.Version)
                    .OrderByDescending(model => model.Version)
                    .ToArray();
                }

                logger.Info($"Versions from product catalog to check for maintenance availability: {Join(", ", catalogSlice.Select(x => x.Id + ":" + x.Version))}");

                // Non-legacy products all receive the same HCO and Observability licenses whatever
                // the product. Legacy products match by their license name or by product id.
                var productLicenses = isLegacy ? GetLegacyProductLicenses(licenses, product) : GetHcoProductLicenses(licenses);

                logger.Debug($"Licenses matched by LicenseName or ProductId: {Join(", ", productLicenses.Select(x => x.ProductName + " expires:" + x.MaintenanceExpiration))}");
                // Sorting ascending by MaintenanceExpiration and taking the first commercial entry
                // selects the commercial license that expires earliest.
                var latestLicense = productLicenses.OrderBy(p => p.MaintenanceExpiration).FirstOrDefault(x=> x.IsCommercial());

                if (latestLicense != null)
                {
                    logger.Debug($"There are commercial licences for {product.Id}");
                    CheckMaintenance(catalogSlice, latestLicense.MaintenanceExpiration, result);
                }
                else
                {
                    HandleNonCommercialLicense(product, catalogSlice, result);
                }
            }

            var allowedToInstallVersions = Join(", ", result.Select(x => x.Key + ":" + x.Value));
            logger.Info($"Final allowed to install version of products: {allowedToInstallVersions}");

            return result;
        }

        /// <summary>
        /// Free products get the first, newest slice entry. Other products get the first slice
        /// entry at or above the installed version: the newest entry for a catalog slice, or the
        /// product itself for a legacy slice. An empty slice leaves the product out of the result.
        /// </summary>
        private void HandleNonCommercialLicense(ProductModel product, ProductModel[] catalogSlice, Dictionary<string, Version> result)
        {
            logger.Debug($"There are no commercial licences for {product.Id}");

            if (freeProductsIds.Any(id => product.IsEqual(id)))
            {
                // if license is not available then free editions are enabled
                if (catalogSlice.Any())
                {
                    result.Add(product.Id, catalogSlice.First().Version);
                }
            }
            else
            {
                // version is tentatively allowed when NO licenses are found based on the old maintenance rules
                var latestAvailable = catalogSlice.FirstOrDefault(x => x.Version >= product.Version);
                if (latestAvailable != null)
                {
                    logger.Debug($"allowing newest available version of {product.Id}: {catalogSlice.First().Version}");
                    result.Add(latestAvailable.Id, latestAvailable.Version);
                }
            }
        }

        private LicenseDetailModel[] GetLegacyProductLicenses(LicenseDetailModel[] licenses, ProductModel product)
        {
            return licenses.Where(x => x.ProductName == licenseNameProvider.GetLicenseName(product) || x.ProductName == product.Id).ToArrayIfNeeded();
        }

        private LicenseDetailModel[] GetHcoProductLicenses(LicenseDetailModel[] licenses)
        {
            // Candidate names are the HCOProductsNames keys plus Observability, compared with each
            // license's ProductName ignoring case.
            var hcoProducts = HCOProductsNames.Keys.ToArray().Union(new string[] { "Observability" });
            return licenses.Where(x => hcoProducts.Any(product => x.ProductName.EqualsIgnoreCase(product))).ToArrayIfNeeded();
        }

        /// <summary>
        /// Walks the slice newest first, adds only the first version released on or before the
        /// expiration, and then stops. If 2.1 was released after the expiration and 2.0 before it,
        /// 2.0 is allowed. An entry with no ReleaseDate compares false and is skipped, and if
        /// nothing qualifies the product stays absent.
        /// </summary>
        private void CheckMaintenance(ProductModel[] catalogSlice, DateTime expiration, Dictionary<string, Version> result)
        {
            foreach (var version in catalogSlice)
            {
                if (version.ReleaseDate <= expiration)
                {
                    logger.Debug($"allowing version for {version.Id} : {version.Version}");
                    result.Add(version.Id, version.Version);
                    return;
                }
            }
        }

        /// <summary>
        /// Keeps only catalog entries whose Type is a product and maps each id to its highest
        /// catalog version.
        /// </summary>
        private IDictionary<string, Version> GetLatestVersionsFromProductCatalog()
        {
            var productCatalog = productCatalogProvider.GetProductCatalogModel();

            var installableProducts = productCatalog.Catalog
                .Where(element => element.Type.IsProduct())
                .GroupBy(product => product.Id)
                .Select(versionsOfTheSameProduct => versionsOfTheSameProduct.OrderByDescending(version => version.Version).First())
                .ToDictionary(x => x.Id, x => x.Version);
            return installableProducts;
        }
    }
}
