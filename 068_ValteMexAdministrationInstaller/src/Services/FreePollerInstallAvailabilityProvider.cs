/*
 * Decides whether a free poller can be offered during install, judged by the products detected on
 * the main poller. GetMainPollerProducts maps each detected package through a query provider built
 * from the product catalog and keeps only product-type entries. Each of those is tested against
 * the FreePollerPackages minimum-version tables. The verdict is ForceInstall when every product
 * passes, PossibleInstall when only some pass and NotAvailable when none pass, and the names of
 * the passing products come with it. Any exception is logged and returns NotAvailable with an
 * empty product list.
 */
namespace ValteMex.Administration.Installer.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ValteMex.Administration.Common.Installer;
    using ValteMex.Administration.Contract.Logger;
    using ValteMex.Administration.Contract.Utils;
    using ValteMex.Administration.DataProviders;
    using ValteMex.Administration.ProductCatalog.Model;
    using ValteMex.Administration.UpdateEngine;
    using ValteMex.Administration.Utils.Extensions;
    using ValteMex.ReleaseManagement.Model;

    public class FreePollerInstallAvailabilityProvider : IFreePollerInstallAvailabilityProvider
    {
        private readonly IMainPollerPackagesDetector mainPollerPackagesDetector;
        private readonly IProductCatalogProvider productCatalogProvider;
        private readonly IProductCatalogQueryProviderFactory productCatalogQueryProviderFactory;
        private readonly IFreePollerLicenseFeatureFilter freePollerLicenseFeatureFilter;
        private readonly ILogger log;

        public FreePollerInstallAvailabilityProvider(IMainPollerPackagesDetector mainPollerPackagesDetector,
            IProductCatalogProvider productCatalogProvider,
            IProductCatalogQueryProviderFactory productCatalogQueryProviderFactory,
            IFreePollerLicenseFeatureFilter freePollerLicenseFeatureFilter,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(mainPollerPackagesDetector, nameof(mainPollerPackagesDetector));
            Require.NotNull(productCatalogProvider, nameof(productCatalogProvider));
            Require.NotNull(productCatalogQueryProviderFactory, nameof(productCatalogQueryProviderFactory));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.mainPollerPackagesDetector = mainPollerPackagesDetector;
            this.productCatalogProvider = productCatalogProvider;
            this.productCatalogQueryProviderFactory = productCatalogQueryProviderFactory;
            this.freePollerLicenseFeatureFilter = freePollerLicenseFeatureFilter;
            this.log = loggerFactory(this.GetType());
        }

        public FreePollerAvailabilityResponse GetFreePollerAvailabilityResponse()
        {
            try
            {
                // Materialized once so that the All, Any and name-list passes below do not repeat
                // the catalog lookup; the deferred lookup runs here, inside the try.
                var products = this.GetMainPollerProducts().ToList();

                FreePollerInstallAvailability fpInstallAvailability;
                // All is true on an empty list, so a main poller with no detected products gets
                // ForceInstall.
                if (products.All(this.IsProductCompatibleWithFreePoller))
                {
                    this.log.Info("Main poller has installed only products that support free poller. ServerRole selection will be skipped and FP will be installed");
                    fpInstallAvailability = FreePollerInstallAvailability.ForceInstall;
                }
                else if (products.Any(this.IsProductCompatibleWithFreePoller))
                {
                    // Reached only when at least one product fails the test, so this branch means
                    // a mix: two compatible products and one incompatible give PossibleInstall.
                    this.log.Info("Free poller modules detected on main. ServerRole selection will contain free poller selection");
                    fpInstallAvailability = FreePollerInstallAvailability.PossibleInstall;
                }
                else
                {
                    this.log.Info("No 'free poller' products found on main poller. Will not show extra radio buttons for free poller selection");
                    fpInstallAvailability = FreePollerInstallAvailability.NotAvailable;
                }

                return new FreePollerAvailabilityResponse
                {
                    Availability = fpInstallAvailability,
                    Products = this.GetFreePollerAvailableProducts(products)
                };
            }
            catch (Exception ex)
            {
                // Any failure in the lookup or the tests ends here, and the caller receives
                // NotAvailable instead of an exception.
                this.log.Error($"Error while checking if free poller can be installed. Ex={ex}");
                return new FreePollerAvailabilityResponse
                {
                    Availability = FreePollerInstallAvailability.NotAvailable,
                    Products = string.Empty
                };
            }
        }

        private bool IsProductCompatibleWithFreePoller(ProductModel product)
        {
            // A product that matches the licensed table by id (ignoring case) and meets its
            // minimum version also needs the license feature, and AllPackages is never checked for
            // it. For example, an entry with minimum 2.0 and a product at 2.1 passes the version
            // check, and the result is then whatever HasFreePollerFeature returns.
            if (FreePollerPackages.MinimumFreePollerLicensedCompatibleProducts.Any(x => x.Key.EqualsIgnoreCase(product.Id) && x.Value <= product.Version))
            {
                return this.freePollerLicenseFeatureFilter.HasFreePollerFeature(product);
            }

            // Any other product qualifies when it matches an AllPackages id at or above that
            // entry's version, with no license check.
            return FreePollerPackages.AllPackages.Any(freePollerProduct => freePollerProduct.Key.EqualsIgnoreCase(product.Id) && freePollerProduct.Value <= product.Version);
        }

        private string GetFreePollerAvailableProducts(IEnumerable<ProductModel> mainPollerProducts)
        {
            // Joined with ", "; the result is an empty string when no product qualifies.
            return string.Join(", ", mainPollerProducts.Where(this.IsProductCompatibleWithFreePoller).Select(x => x.Name));
        }

        private IEnumerable<ProductModel> GetMainPollerProducts()
        {
            var mainPollerProductCatalog = this.productCatalogProvider.GetProductCatalogModel().Catalog.ToList();
            var productCatalogQueryProvider = this.productCatalogQueryProviderFactory.Create(mainPollerProductCatalog);
            // Find is applied to every detected package, and only entries of type Product are
            // kept, so other package types never affect the verdict.
            return this.mainPollerPackagesDetector.Packages.Select(productCatalogQueryProvider.Find).Where(x => x.Type == PackageType.Product);
        }
    }
}
