/*
 * Works out which catalog versions can update the installed products, and turns a user's product
 * selection into an install chain and a calculated update state. The catalog and a by-id map of
 * installed products are cached in fields, and Reset clears both caches.
 * GetCurrentSetupUpgradeOptions joins the installed products with newer catalog entries.
 * CalculateUpdateState builds a chain through GetInstallChain and then runs these steps in order:
 * it marks an empty chain, adds products the chain raises without a user selection, and rewrites
 * the upgrade options to match the chain. GetUpdatesForInstalledProducts,
 * GetCurrentSetupUpgradeOptions and CalculateUpdateState each run inside
 * refreshService.LockRefresh().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.Recovery;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdatePathResolver
{
    public sealed partial class UpdatePathResolver : IUpdatePathResolver, IResetable
    {
        /// <summary>
        /// Source of the catalog; the ProductCatalogModel property caches it, but recovery mode in
        /// GetInstallChain asks it for a fresh model.
        /// </summary>
        private readonly IFilteredProductCatalogProvider productCatalogProvider;
        private readonly IRefreshService refreshService;
        private readonly ICurrentSetupInfo currentSetupInfo;
        /// <summary>
        /// Computes the shortest update path from the selected products, the current setup and the
        /// requested features.
        /// </summary>
        private readonly IProductUpdatePathProvider updatePathProvider;
        /// <summary>
        /// Decides which update candidates may be shown to the user; used only when sorting
        /// applicable updates.
        /// </summary>
        private readonly IProductStageFilter productStageFilter;
        private readonly IInstallChainCreator installChainCreator;
        /// <summary>
        /// Reports whether recovery data exists and whether recovery should replace the normal path
        /// calculation.
        /// </summary>
        private readonly IRecoveryDataProvider recoveryDataProvider;
        private readonly IOipHandler oipHandler;
        private readonly ValteMex.Administration.Contract.Logger.ILogger logger;

        /// <summary>
        /// Each dependency is checked for null before any field is assigned, so a missing one fails
        /// construction before the instance subscribes to refresh.
        /// </summary>
        public UpdatePathResolver(
            IRefreshService refreshService,
            ICurrentSetupInfo currentSetupInfo,
            IFilteredProductCatalogProvider productCatalogProvider,
            IProductUpdatePathProvider updatePathProvider,
            IProductStageFilter productStageFilter,
            Func<Type, ValteMex.Administration.Contract.Logger.ILogger> loggerFactory,
            IInstallChainCreator installChainCreator,
            IRecoveryDataProvider recoveryDataProvider,
            IOipHandler oipHandler)
        {
            Require.NotNull(refreshService, nameof(refreshService));
            Require.NotNull(currentSetupInfo, nameof(currentSetupInfo));
            Require.NotNull(productCatalogProvider, nameof(productCatalogProvider));
            Require.NotNull(updatePathProvider, nameof(updatePathProvider));
            Require.NotNull(productStageFilter, nameof(productStageFilter));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(installChainCreator, nameof(installChainCreator));
            Require.NotNull(recoveryDataProvider, nameof(recoveryDataProvider));
            Require.NotNull(oipHandler, nameof(oipHandler));

            this.refreshService = refreshService;
            this.currentSetupInfo = currentSetupInfo;
            this.productCatalogProvider = productCatalogProvider;
            this.updatePathProvider = updatePathProvider;
            this.productStageFilter = productStageFilter;
            this.installChainCreator = installChainCreator;
            this.recoveryDataProvider = recoveryDataProvider;
            this.oipHandler = oipHandler;
            // The logger is created for the runtime type of this instance.
            this.logger = loggerFactory(GetType());
            // Registers this instance with the refresh service; Reset is the IResetable member
            // that clears the cached catalog and installed-product map.
            this.refreshService.Subscribe(this);
        }

        /// <summary>
        /// The map is built on first use and is case-insensitive, so "abc" and "ABC" find the same
        /// installed product. ToDictionary throws if two installed products have ids that differ
        /// only by case.
        /// </summary>
        private Dictionary<string, ProductModel> InstalledProductsById => installedProductsById ??= currentSetupInfo.Products
            .ToDictionary(product => product.Id, StringComparer.InvariantCultureIgnoreCase);

        private Dictionary<string, ProductModel> installedProductsById;

        /// <summary>
        /// Backing cache for ProductCatalogModel; Reset sets it back to null.
        /// </summary>
        private ProductCatalogModel productCatalogModel;

        /// <summary>
        /// The catalog is loaded from the provider on first access and reused until Reset. If the
        /// provider returns null, the next access loads it again.
        /// </summary>
        private ProductCatalogModel ProductCatalogModel
        {
            get
            {
                if (productCatalogModel == null)
                {
                    productCatalogModel = productCatalogProvider.GetProductCatalogModel();
                }

                return productCatalogModel;
            }
        }

        /// <summary>
        /// Returns catalog entries newer than an installed product with the same id, each wrapped
        /// as an UpdateCandidate. Entries whose id is not in the installed-product map are dropped.
        /// </summary>
        internal IEnumerable<UpdateCandidate> GetUpdatesForInstalledProducts()
        {
            using (refreshService.LockRefresh())
            {
                IEnumerable<ProductModel> matchedProducts = MatchProductCatalogWithInstalledProducts();
                return RemoveUnnecesaryHotfixes(matchedProducts);
            }
        }

        /// <summary>
        /// Clears both caches for every refresh type, because the type argument is ignored; the
        /// next access reloads the catalog and the installed products.
        /// </summary>
        public void Reset(RefreshType type)
        {
            productCatalogModel = null;
            installedProductsById = null;
        }

        /// <summary>
        /// Gives one ProductWithUpdatesModel per installed product. Its updates are the newer
        /// catalog entries that the stage filter allows, sorted by id and then by version, newest
        /// first.
        /// </summary>
        public IEnumerable<ProductWithUpdatesModel> GetCurrentSetupUpgradeOptions()
        {
            using (refreshService.LockRefresh())
            {
                IEnumerable<UpdateCandidate> availableUpdates = GetUpdatesForInstalledProducts();
                // GroupJoin keeps installed products that have no match, so a product with no
                // newer catalog entry still appears with an empty update list. Both keys are
                // upper-cased so the ids match without regard to case.
                return RemoveProductsInBundles(currentSetupInfo.Products.GroupJoin(availableUpdates,
                    installedProduct => installedProduct.Id.SelectOrDefault(i => i.ToUpperInvariant()),
                    updateCandidate => updateCandidate.Id.SelectOrDefault(i => i.ToUpperInvariant()),
                    (installedProduct, result) => new ProductWithUpdatesModel
                    {
                        InstalledProduct = installedProduct,
                        ApplicableUpdates = FilterAndSortApplicableUpdatesByVersion(result)
                    }));
            }
        }

        /// <summary>
        /// Turns a selection into an install chain, a status and per-product upgrade options.
        /// </summary>
        public UpdatePathCalculationState CalculateUpdateState(IReadOnlyCollection<SelectedProduct> selectedProducts, IReadOnlyCollection<string> selectedFeatures, CancellationToken token = default)
        {
            using (refreshService.LockRefresh())
            {
                // The copy is needed because ApplyCompatibilityRestrictions adds system-chosen
                // entries to this list; the caller's read-only collection is left unchanged.
                List<SelectedProduct> selectedProducts2 = new List<SelectedProduct>(selectedProducts);

                logger.Debug("Start CalculateUpdateInformation");

                UpdatePathCalculationState maintenanceState = new UpdatePathCalculationState();

                LogSelectedProducts(selectedProducts2);
                var installChain = GetInstallChain(selectedProducts2, selectedFeatures, token);
                maintenanceState.SetInstallChain(installChain);
                
                LogInstallChain(maintenanceState.InstallChainModel.InstallChain);

                // Marks a missing or empty chain as Error before the restrictions read the chain.
                ApplyErrorMessagesForEmptyChain(maintenanceState);
                // Must run before FillInstalledProductsWithApplicableUpdate, which looks for the
                // system-selected entries this step adds to selectedProducts2.
                ApplyCompatibilityRestrictions(ref maintenanceState, selectedProducts2);

                FillInstalledProductsWithApplicableUpdate(ref maintenanceState, selectedProducts2);

                LogInstallChain(maintenanceState.InstallChainModel.InstallChain);

                logger.Debug("Finish CalculateUpdateInformation");

                return maintenanceState;
            }
        }

        /// <summary>
        /// Returns at once when debug logging is off, so no string is built. Items are written back
        /// to back, for example "[A, 1.0][B, 2.0]".
        /// </summary>
        private void LogInstallChain(IEnumerable<InstallChainItem> installChain)
        {
            if (!logger.IsDebugEnabled) return;
            var builder = new StringBuilder();
            foreach (var item in installChain)
            {
                builder.Append($"[{item.ProductId}, {item.ProductVersion}]");
            }
            logger.Debug($"InstallChain: {builder.ToString()}");
        }

        /// <summary>
        /// Uses the same early return and format as LogInstallChain, but with each selection's id
        /// and version.
        /// </summary>
        private void LogSelectedProducts(IReadOnlyCollection<SelectedProduct> selectedProducts)
        {
            if (!logger.IsDebugEnabled) return;
            var builder = new StringBuilder();
            foreach (var item in selectedProducts)
            {
                builder.Append($"[{item.ProductId}, {item.Version}]");
            }
            logger.Debug($"Selected products: {builder.ToString()}");
        }

        /// <summary>
        /// Recovery mode takes the path from saved recovery data. Otherwise the path is calculated
        /// from the selection, and an empty selection or a path with no product, bundle or platform
        /// hotfix gives an empty chain.
        /// </summary>
        public InstallChainModel GetInstallChain(IEnumerable<SelectedProduct> selectedProducts, IEnumerable<string> namesOfFeaturesToInstall, CancellationToken token = default)
        {
            // The selection is materialised once here, because it is enumerated more than once: in
            // Any, in BuildPath and in CreateInstallChain.
            var selectedProductsArray = selectedProducts.ToArrayIfNeeded();
            // The recovery event is sent whenever recovery data exists, even when
            // ShouldPerformRecovery turns out false below.
            if (recoveryDataProvider.IsDataPresent())
            {
                oipHandler.SendEvent(OipStrings.RecoveryModeId, recoveryDataProvider.GetOipSessionId());
            }

            ProductModel[] path;
            if (recoveryDataProvider.ShouldPerformRecovery())
            {
                // Recovery asks the provider for a new catalog model rather than using the cached
                // ProductCatalogModel. An empty selection does not stop recovery.
                path = recoveryDataProvider.GetProductPath(productCatalogProvider.GetProductCatalogModel()
                    .Catalog.ToArrayIfNeeded());
                LogRecoveryActivity(path);
            }
            else
            {
                if (!selectedProductsArray.Any())
                {
                    return new InstallChainModel { InstallChain = Enumerable.Empty<InstallChainItem>() };
                }
                
                path = BuildPath(selectedProductsArray, namesOfFeaturesToInstall, token);

                // For example, a path holding only entries of other types is treated as having
                // nothing to install.
                if (!path.Any(p => p.Type.IsProductOrBundle() || p.IsOrionPlatformHotfix()))
                {
                    return new InstallChainModel { InstallChain = Enumerable.Empty<InstallChainItem>() };
                }
            }

            // The creator receives the path, the original selection and the cached catalog.
            return installChainCreator.CreateInstallChain(path, selectedProductsArray, ProductCatalogModel.Catalog.ToArrayIfNeeded());
        }

        /// <summary>
        /// Each package becomes a SelectedProduct with only its name and version set. The
        /// cancellation token is left at its default.
        /// </summary>
        public InstallChainModel GetInstallChain(IEnumerable<PackageReference> packages, IEnumerable<string> namesOfFeaturesToInstall)
        {
            var selectedProducts = packages.Select(x =>
                new SelectedProduct(x.Name, x.Version, null, false, false, false, null));
            return GetInstallChain(selectedProducts, namesOfFeaturesToInstall);
        }

        /// <summary>
        /// Pairs each installed product with catalog entries whose upper-cased id matches, and
        /// keeps only the catalog entries with a higher version. The query is deferred and runs
        /// when the caller enumerates it.
        /// </summary>
        internal IEnumerable<ProductModel> MatchProductCatalogWithInstalledProducts()
        {
            // Reading ProductCatalogModel here loads the catalog if it is not cached. A null
            // catalog fails with InvalidOperationException.
            Require.NotNull<InvalidOperationException>(ProductCatalogModel, "ProductCatalogModel must not be null");

            return
            (from installedProduct in currentSetupInfo.Products
                join catalogProduct in ProductCatalogModel.Catalog
                    on installedProduct.Id.SelectOrDefault(s => s.ToUpperInvariant()) equals
                    catalogProduct.Id.SelectOrDefault(s => s.ToUpperInvariant())
                select new
                {
                    installedProduct,
                    catalogProduct
                }

                into j
                where IsProductNewerThanInstalled(j.catalogProduct, j.installedProduct)
                select j.catalogProduct);
        }

        /// <summary>
        /// Finds products that the chain installs or updates although the user neither selected
        /// them nor selected a bundle that requires them. It adds each one to selectedProducts as a
        /// system-chosen product and records a message. selectedProducts must be a mutable
        /// collection.
        /// </summary>
        internal void ApplyCompatibilityRestrictions(ref UpdatePathCalculationState maintenanceState, ICollection<SelectedProduct> selectedProducts)
        {
            Require.NotNull(maintenanceState, nameof(maintenanceState));

            Require.NotNull<InvalidOperationException>(maintenanceState.InstallChainModel, 
                $"{nameof(maintenanceState.InstallChainModel)} has to be set before applying compatibility restrictions");

            // Keeps the highest chain version per product id. For example, chain items A 1.0, A
            // 2.0 and B 3.0 give A 2.0 and B 3.0.
            var productVersionToInstall = maintenanceState.InstallChainModel.InstallChain.OnlyProductsOrProductUpdatesOrBundles()
                .GroupBy(item => item.ProductId)
                .Select(group => group.OrderByDescending(item => item.ProductVersion).First())
                .ToList();

            // With the user selection [A], the result above leaves B 3.0, unless a selected bundle
            // requires B. ToDictionary here throws if two group keys are equal.
            var productsInWrongVersion = productVersionToInstall.ToDictionary(item => item.ProductId, item => item.ProductVersion).Where(
                pair => !selectedProducts.Any(product => product.ProductId.Equals(pair.Key, StringComparison.InvariantCultureIgnoreCase)) && !IsRequiredByBundle(pair, selectedProducts)).ToArrayIfNeeded();

            if (productsInWrongVersion.Any())
            {
                // Any such product turns the status to Warning, even though each message below
                // uses the Error category.
                maintenanceState.UpdateInformation.Status = UpdateInformationStatus.Warning;
            }

            foreach (var pair in productsInWrongVersion)
            {
                // Finds the chain item again to get its name and display version for the new
                // selection entry.
                InstallChainItem product = productVersionToInstall.First(x => Equals(x.ProductId, pair.Key) && Equals(x.ProductVersion, pair.Value));

                selectedProducts.Add(CreateProductSelectedBySystem(product, false));

                maintenanceState.UpdateInformation.UpdateMessages.Add(CreateMaxNotLatestUpdateMessage(pair.Key, pair.Value));
            }
        }

        /// <summary>
        /// True only when at least one selected product requires the id and every product that
        /// requires it is a bundle. Each selection must exist in the catalog with its exact
        /// version, or First throws.
        /// </summary>
        private bool IsRequiredByBundle(KeyValuePair<string, Version> pair, ICollection<SelectedProduct> selectedProducts)
        {
            var bundles = selectedProducts
                .Select(x => ProductCatalogModel.Catalog.First(p => p.IsEqual(x.ProductId, x.Version)))
                .Where(x => x.Requirements.Any(r => r.IsEqual(pair.Key))).ToList();
            // For example, selected bundle X requiring B gives true. If a selected non-bundle
            // product also requires B, the result is false.
            return bundles.Any() && bundles.All(x => x.Type.IsBundle());
        }

        /// <summary>
        /// Builds a SelectedProduct from the chain item's id, version, name and display version,
        /// with productToUpdate as given and fixed values for the two other flags.
        /// </summary>
        private static SelectedProduct CreateProductSelectedBySystem(InstallChainItem product, bool productToUpdate)
        {
            return new SelectedProduct(
                product.ProductId,
                product.ProductVersion,
                product.ProductName,
                productToUpdate,
                false,
                true,
                product.ProductDisplayVersion);
        }

        /// <summary>
        /// Writes the path as "[id:version]" pairs joined by commas. Each pair is added with a
        /// leading comma, and Substring(1) drops the first one. An empty path leaves an empty
        /// string, and Substring(1) then throws ArgumentOutOfRangeException.
        /// </summary>
        private void LogRecoveryActivity(ProductModel[] path)
        {
            var pathString = path
                .Aggregate(new StringBuilder(), (acc, next) => acc.Append($",[{next.Id}:{next.Version}]"))
                .ToString()
                .Substring(1);
            logger.Info("Recovery process started. Model path " + pathString);
            oipHandler.SendEvent(OipStrings.RecoveryModeProducts, pathString);
        }

        /// <summary>
        /// Rebuilds the upgrade options so each product shows the version the chain will actually
        /// install. Selected products that do not appear in the chain show "No Upgrade". The result
        /// is stored in UpdateInformation.Products.
        /// </summary>
        private void FillInstalledProductsWithApplicableUpdate(ref UpdatePathCalculationState calculationState, IReadOnlyCollection<SelectedProduct> selectedProducts)
        {
            // This call takes the refresh lock again while CalculateUpdateState already holds it.
            IList<ProductWithUpdatesModel> currentSetupUpgradeOptions = GetCurrentSetupUpgradeOptions().ToList();

            var maxPossibleVersions = calculationState.InstallChainModel.InstallChain
                .OnlyProductsOrProductUpdatesOrBundles()
                .GroupBy(item => item.ProductId)
                .Select(grouping => grouping.OrderByDescending(item => item.ProductVersion).First())
                .ToArrayIfNeeded();
            // Matches ids without regard to case and is evaluated lazily in the loop below.
            // maxPossibleVersions is already an array, so the result does not change in between.
            var notSelectedProducts = selectedProducts.Where(selectedProduct => maxPossibleVersions.All(x => !string.Equals(selectedProduct.ProductId, x.ProductId, StringComparison.InvariantCultureIgnoreCase)));

            // Runs before RemoveUpdateCandidates, so a product missing from the chain ends up with
            // "No Upgrade" even if a max version was applied earlier.
            foreach (var installChainItem in maxPossibleVersions)
            {
                ApplyMaxPossibleVersionToUpgradeOptions(ref currentSetupUpgradeOptions, installChainItem);
            }

            foreach (var selectedProduct in notSelectedProducts)
            {
                RemoveUpdateCandidates(currentSetupUpgradeOptions, selectedProduct);
            }

            // Runs last, so it sees the single-candidate lists set by the two loops above.
            HandleProductsSelectedByTheSystemDueToProductDependencies(currentSetupUpgradeOptions, selectedProducts);
            calculationState.UpdateInformation.Products = currentSetupUpgradeOptions.ToArray();
        }

        /// <summary>
        /// Marks an upgrade option when one of its applicable updates exactly matches a
        /// system-selected product's id and version. The id comparison here is case-sensitive, and
        /// only the first matching option is marked.
        /// </summary>
        private void HandleProductsSelectedByTheSystemDueToProductDependencies(
            IList<ProductWithUpdatesModel> currentSetupUpgradeOptions,
            IReadOnlyCollection<SelectedProduct> selectedProducts
        )
        {
            selectedProducts.Where(x => x.HasBeenSelectedBySystem).ForEach(sp =>
            {
                var product = currentSetupUpgradeOptions.FirstOrDefault(uo =>
                    uo.ApplicableUpdates.Any(au => au.Id == sp.ProductId && au.Version == sp.Version));
                if (product != null)
                {
                    product.IsRequiredByProductDependencies = true;
                }
            });
        }

        /// <summary>
        /// Replaces the option's updates with one candidate that copies the installed product's id,
        /// version, display version and name, and has the description "No Upgrade".
        /// </summary>
        private void RemoveUpdateCandidates(IList<ProductWithUpdatesModel> currentSetupUpgradeOptions, SelectedProduct productWithNoUpdate)
        {
            currentSetupUpgradeOptions.Where(x => string.Equals(x.InstalledProduct.Id, productWithNoUpdate.ProductId, StringComparison.InvariantCultureIgnoreCase))
                    .ForEach(x => x.ApplicableUpdates = new UpdateCandidate
                    {
                        ProductDefinition = new ProductModel()
                        {
                            Id = x.InstalledProduct.Id,
                            Version = x.InstalledProduct.Version,
                            DisplayVersion = x.InstalledProduct.DisplayVersion,
                            Name = x.InstalledProduct.Name,
                            Description = "No Upgrade"
                        }
                    }.Yield());
        }

        /// <summary>
        /// If no installed product has this id, a new option is added whose installed product and
        /// only update are both the catalog entry for the chain version. If an installed product
        /// has this id, its updates are cut down to that one version.
        /// </summary>
        private void ApplyMaxPossibleVersionToUpgradeOptions(ref IList<ProductWithUpdatesModel> currentSetupUpgradeOptions, InstallChainItem maxPossibleVersion)
        {
            var upgradeOption = currentSetupUpgradeOptions.FirstOrDefault(product => StringComparer.InvariantCultureIgnoreCase.Equals(product.InstalledProduct.Id, maxPossibleVersion.ProductId));
            if (upgradeOption == null)
            {
                upgradeOption = new ProductWithUpdatesModel();
                var productVersion = GetProductVersion(maxPossibleVersion.ProductId, maxPossibleVersion.ProductVersion);
                upgradeOption.InstalledProduct = productVersion;
                upgradeOption.ApplicableUpdates = new UpdateCandidate() { 
                    ProductDefinition = productVersion
                }.Yield();
                currentSetupUpgradeOptions.Add(upgradeOption);
            }
            else
            {
                var newestApplicableUpdateOrNull = upgradeOption.GetNewestApplicableUpdateOrNull();
                // Keeps the existing list when the update from GetNewestApplicableUpdateOrNull
                // already has the chain version. For example, with updates [A 3.0, A 2.0] and
                // chain A 2.0, the version 3.0 differs, so the list becomes only A 2.0.
                if (newestApplicableUpdateOrNull?.Version.Equals(maxPossibleVersion.ProductVersion) == true)
                {
                    return;
                }

                upgradeOption.ApplicableUpdates = new UpdateCandidate() { 
                    ProductDefinition= GetProductVersion(maxPossibleVersion.ProductId, maxPossibleVersion.ProductVersion)
                }.Yield();
            }
        }

        /// <summary>
        /// A missing or empty chain sets the Error status. Otherwise the chain is copied into a
        /// List and set again as a new InstallChainModel, so later steps enumerate a fixed list.
        /// </summary>
        private void ApplyErrorMessagesForEmptyChain(UpdatePathCalculationState updateState)
        {
            if (updateState.InstallChainModel == null)
            {
                updateState.UpdateInformation.Status = UpdateInformationStatus.Error;
                return;
            }

            InstallChainModel installChainModel = updateState.InstallChainModel;

            if (!installChainModel.InstallChain.Any())
            {
                updateState.UpdateInformation.Status = UpdateInformationStatus.Error;
                return;
            }

            List<InstallChainItem> existingMenItems = installChainModel.InstallChain.ToList();

            var allErrorsNotWarnings = new InstallChainModel
            {
                InstallChain = existingMenItems
            };

            updateState.SetInstallChain(allErrorsNotWarnings);
        }

        /// <summary>
        /// Looks up the catalog entry by id and version through the cached catalog.
        /// </summary>
        private ProductModel GetProductVersion(string id, Version version)
        {
            return ProductCatalogModel.Catalog.FirstOrDefault(id, version);
        }

        /// <summary>
        /// Sends the selection, turned into update definitions, to the path provider together with
        /// the current setup, the feature names and the token.
        /// </summary>
        private ProductModel[] BuildPath(IEnumerable<SelectedProduct> selectedProducts, IEnumerable<string> namesOfFeaturesToInstall, CancellationToken token = default)
        {
            return updatePathProvider.GetShortestUpdatePathForProducts(GetUpdateDefinitions(selectedProducts),
                currentSetupInfo, namesOfFeaturesToInstall, token);
        }

        /// <summary>
        /// Lazily turns each selection into an id and a version string, so nothing is converted
        /// until the provider enumerates it.
        /// </summary>
        private IEnumerable<ProductUpdateDefinition> GetUpdateDefinitions(IEnumerable<SelectedProduct> selectedProducts)
        {
            foreach (var selectedProduct in selectedProducts)
            {
                yield return new ProductUpdateDefinition(selectedProduct.ProductId,
                    selectedProduct.Version.ToString());
            }
        }

        /// <summary>
        /// For example, candidates B 1.0, A 1.0 and A 2.0 that all pass the filter come out as A
        /// 2.0, A 1.0, B 1.0.
        /// </summary>
        private UpdateCandidate[] FilterAndSortApplicableUpdatesByVersion(IEnumerable<UpdateCandidate> updateCandidates)
        {
            return updateCandidates
                .Where(item => productStageFilter.Allow(item.ProductDefinition))
                .OrderBy(x => x.Id).ThenByDescending(x => x.Version)
                .ToArray();
        }

        /// <summary>
        /// Checks the id again, then compares versions with Version.CompareTo. For example, catalog
        /// 2020.2.1 against installed 2020.2 gives true, and equal versions give false.
        /// </summary>
        private bool IsProductNewerThanInstalled(ProductModel catalogProduct, ProductModel installedProduct)
        {
            if (!catalogProduct.IsEqual(installedProduct.Id))
            {
                return false;
            }

            // ReSharper disable once ConvertIfStatementToReturnStatement
            if (catalogProduct.Version.CompareTo(installedProduct.Version) > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Yields a candidate only for catalog products whose id is in the installed-product map.
        /// Being an iterator, it runs only when the result is enumerated.
        /// </summary>
        private IEnumerable<UpdateCandidate> RemoveUnnecesaryHotfixes(IEnumerable<ProductModel> availableUpdatesList)
        {
            // Reading the property builds the installed-product map if it is not cached yet.
            Require.NotNull(InstalledProductsById, "installedProductsDict must not be null");

            foreach (ProductModel catalogProduct in availableUpdatesList)
            {
                if (InstalledProductsById.TryGetValue(catalogProduct.Id, out ProductModel installedProduct))
                {
                    yield return new UpdateCandidate
                    {
                        ProductDefinition = catalogProduct
                    };
                }
            }
        }

        /// <summary>
        /// The message data carries the product id and the highest version the chain reaches for
        /// it, written as text.
        /// </summary>
        private static UpdateMessage CreateMaxNotLatestUpdateMessage(string id, Version version)
        {
            return new UpdateMessage
            {
                Category = MessageCategory.Error,
                DisplayType = MessageDisplayType.Detailed,
                MessageData = new Dictionary<string, object>
                {
                    {"Id", id },
                    {"MaxNotLatestVersion", version.ToString() },
                }
            };
        }

        /// <summary>
        /// Removes options for products that an installed bundle requires, matching on requirement
        /// names. For example, installed bundle X requiring A and B leaves X and drops A and B.
        /// With no installed bundle requirements, the array is returned unchanged.
        /// </summary>
        private static IEnumerable<ProductWithUpdatesModel> RemoveProductsInBundles(IEnumerable<ProductWithUpdatesModel> products)
        {
            var productsArray = products.ToArrayIfNeeded();
            var productsInBundles = productsArray
                .Where(p => p.InstalledProduct.Type.IsBundle())
                .SelectMany(p => p.InstalledProduct.Requirements)
                .Select(x => x.Name)
                .Distinct()
                .ToList();

            if (!productsInBundles.Any())
            {
                return productsArray;
            }

            return RemoveProductsInBundles(productsArray, productsInBundles);
        }

        /// <summary>
        /// A product is dropped when its installed id equals any requirement name, compared without
        /// regard to case.
        /// </summary>
        private static IEnumerable<ProductWithUpdatesModel> RemoveProductsInBundles(IEnumerable<ProductWithUpdatesModel> products, IEnumerable<string> productsInBundles)
        {
            return products.Where(p => !productsInBundles.Any(id => string.Equals(id, p.InstalledProduct.Id, StringComparison.InvariantCultureIgnoreCase)));
        }
    }
}
