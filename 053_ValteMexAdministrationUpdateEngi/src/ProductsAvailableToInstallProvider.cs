/*
 * Builds the list of catalog products that can still be freshly installed on this machine and,
 * when nothing has been chosen yet, preselects one default product for installation.
 * GetProductsAvailableToInstall holds a refresh lock while it reads the filtered catalog and sends
 * it down one of two paths. A scalability-engine host keeps only the packages detected on the main
 * poller. Any other host keeps allowed-stage Orion products and bundles at their highest version,
 * then hides anything outside the suggestions for the installed products. Products already
 * installed or covered by an installed package are dropped on both paths, and the result is
 * ordered by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.DataProviders.Bundles;
using ValteMex.Administration.DataProviders.Comparers;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdateEngine
{
    public partial class ProductsAvailableToInstallProvider : IProductsAvailableToInstallProvider
    {
        private readonly IRefreshService refreshService;
        private readonly IFilteredProductCatalogProvider productCatalogProvider;
        private readonly IOptions options;
        private readonly IInstallationConfigurator installationConfigurator;
        private readonly IProductStageFilter productStageFilter;
        private readonly IDisplayVersionFormatter displayVersionFormatter;
        private readonly IDefaultSelectionChecker defaultSelectionChecker;
        private readonly ICurrentSetupInfo currentSetupInfo;
        private readonly IModuleIdsExtractor moduleIdsExtractor;
        /// <summary>
        /// Its IsScalabilityEngine flag picks which of the two catalog pipelines
        /// GetProductsToDisplay runs, and its Packages list is the starting set for the
        /// scalability-engine path.
        /// </summary>
        private readonly IMainPollerPackagesDetector mainPollerPackagesDetector;
        private readonly IScalabilityEngineProductsFilter scalabilityEngineProductsFilter;
        private readonly IPackagesRelationChecker packagesRelationChecker;
        private readonly ISuggestedProductsProvider suggestedProductsProvider;
        private readonly IProductDescriptionProvider productDescriptionProvider;
        private readonly ILogger logger;
        public ProductsAvailableToInstallProvider(IRefreshService refreshService, IFilteredProductCatalogProvider productCatalogProvider,
            Func<Type, ILogger> loggerFactory, IOptions options, IInstallationConfigurator installationConfigurator,
            IProductStageFilter productStageFilter, IDisplayVersionFormatter displayVersionFormatter, IDefaultSelectionChecker defaultSelectionChecker,
            ICurrentSetupInfo currentSetupInfo, IModuleIdsExtractor moduleIdsExtractor, IMainPollerPackagesDetector mainPollerPackagesDetector,
            IScalabilityEngineProductsFilter scalabilityEngineProductsFilter, IPackagesRelationChecker packagesRelationChecker,
            ISuggestedProductsProvider suggestedProductsProvider, IProductDescriptionProvider productDescriptionProvider)
        {
            // Every dependency is checked up front, so a missing registration fails at
            // construction rather than midway through building the product list.
            Require.NotNull(refreshService, nameof(refreshService));
            Require.NotNull(productCatalogProvider, nameof(productCatalogProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(options, nameof(options));
            Require.NotNull(installationConfigurator, nameof(installationConfigurator));
            Require.NotNull(productStageFilter, nameof(productStageFilter));
            Require.NotNull(displayVersionFormatter, nameof(displayVersionFormatter));
            Require.NotNull(defaultSelectionChecker, nameof(defaultSelectionChecker));
            Require.NotNull(suggestedProductsProvider, nameof(suggestedProductsProvider));
            Require.NotNull(currentSetupInfo, nameof(currentSetupInfo));
            Require.NotNull(moduleIdsExtractor, nameof(moduleIdsExtractor));
            Require.NotNull(mainPollerPackagesDetector, nameof(mainPollerPackagesDetector));
            Require.NotNull(scalabilityEngineProductsFilter, nameof(scalabilityEngineProductsFilter));
            Require.NotNull(packagesRelationChecker, nameof(packagesRelationChecker));
            Require.NotNull(productDescriptionProvider, nameof(productDescriptionProvider));

            this.refreshService = refreshService;
            this.productCatalogProvider = productCatalogProvider;
            this.options = options;
            this.installationConfigurator = installationConfigurator;
            this.productStageFilter = productStageFilter;
            this.displayVersionFormatter = displayVersionFormatter;
            this.defaultSelectionChecker = defaultSelectionChecker;
            this.currentSetupInfo = currentSetupInfo;
            this.moduleIdsExtractor = moduleIdsExtractor;
            this.mainPollerPackagesDetector = mainPollerPackagesDetector;
            this.scalabilityEngineProductsFilter = scalabilityEngineProductsFilter;
            this.packagesRelationChecker = packagesRelationChecker;
            this.suggestedProductsProvider = suggestedProductsProvider;
            this.productDescriptionProvider = productDescriptionProvider;

            // GetType() returns the runtime type, so a derived class would get a logger named
            // after itself.
            this.logger = loggerFactory.Invoke(GetType());
        }

        public IEnumerable<ProductAvailableToInstall> GetProductsAvailableToInstall(string[] productsToSelect)
        {
            // The lock is released when the using block ends, and the ToList on the return line
            // runs inside it, so the catalog is read and fully evaluated while refreshes are held
            // off.
            using (refreshService.LockRefresh())
            {
                // When EOC is installed, no product is offered and no default selection is made.
                if (currentSetupInfo.Products.Any(product => product.Id.EqualsIgnoreCase("EOC")))
                {
                    logger.Debug("Eoc installed, no products to fresh install");
                    return Enumerable.Empty<ProductAvailableToInstall>();
                }

                logger.Debug("Retrieving products available to install");
                IEnumerable<ProductModel> catalog = productCatalogProvider.GetProductCatalogModel().Catalog;

                ProductAvailableToInstall[] availableProducts = GetProductsToDisplay(catalog);

                // Defaults are applied only while the installation has not been configured yet; a
                // configured installation gets the list without any selection change.
                if (!installationConfigurator.IsConfigured)
                {
                    // Only products not hidden by the suggestion filter can become the default.
                    // These are the same object instances as in availableProducts, so a selection
                    // made on them also shows in the returned list.
                    ProductAvailableToInstall[] visibleProducts = availableProducts.Where(product => !product.IsHidden).ToArray();
                    // The null-conditional gives null when SelectedProducts is null, and
                    // GetValueOrDefault turns that into false, so a null selection and an empty
                    // one both count as nothing selected.
                    if (!(installationConfigurator.SelectedProducts?.Any()).GetValueOrDefault())
                    {
                        if (!currentSetupInfo.Products.Any(x => x.Id.EqualsIgnoreCase("EOC")))
                        {
                            SetDefaultProductsToInstall(visibleProducts);
                        }
                    }
                }

                return availableProducts.OrderBy(x => x.Name).ToList();
            }
        }

        /// <summary>
        /// Scalability-engine products are all converted as visible and get no suggestion-based
        /// hiding; only the main-server path goes through the suggestion filter.
        /// </summary>
        private ProductAvailableToInstall[] GetProductsToDisplay(IEnumerable<ProductModel> catalog)
        {
            if (mainPollerPackagesDetector.IsScalabilityEngine)
            {
                return GetProductsForScalabilityEngine(catalog).Select(product => ToAvailableToInstall(product)).ToArray();
            }
            
            IEnumerable<ProductModel> productsForMainServer = GetProductsForMainServer(catalog);
            return ApplyVisibilityConstrains(productsForMainServer);
        }

        /// <summary>
        /// Forwards to GetAllEvaluations after materializing the sequence into an array.
        /// </summary>
        private ProductAvailableToInstall[] ApplyVisibilityConstrains(IEnumerable<ProductModel> packagesFromCatalog)
        {
            return GetAllEvaluations(packagesFromCatalog.ToArray());
        }
        
        /// <summary>
        /// Products are deduplicated by id, and every one starts visible. Suggestions are looked up
        /// from the installed product ids, upper-cased first.
        /// </summary>
        private ProductAvailableToInstall[] GetAllEvaluations(ProductModel[] productsForMainServer) {
            var availableProducts = DistinctById(productsForMainServer).Select(product => ToAvailableToInstall(product)).ToArray();
            var installedProductsIds = currentSetupInfo.Products.Select(product => product.Id.ToUpper()).ToArray();
            var suggestedProducts = suggestedProductsProvider.GetSuggestedProducts(installedProductsIds);
            // An empty suggestion array leaves every product visible. Otherwise any product whose
            // id is not in the array is hidden; Contains uses default string equality, so the ids
            // must match exactly, including case.
            if (suggestedProducts.Length != 0)
            {
                foreach (ProductAvailableToInstall availableProduct in availableProducts)
                {
                    availableProduct.IsHidden = !suggestedProducts.Contains(availableProduct.Id);
                }
            }

            return availableProducts;
        }

        private ProductAvailableToInstall[] GetVisibleAndHiddenProducts(ProductModel[] productsForMainServer, string[] productToInstallIds)
        {
            var visibleProductsToDisplay = productsForMainServer.Where(x => GetAllowedEvaluationAndRecommendedProducts(x, productToInstallIds)).ToList();
            var exclusiveProductsToDisplay = DistinctById(visibleProductsToDisplay).Where(IsExclusiveProduct).ToArray();
            if (exclusiveProductsToDisplay.Any() || HasExclusiveProductsInjected(productToInstallIds))
            {
                return exclusiveProductsToDisplay.Select(product => ToAvailableToInstall(product)).ToArray();
            }
            
            var visibleProductsRequirementsIds = GetVisibleProductsRequirementsIds(visibleProductsToDisplay);
            var hiddenProducts = productsForMainServer.Except(visibleProductsToDisplay)
                .Where(x => IsRequiredByVisibleProduct(x, visibleProductsRequirementsIds)); 
            hiddenProducts = GetOnlyNotCoveredByVisibleProducts(hiddenProducts, productToInstallIds); 
            return UnionVisibleAndHidden(visibleProductsToDisplay, hiddenProducts).ToArray();
        }

        private IReadOnlyCollection<string> GetVisibleProductsRequirementsIds(IEnumerable<ProductModel> visibleProducts)
        {
            return visibleProducts
                .Where(x => x.Type.IsProduct())
                .SelectMany(x => x.Requirements.Where(r => !r.Name.EqualsIgnoreCase(x.Id)))
                .Select(x => x.Name)
                .Distinct()
                .ToList();
        }

        private static bool HasExclusiveProductsInjected(string[] productsToInstall)
        {
            return productsToInstall.Any(IsExclusiveProduct);
        }

        private static bool IsExclusiveProduct(string id)
        {
            return id.EqualsIgnoreCase("EOC");
        }

        private static bool IsExclusiveProduct(ProductModel product)
        {
            return product.Stage == ProductStage.Exclusive || IsExclusiveProduct(product.Id);
        }

        /// <summary>
        /// The order of steps matters. Stage and type filtering runs before the version reduction,
        /// so a rejected package can never win as the highest version. The installed-check runs
        /// last, on the reduced set.
        /// </summary>
        private IEnumerable<ProductModel> GetProductsForMainServer(IEnumerable<ProductModel> catalog)
        {
            var validProductsFromCatalog = GetAllowedOrionPackages(catalog);
            var newestProducts = GetHighestVersionByStage(validProductsFromCatalog);
            return GetOnlyNotInstalled(newestProducts).ToArray();
        }

        private IEnumerable<ProductModel> GetAllowedOrionPackages(IEnumerable<ProductModel> catalog)
        {
            // Both conditions must hold: the stage must pass the product stage filter, and the
            // item must qualify as a bundle or a valid Orion product.
            return catalog.Where(p => IsAllowedStage(p) && IsOrionProductOrProductUpdateOrBundle(p));
        }

        private IEnumerable<ProductModel> GetProductsForScalabilityEngine(IEnumerable<ProductModel> catalog)
        {
            var catalogItems = mainPollerPackagesDetector.Packages;
            // Each allowed detected package is mapped back to its catalog entry. First throws
            // InvalidOperationException if a detected package has no matching catalog item. Only
            // products and bundles are kept.
            var packages = scalabilityEngineProductsFilter.GetAllowedPackages(catalogItems).Select(x => catalog.First(p => p.IsEqual(x)))
                .Where(p => p.Type.IsProductOrBundle());

            return GetOnlyNotInstalled(packages);
        }
        
        private IEnumerable<ProductModel> GetOnlyNotCoveredByVisibleProducts(IEnumerable<ProductModel> hiddenProducts, string[] productToInstallIds)
        {
            return hiddenProducts
                .Where(x => productToInstallIds.All(p => !packagesRelationChecker.IsSubsetOf(x.Id, p)));
        }


        /// <summary>
        /// Lazily filters out packages that are already installed or included in an installed
        /// package; GetProductsForMainServer materializes the result with ToArray.
        /// </summary>
        private IEnumerable<ProductModel> GetOnlyNotInstalled(IEnumerable<ProductModel> packages)
        {
            return packages.Where(x => !IsIncludedInInstalledPackage(x));
        }

        private bool IsIncludedInInstalledPackage(ProductModel productModel)
        {
            // A catalog package counts as installed if an installed product matches its id, or if
            // packagesRelationChecker reports the package as a subset of an installed product.
            return currentSetupInfo.Products
                .Any(x => x.IsEqual(productModel.Id) || packagesRelationChecker.IsSubsetOf(productModel.Id, x.Id));
        }


        private void SetDefaultProductsToInstall(IList<ProductAvailableToInstall> availableProducts)
        {
            // Nothing is chosen when the list is empty, which also keeps the First call below from
            // throwing. Nothing is chosen when a product is already marked for installation
            // either.
            if (!availableProducts.Any() || availableProducts.Any(x => x.InstallProduct))
            {
                return;
            }

            // Preference order is NPM, then SAM, and otherwise the product whose name sorts first.
            // Example: for visible products named "Zeta", "SAM" and "Alpha" with ids ZETA, SAM and
            // ALPHA, SAM is chosen. Without SAM, "Alpha" is chosen.
            ProductAvailableToInstall product = availableProducts.FirstOrDefault(x => x.Id.EqualsIgnoreCase("NPM")) ??
                availableProducts.FirstOrDefault(x => x.Id.EqualsIgnoreCase("SAM")) ??
                availableProducts.OrderBy(x => x.Name).First();

            SelectByDefault(product);
        }

        private bool IsAllowedStage(ProductModel package)
        {
            return productStageFilter.Allow(package.Stage);
        }

        private IEnumerable<ProductModel> GetHighestVersionByStage(IEnumerable<ProductModel> packages)
        {
            // Packages are sorted newest first, so when Distinct keeps the first item it meets for
            // each key of the given comparer, that item is the highest version.
            IOrderedEnumerable<ProductModel> packagesByVersion = packages.OrderByDescending(item => item.Version);
            return packagesByVersion.Distinct(new PackageIdAndStageEqualityComparer()); //will remove older packages
        }
        
        private bool IsOrionProductOrProductUpdateOrBundle(ProductModel p)
        {
            // Because && binds tighter than ||, a bundle passes on its type alone. A product must
            // also have automatic update available, a valid name and the Orion product family.
            return p.Type.IsBundle() || p.Type.IsProduct()
                                     && p.IsAutomaticUpdateAvailable
                                     && IsValidPackageName(p)
                                     && IsValidProductFamily(p);
        }
        
        private bool IsValidPackageName(ProductModel package)
        {
            // Rejects a null, empty or whitespace name, and the literal text "NULL" in any letter
            // case.
            return !string.IsNullOrWhiteSpace(package.Name) && package.Name.ToUpperInvariant() != "NULL";
        }
        
        private bool IsValidProductFamily(ProductModel package)
        {
            // The family must be non-blank and equal Constants.OrionFamilyName, ignoring case.
            return !string.IsNullOrWhiteSpace(package.ProductFamily) && Constants.OrionFamilyName.EqualsIgnoreCase(package.ProductFamily);
        }

        private IEnumerable<ProductAvailableToInstall> UnionVisibleAndHidden(IEnumerable<ProductModel> notHiddenProducts,
            IEnumerable<ProductModel> hiddenProducts)
        {
            return DistinctById(notHiddenProducts).Select(p => ToAvailableToInstall(p))
                .Union(DistinctById(hiddenProducts).Select(p => ToAvailableToInstall(p, true))).ToArray();
        }


        private static IEnumerable<ProductModel> DistinctById(IEnumerable<ProductModel> packages)
        {
            // Duplicates are decided by PackageIdEqualityComparer; for each set of duplicates,
            // Distinct keeps the first item it meets.
            return packages.Distinct(new PackageIdEqualityComparer());
        }

        private ProductAvailableToInstall ToAvailableToInstall(ProductModel product, bool isHidden = false)
        {
            // Each entry starts unselected (InstallProduct is false). Only SelectByDefault sets it
            // to true. Hidden state comes from the optional argument, and suggestion filtering may
            // change it later.
            return new ProductAvailableToInstall
                {
                    Id = product.Id,
                    InstallProduct = false,
                    Type = product.Type,
                    Name = product.Name,
                    ReleaseNotes = product.GetReleaseNotes(),
                    ProductInfo = product.GetProductInfo(),
                    Version = product.Version.ToString(),
                    DisplayVersion = this.displayVersionFormatter.GetDisplayVersion(product),
                    MinimalRequirements = product.GetMinimalRequirementsLink(),
                    ProductDescription = productDescriptionProvider.GetDescription(product.Id),
                    Stage = product.Stage,
                    IsHidden = isHidden
                };
        }
        
        /// <summary>
        /// Marks each given product for installation on the shared object, so the caller's list
        /// shows the selection. It then registers all of them with the configurator in one
        /// SelectProducts call, passing version and name as strings, false for the three flags and
        /// null for the last argument.
        /// </summary>
        private void SelectByDefault(params ProductAvailableToInstall[] productsToSelect)
        {
            var products = new List<SelectedProduct>();

            foreach (ProductAvailableToInstall availableProduct in productsToSelect)
            {
                availableProduct.InstallProduct = true;
                var product = new SelectedProduct(availableProduct.Id, availableProduct.Version, availableProduct.Name,
                    false, false, false, null);
                
                products.Add(product);
            }

            installationConfigurator.SelectProducts(products.ToArray());
        }
    }
}
