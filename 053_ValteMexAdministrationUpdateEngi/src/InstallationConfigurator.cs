/*
 * Holds the product selection for an install or upgrade, passes it to the update path resolver,
 * caches the resulting install chain, and copies the selection into the installation session. The
 * selection lives in selectedProducts. GetSelectedProducts builds it lazily from recovery data or
 * from the latest versions of installed products, merges additionallySelectedProducts into it, and
 * drops subset modules of bundles. Assigning through the SelectedProducts setter pushes it to the
 * session as products to install and products to upgrade. The refresh service calls Reset, and an
 * update mode change triggers ResetSelectedUpdatesOfInstalledProducts. Many public members hold
 * refreshService.LockRefresh, and building or clearing the chain is serialized on
 * installChainLock. CalculateUpdateState asks the resolver for a result, then ProcessUpdateState
 * rewrites the selection to the chosen versions and stores the chain.
 */
namespace ValteMex.Administration.UpdateEngine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    using ValteMex.Administration.Common.Installer;
    using ValteMex.Administration.Common.ObjectModel;
    using ValteMex.Administration.Common.Recovery;
    using ValteMex.Administration.Common.Refresh;
    using ValteMex.Administration.Common.WCF;
    using ValteMex.Administration.Contract;
    using ValteMex.Administration.Contract.Installer.Session;
    using ValteMex.Administration.Contract.Installer.Session.ProductConfiguration;
    using ValteMex.Administration.Contract.Logger;
    using ValteMex.Administration.Contract.ObjectModel;
    using ValteMex.Administration.Contract.ObjectModel.Exceptions;
    using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;
    using ValteMex.Administration.Contract.Utils;
    using ValteMex.Administration.Contract.Utils.Extensions;
    using ValteMex.Administration.DataProviders;
    using ValteMex.Administration.DataProviders.Bundles;
    using ValteMex.Administration.ProductCatalog.Model;
    using ValteMex.ReleaseManagement.Model;
    using ValteMex.Administration.UpdatePathResolver;
    using ValteMex.Administration.UpdatePathResolver.Conditions.Exceptions;
    using ValteMex.Administration.Utils.Extensions;

    /// <summary>
    /// Registered with the refresh service in the constructor, so its Reset runs whenever a refresh
    /// is raised.
    /// </summary>
    public sealed class InstallationConfigurator : IInstallationConfigurator, IResetable
    {
        /// <summary>
        /// Serializes building and clearing of installChain. It is separate from the refresh lock,
        /// and because Monitor locks are reentrant, RecalculateUpdateInfo can hold it while calling
        /// methods that take it again.
        /// </summary>
        private readonly object installChainLock = new object();

        private readonly IRefreshService refreshService;

        private readonly IUpdatePathResolver updatePathResolver;

        private readonly IInstallationSession session;

        private readonly IProductCatalogProvider productCatalogProvider;

        private readonly IProductModelProvider productModelProvider;

        private readonly ILogger logger;

        private readonly IDisplayVersionFormatter displayVersionFormatter;

        private readonly IProductsByMaintananceProvider productsByMaintananceProvider;

        private readonly IRecoveryDataProvider recoveryDataProvider;

        private readonly ICurrentSetupInfo currentSetupInfo;

        private readonly IUpdateModeStore updateModeStore;

        private readonly ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactoryWrapper;

        private readonly IBundleModulesFilter bundleModulesFilter;

        private readonly IHostConfiguration hostConfiguration;

        private readonly IProductsToInstallCompatibilityProvider compatibilityProvider;

        /// <summary>
        /// Null means the selection has not been built yet, and the next read through
        /// GetSelectedProducts rebuilds it. ProductToUpdate false marks a product to install and
        /// true a product to upgrade; HasBeenSelectedBySystem separates system picks from manual
        /// ones.
        /// </summary>
        private List<SelectedProduct> selectedProducts;

        /// <summary>
        /// Entries that are not updates of installed products, kept aside by
        /// ResetSelectedUpdatesOfInstalledProducts so they survive a rebuild of selectedProducts.
        /// Every manual add or remove sets it to null.
        /// </summary>
        private List<SelectedProduct> additionallySelectedProducts;

        /// <summary>
        /// Passed unchanged to every resolver call. It starts as an empty array, and Reset may set
        /// it to null.
        /// </summary>
        private string[] selectedFeatures;

        /// <summary>
        /// Cached chain; null means the next GetAllStepsForProductDeployment call must compute it.
        /// An empty result is stored as null, so an empty chain is computed again on each call
        /// instead of being cached.
        /// </summary>
        private IReadOnlyList<InstallChainItem> installChain;

        private bool isConfigured;

        public InstallationConfigurator(
            IRefreshService refreshService,
            IUpdatePathResolver updatePathResolver,
            IInstallationSession session,
            IProductCatalogProvider productCatalogProvider,
            IProductModelProvider productModelProvider,
            Func<Type, ILogger> loggerFactory,
            IDisplayVersionFormatter displayVersionFormatter,
            IProductsByMaintananceProvider productsByMaintananceProvider,
            IRecoveryDataProvider recoveryDataProvider,
            IBundleModulesFilter bundleModulesFilter,
            IHostConfiguration hostConfiguration,
            IProductsToInstallCompatibilityProvider compatibilityProvider,
            ICurrentSetupInfo currentSetupInfo,
            IUpdateModeStore updateModeStore,
            IInstalledProductsProviderService installedProductsProviderService,
            ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactoryWrapper)
        {
            // All checks run before anything is stored or subscribed, so a failed check leaves no
            // refresh subscription or event handler attached.
            Require.NotNull(refreshService, nameof(refreshService));
            Require.NotNull(updatePathResolver, nameof(updatePathResolver));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(productCatalogProvider, nameof(productCatalogProvider));
            Require.NotNull(productModelProvider, nameof(productModelProvider));
            Require.NotNull(session, nameof(session));
            Require.NotNull(displayVersionFormatter, nameof(displayVersionFormatter));
            Require.NotNull(recoveryDataProvider, nameof(recoveryDataProvider));
            Require.NotNull(bundleModulesFilter, nameof(bundleModulesFilter));
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));
            Require.NotNull(compatibilityProvider, nameof(compatibilityProvider));
            Require.NotNull(currentSetupInfo, nameof(currentSetupInfo));
            Require.NotNull(updateModeStore, nameof(updateModeStore));
            Require.NotNull(installedProductsProviderService, nameof(installedProductsProviderService));
            Require.NotNull(swAdminInternalProxyFactoryWrapper, nameof(swAdminInternalProxyFactoryWrapper));

            this.refreshService = refreshService;
            this.updatePathResolver = updatePathResolver;
            this.session = session;
            this.productCatalogProvider = productCatalogProvider;
            this.productModelProvider = productModelProvider;
            this.displayVersionFormatter = displayVersionFormatter;
            this.productsByMaintananceProvider = productsByMaintananceProvider;
            this.recoveryDataProvider = recoveryDataProvider;
            this.bundleModulesFilter = bundleModulesFilter;
            this.hostConfiguration = hostConfiguration;
            this.compatibilityProvider = compatibilityProvider;
            this.currentSetupInfo = currentSetupInfo;
            this.updateModeStore = updateModeStore;
            this.swAdminInternalProxyFactoryWrapper = swAdminInternalProxyFactoryWrapper;
            // The logger is created for the concrete runtime type of this instance.
            this.logger = loggerFactory(GetType());

            // Starts as an empty list so the first chain calculation gets no features rather than
            // null.
            selectedFeatures = new string[0];

            refreshService.Subscribe(this);
            // A mode change keeps only the non-update entries and nulls the selection, so the next
            // read rebuilds it for the new mode.
            updateModeStore.UpdateModeChanged += (sender, args) =>
            {
                ResetSelectedUpdatesOfInstalledProducts();
            };
        }

        /// <summary>
        /// The getter returns the live list held in selectedProducts, possibly after rebuilding it.
        /// Callers that call Add, Remove, Clear or the indexer on it change the cache directly.
        /// Only the setter calls UpdateSessionProducts, so only assignment refreshes the session's
        /// product lists.
        /// </summary>
        List<SelectedProduct> SelectedProducts
        {
            get
            {
                using (refreshService.LockRefresh())
                {
                    return GetSelectedProducts();
                }
            }

            set
            {
                selectedProducts = value;
                UpdateSessionProducts();
            }
        }

        /// <summary>
        /// Exposes the same list through the interface under a read-only collection type.
        /// </summary>
        IReadOnlyCollection<SelectedProduct> IInstallationConfigurator.SelectedProducts => SelectedProducts;

        public List<SelectedProduct> ProductsAvailableToInstall { get; set; }

        /// <summary>
        /// Set to true by SelectProducts and back to false by Reset and ClearSelectedProducts.
        /// </summary>
        public bool IsConfigured
        {
            get
            {
                using (refreshService.LockRefresh())
                {
                    return isConfigured;
                }
            }

            private set => isConfigured = value;
        }

        public IReadOnlyList<InstallChainItem> InstallChain
        {
            get
            {
                using (refreshService.LockRefresh())
                {
                    return installChain;
                }
            }

            set => installChain = value;
        }

        /// <summary>
        /// The selection itself is cleared only inside the administration service or the background
        /// workflow. Elsewhere the selection survives a refresh, and only the cached chain and the
        /// configured flag are dropped.
        /// </summary>
        public void Reset(RefreshType type)
        {
            if (hostConfiguration.IsAdministrationService ||
                session.InstallationWorkflowType == InstallationWorkflow.NpmBackground)
            {
                selectedProducts = null;
                additionallySelectedProducts = null;
                selectedFeatures = null;
                logger.Debug("Clear selected products");
            }

            installChain = null;
            IsConfigured = false;
        }

        /// <summary>
        /// An empty chain yields false. For example, a chain of three items where one has
        /// IsAutomaticUpdateAvailable false also yields false. Materializing the sequence once
        /// keeps Any and All from enumerating the source twice.
        /// </summary>
        public bool IsAutomaticInstallPossible(IEnumerable<InstallChainItem> newInstallChain)
        {
            var array = newInstallChain.ToArrayIfNeeded();
            return array.Any() && array.All(element => element.IsAutomaticUpdateAvailable);
        }

        /// <summary>
        /// Uses the cached chain when it has items and computes one otherwise. Any exception, a
        /// cancellation included, is logged and turned into false, so callers never see a failure
        /// from this method.
        /// </summary>
        public bool IsAutomaticInstallPossible()
        {
            try
            {
                using (refreshService.LockRefresh())
                {
                    var result = InstallChain != null && InstallChain.Any()
                        ? InstallChain
                        : GetAllStepsForProductDeployment();

                    return IsAutomaticInstallPossible(result);
                }
            }
            catch (Exception error)
            {
                logger.Error("Could not calculate install chain", error);
                return false;
            }
        }

        /// <summary>
        /// Resolver failures are logged by ErrorLoggingAction and then rethrown to the caller.
        /// </summary>
        public IReadOnlyList<ProductWithUpdatesModel> GetCurrentSetupUpgradeOptions()
        {
            using (refreshService.LockRefresh())
            {
                return ErrorLoggingAction(() =>
                    updatePathResolver.GetCurrentSetupUpgradeOptions().AsReadOnly());
            }
        }

        /// <summary>
        /// Reading SelectedProducts here may build the selection first, with the side effects
        /// GetSelectedProducts has.
        /// </summary>
        public IReadOnlyList<InstallChainItem> GetAllStepsForProductDeployment(CancellationToken token = default)
        {
            return GetAllStepsForProductDeployment(SelectedProducts, token);
        }

        /// <summary>
        /// This is double-checked caching. The outer check skips the lock when a chain is cached,
        /// and the inner check stops a second thread from recomputing after another thread has
        /// filled the cache. When a chain is cached, newSelectedProducts is ignored and the cached
        /// chain is returned. An empty model leaves the cache null and returns a fresh empty list.
        /// </summary>
        public IReadOnlyList<InstallChainItem> GetAllStepsForProductDeployment(
            IReadOnlyCollection<SelectedProduct> newSelectedProducts,
            CancellationToken token = default)
        {
            if (InstallChain == null)
            {
                lock (installChainLock)
                {
                    if (InstallChain == null)
                    {
                        return ErrorLoggingAction(() =>
                        {
                            var model = GetInstallChainModelForInstalledProducts(newSelectedProducts, token);
                            InstallChain = model.InstallChain.Any() ? model.InstallChain.AsReadOnly() : null;

                            return InstallChain ?? new List<InstallChainItem>();
                        });
                    }
                }
            }

            return InstallChain;
        }

        public void ClearInstallChainCache()
        {
            lock (installChainLock)
            {
                // Goes through the property setter, which writes the field without taking the
                // refresh lock.
                InstallChain = null;
            }
        }

        /// <summary>
        /// An entry is added when no entry has the same id under ordinal comparison. Otherwise the
        /// matching entry is replaced in place, keeping its position. For example, [A 1.0, B 2.0]
        /// plus A 3.0 gives [A 3.0, B 2.0]. The new entry is always neither mandatory nor
        /// system-selected. The method works on a copy and assigns it, so the setter updates the
        /// session.
        /// </summary>
        public void AddProductManualSelection(
            string productId,
            Version productVersion,
            string displayVersion,
            string productName,
            bool productToUpdate)
        {
            using (refreshService.LockRefresh())
            {
                // Dropped first, so entries kept aside by an earlier mode change are not merged
                // back into this selection.
                additionallySelectedProducts = null;

                var products = SelectedProducts.ToList();
                if (products.All(x => x.ProductId != productId))
                {
                    products.Add(new SelectedProduct(
                        productId,
                        productVersion,
                        productName,
                        productToUpdate,
                        false,
                        false,
                        displayVersion));
                }
                else
                {
                    products = products.Select(x =>
                        x.ProductId != productId
                            ? x
                            : new SelectedProduct(
                                productId,
                                productVersion,
                                productName,
                                productToUpdate,
                                false,
                                false,
                                displayVersion))
                        .ToList();
                }

                SelectedProducts = products;
            }
        }

        /// <summary>
        /// The cached list is emptied in place, not replaced through the setter. The session's
        /// product lists therefore stay as they were. Because the field stays non-null, later reads
        /// do not rebuild it unless recovery is pending.
        /// </summary>
        public void ClearSelectedProducts()
        {
            using (refreshService.LockRefresh())
            {
                SelectedProducts.Clear();
                additionallySelectedProducts = null;
                InstallChain = null;
                IsConfigured = false;
            }
        }

        /// <summary>
        /// IsConfigured is set before any lookup, so it is true even when every product is missing
        /// from the catalog. Missing products are logged and skipped. Found ones are added with the
        /// catalog's id, version and name. Each add takes the refresh lock on its own rather than
        /// under one lock for the whole batch.
        /// </summary>
        public void SelectProducts(params SelectedProduct[] products)
        {
            IsConfigured = true;

            foreach (var selectedProduct in products)
            {
                var model = productCatalogProvider.GetProductCatalogModel().Catalog
                    .FirstOrDefault(selectedProduct.ProductId, selectedProduct.Version);
                if (model == null)
                {
                    logger.Error(
                        string.Format(
                            "Can't find product id ='{0}' in version = '{1}'",
                            selectedProduct.ProductId,
                            selectedProduct.Version));
                    continue;
                }

                AddProductManualSelection(
                    model.Id,
                    model.Version,
                    displayVersionFormatter.GetDisplayVersion(model),
                    model.Name,
                    selectedProduct.ProductToUpdate);
            }

            // Every manual add above may change the chain's inputs, so the cache is dropped once
            // at the end.
            InstallChain = null;
        }

        /// <summary>
        /// During an upgrade on a scalability engine, the features argument is ignored and the
        /// features installed on the main server are used instead. In both cases the chain is then
        /// recomputed.
        /// </summary>
        public void RecalculateChainWithFeatures(params string[] features)
        {
            if (session.InstallationWorkflowType == InstallationWorkflow.Upgrade && session.InstallationRole.IsScalabilityEngine)
            {
                SelectFeaturesInstalledOnMain();
            }
            else
            {
                session.FeaturesToInstall = features;
                selectedFeatures = features;
            }

            RecalculateUpdateInfo(CancellationToken.None);
        }
        
        public void SelectFeaturesInstalledOnMain()
        {
            logger.Debug("Starting getting features from main");
            // The proxy is created with a null argument and disposed by the using block after the
            // single call.
            using (var proxy = swAdminInternalProxyFactoryWrapper.CreateInstalledProductsProviderServiceProxy(null))
            {
                var features = proxy.GetInstalledFeatures();

                selectedFeatures = features;
                session.FeaturesToInstall = selectedFeatures;

                // An empty feature list is still stored in the field and the session; only the log
                // line is skipped.
                if (features.Any())
                {
                    logger.Debug("Features from main: " + string.Join(", ", features));
                }
            }
        }

        /// <summary>
        /// Matching is case-insensitive here, while AddProductManualSelection matches ordinally.
        /// additionallySelectedProducts is cleared even when no entry matches. Removal goes
        /// straight to the live list, so the session lists are not updated.
        /// </summary>
        public void RemoveProductSelection(string id)
        {
            additionallySelectedProducts = null;

            var existing = SelectedProducts.FirstOrDefault(selected =>
                selected.ProductId.Equals(id, StringComparison.OrdinalIgnoreCase));
            if (existing == null)
                return;

            SelectedProducts.Remove(existing);
            // All system-selected entries are also dropped, so the next calculation decides again
            // which dependent products it needs.
            CleanUpSystemSelectionsBeforeNextCalculation();

            InstallChain = null;
        }

        private void CleanUpSystemSelectionsBeforeNextCalculation()
        {
            // The snapshot taken by ToList is needed because removing from a List while
            // enumerating it throws InvalidOperationException.
            foreach (var selectedBySystem in SelectedProducts.Where(selected => selected.HasBeenSelectedBySystem).ToList())
            {
                SelectedProducts.Remove(selectedBySystem);
            }
        }

        /// <summary>
        /// Only system-selected entries on both sides are compared, by id and version, and manual
        /// entries are left alone. Example: current system picks {B 1.0, C 2.0} and incoming {C
        /// 2.0, D 1.0} remove B 1.0, add D 1.0 and keep C 2.0. A product missing from the model
        /// provider is logged but still added. The chain is then recomputed.
        /// </summary>
        public void UpdateSystemSelectedProducts(IReadOnlyCollection<SelectedProduct> products)
        {
            var productsSelectedBySystem =
                products.Where(x => x.HasBeenSelectedBySystem).ToArray();

            var alreadySelectedProducts = SelectedProducts.Where(x => x.HasBeenSelectedBySystem).ToArray();

            var productsToBeRemovedFromSelectedProducts = alreadySelectedProducts
                .Where(
                    sp => !productsSelectedBySystem.Any(
                        psbs => EqualsProducts(sp, psbs)))
                .ToList();

            var productsToBeNewlyAdded = productsSelectedBySystem
                .Where(
                    psbs => !alreadySelectedProducts.Any(
                        sp => EqualsProducts(psbs, sp)))
                .ToList();

            productsToBeRemovedFromSelectedProducts.ForEach(ptr => SelectedProducts.Remove(ptr));
            productsToBeNewlyAdded.ForEach(pta =>
            {
                var productModel = productModelProvider.GetProductModel(pta.ProductId, pta.Version);
                if (productModel == null)
                {
                    logger.Error($"Cannot find product with name {pta.ProductId} and version {pta.Version}");
                }

                AddProductSystemSelection(pta.ProductId, pta.Version, pta.Name, displayVersionFormatter.GetDisplayVersion(productModel), pta.ProductToUpdate);
            });

            RecalculateUpdateInfo(CancellationToken.None);
        }

        /// <summary>
        /// Holds the refresh lock so the selection does not change between reading and reassigning
        /// it.
        /// </summary>
        public void RemoveBundleProductsFromSelection()
        {
            using (refreshService.LockRefresh())
            {
                // Collects the requirement names of every installed bundle package, with
                // duplicates removed. Selected products whose id equals one of these names, under
                // case-sensitive comparison, are dropped. Assigning through the setter then
                // refreshes the session.
                var productsFromBundles = new List<string>(
                    session.InstalledProducts.Where(p => p.Type == PackageType.Bundle)
                        .SelectMany(b => b.Requirements.Select(r => r.Name)).Distinct());

                SelectedProducts = SelectedProducts
                    .Where(p => !productsFromBundles.Contains(p.ProductId))
                    .ToList();
            }
        }

        public UpdatePathCalculationState CalculateUpdateState()
        {
            // Runs the calculation with no products offered for installation.
            return CalculateUpdateState(new ProductListItem[0], CancellationToken.None);
        }

        public UpdatePathCalculationState CalculateUpdateState(IReadOnlyCollection<ProductListItem> productsAvailableToInstall, CancellationToken token)
        {
            using (refreshService.LockRefresh())
            {
                // Only manual entries are passed on, because system-selected products are derived
                // again by the resolver.
                var calculationState = CalculateUpdateState(ManuallySelectedProducts, productsAvailableToInstall, token);
                return ProcessUpdateState(calculationState);
            }
        }

        /// <summary>
        /// Before the calculation, a selected product matching the additional update's installed
        /// product is swapped for that update's first applicable version. Afterwards, if the
        /// resolver's result has no entry for the same installed id and version, the additional
        /// update is appended so callers still see it.
        /// </summary>
        public UpdatePathCalculationState CalculateUpdateState(ProductWithUpdatesModel additionalUpdate, IReadOnlyCollection<ProductListItem> productsAvailableToInstall, CancellationToken token)
        {
            using (refreshService.LockRefresh())
            {
                if (additionalUpdate != null)
                {
                    ReplaceMatchingSelectedProductWithApplicableUpdate(additionalUpdate);
                }

                var calculationState = CalculateUpdateState(ManuallySelectedProducts, productsAvailableToInstall, token);

                if (additionalUpdate != null &&
                    !calculationState.UpdateInformation.Products.Any(
                        x => x.InstalledProduct.Id == additionalUpdate.InstalledProduct.Id
                             && x.InstalledProduct.Version == additionalUpdate.InstalledProduct.Version))
                {
                    calculationState.UpdateInformation.Products =
                        calculationState.UpdateInformation.Products.Union(new[] { additionalUpdate }).ToArrayIfNeeded();
                }

                return ProcessUpdateState(calculationState);
            }
        }

        /// <summary>
        /// Entries not marked ProductToUpdate are kept in additionallySelectedProducts, and the
        /// selection is nulled so the next read rebuilds it and merges them back. When the
        /// selection is already null, the kept entries stay as they were.
        /// </summary>
        private void ResetSelectedUpdatesOfInstalledProducts()
        {
            if (selectedProducts != null)
            {
                additionallySelectedProducts = selectedProducts.Where(x => !x.ProductToUpdate).ToList();
                selectedProducts = null;
            }
        }

        /// <summary>
        /// Built from the property getter, so reading it may trigger a rebuild of the selection.
        /// </summary>
        private IReadOnlyCollection<SelectedProduct> ManuallySelectedProducts => SelectedProducts.Where(x => !x.HasBeenSelectedBySystem).AsReadOnly();

        /// <summary>
        /// The selection is rewritten from the result before the new chain is stored. The session's
        /// remote storage upgrade flag is reset on every processed result.
        /// </summary>
        private UpdatePathCalculationState ProcessUpdateState(UpdatePathCalculationState updateState)
        {
            UpdateSelectedProductsAfterLimitations(updateState);
            InstallChain = updateState.InstallChainModel.InstallChain.AsReadOnly();
            session.IsNetFlowStorageRemoteUpgradeNeeded = false;

            return updateState;
        }

        /// <summary>
        /// Precondition: the update must list at least one applicable update whenever a matching
        /// product is selected, because First throws on an empty sequence. The id match ignores
        /// case. The replacement is written through the indexer, so the session lists are not
        /// refreshed here.
        /// </summary>
        private void ReplaceMatchingSelectedProductWithApplicableUpdate(ProductWithUpdatesModel additionalUpdate)
        {
            var existingIndex = SelectedProducts.FindIndex(
                x => x.ProductId.Equals(additionalUpdate.InstalledProduct.Id, StringComparison.InvariantCultureIgnoreCase));

            if (existingIndex >= 0)
            {
                var updatedProduct = productModelProvider
                    .GetProductModel(additionalUpdate.ApplicableUpdates.First().Id, additionalUpdate.ApplicableUpdates.First().Version)
                    .ToSelectedProduct();

                updatedProduct.ProductToUpdate = true;

                SelectedProducts[existingIndex] = updatedProduct;
            }
        }

        /// <summary>
        /// Ids are compared ordinally and versions with Version equality. Two null ids, or two null
        /// versions, count as equal.
        /// </summary>
        private static bool EqualsProducts(SelectedProduct spl, SelectedProduct spr)
        {
            return object.Equals(spl.ProductId, spr.ProductId) &&
                   object.Equals(spl.Version, spr.Version);
        }

        /// <summary>
        /// The parameter order differs from AddProductManualSelection: the name comes before the
        /// display version here. The entry is marked system-selected and added to the live list
        /// without passing through the setter.
        /// </summary>
        private void AddProductSystemSelection(string productId, Version productVersion, string productName, string displayVersion, bool productToUpdate)
        {
            SelectedProducts.Add(new SelectedProduct(
                productId,
                productVersion,
                productName,
                productToUpdate,
                false,
                true,
                displayVersion));
        }

        /// <summary>
        /// The lock is held across clearing and rebuilding, so no other thread can build a chain
        /// from a half-updated state in between. When the rebuilt chain is empty, the cache stays
        /// null.
        /// </summary>
        private void RecalculateUpdateInfo(CancellationToken token)
        {
            lock (installChainLock)
            {
                ClearInstallChainCache();
                var newChain = GetAllStepsForProductDeployment(token);

                if (newChain.Any())
                {
                    InstallChain = newChain;
                }
            }
        }

        /// <summary>
        /// In install-only mode, every installed product is passed as an upgrade alongside the
        /// fresh manual picks. Otherwise the current selection is used. Its result is then compared
        /// with the maintenance-adjusted picks and marked for downgrades. If the resolver reports
        /// an incompatible source or target environment, the update entries are dropped and the
        /// selection is rebuilt. The calculation then runs once more, and forced upgrades are
        /// marked against the first attempt's selection. An exception in the retry propagates.
        /// </summary>
        private UpdatePathCalculationState CalculateUpdateState(
            IReadOnlyCollection<SelectedProduct> products,
            IReadOnlyCollection<ProductListItem> productsAvailableToInstall,
            CancellationToken token)
        {
            UpdatePathCalculationState result;
            if (updateModeStore.IsInstallOnly)
            {
                var installedProducts = GetInstalledProductsAsSelected().ToArray();
                var freshProducts = GetFreshAsSelectedProducts(products).Concat(installedProducts);
                var (filtered, compatibleProductsAvailableToInstall) = compatibilityProvider.GetCompatible(freshProducts.ToList(), productsAvailableToInstall);
                result = updatePathResolver.CalculateUpdateState(filtered, selectedFeatures, token);
                result.ProductsAvailableToInstall = compatibleProductsAvailableToInstall.ToArray();
            }
            else
            {
                var currentlySelectedProducts = GetSelectedProducts().ToArray();
                var freshProducts = GetFreshAsSelectedProducts(products).Concat(currentlySelectedProducts);
                var (filtered, compatibleProductsAvailableToInstall) = compatibilityProvider.GetCompatible(freshProducts.ToList(), productsAvailableToInstall);

                try
                {
                    result = updatePathResolver.CalculateUpdateState(filtered.AsReadOnly(), selectedFeatures, token);
                    result.ProductsAvailableToInstall = compatibleProductsAvailableToInstall.ToArray();
                    MarkChangedVersions(result, productsByMaintananceProvider.AdjustToLatest(products), MarkDowngradedVersions);
                }
                catch (Exception ex) when (ex is SourceEnvironmentIncompatibleException || ex is TargetEnvironmentIncompatibleException)
                {
                    logger.Info(
                        $"Products adjusted to maintenance status could not produce valid install chain, retrying");
                    // Nulls the selection and keeps its non-update entries in
                    // additionallySelectedProducts, so the next line rebuilds the selection with
                    // those entries merged in.
                    ResetSelectedUpdatesOfInstalledProducts();
                    var selectedProductsFromPreviousCalculation = GetSelectedProducts();
                    var freshAsSelectedProducts = GetFreshAsSelectedProducts(products).Concat(selectedProductsFromPreviousCalculation);
                    var (noMaintenancesProducts, incmp) = compatibilityProvider.GetCompatible(freshAsSelectedProducts.ToList(), productsAvailableToInstall);
                    result = updatePathResolver.CalculateUpdateState(noMaintenancesProducts.AsReadOnly(), selectedFeatures, token);
                    MarkChangedVersions(result, currentlySelectedProducts, MarkForcedVersions);
                    result.ProductsAvailableToInstall = incmp.ToArray();
                }
            }

            return result;
        }

        /// <summary>
        /// Entries are grouped by id with ordinal comparison, and only the highest version of each
        /// id is kept. An id is dropped when that entry is an update. For example, A 1.0 install
        /// with A 2.0 install gives A 2.0. A 1.0 install with A 2.0 update gives nothing for A.
        /// Survivors are recreated as plain installs that are neither mandatory nor
        /// system-selected.
        /// </summary>
        private IEnumerable<SelectedProduct> GetFreshAsSelectedProducts(IEnumerable<SelectedProduct> products)
        {
            var grouped = (additionallySelectedProducts != null
                ? products.Concat(additionallySelectedProducts)
                : products)
                .GroupBy(x => x.ProductId);
            var withHightestVersions =
                grouped.Select(
                    g => g.OrderByDescending(y => y.Version)
                        .First());
            var filtered = withHightestVersions
                .Where(x => !x.ProductToUpdate)
                .Select(x =>
                    new SelectedProduct(
                        x.ProductId,
                        x.Version,
                        x.Name,
                        false,
                        false,
                        false,
                        x.DisplayVersion));
            return filtered;
        }

        /// <summary>
        /// The result is every installed root product plus the installed component whose id matches
        /// the core platform id, ignoring case, each marked as an upgrade. The model lookups run
        /// lazily, when the caller enumerates the sequence.
        /// </summary>
        private IEnumerable<SelectedProduct> GetInstalledProductsAsSelected()
        {
            var installedItems = currentSetupInfo.Products;
            var installedFabricItems =
                currentSetupInfo.Components.Where(x => x.Id.EqualsIgnoreCase("ORIONPLATFORM"));

            var allRootAndComponentsInstalled = installedItems.Concat(installedFabricItems);

            return allRootAndComponentsInstalled
                .Select(x =>
                {
                    var model = productModelProvider.GetProductModel(x.Id, x.Version);
                    return new SelectedProduct(
                        x.Id,
                        x.Version,
                        x.Name,
                        true,
                        false,
                        false,
                        displayVersionFormatter.GetDisplayVersion(model));
                });
        }

        /// <summary>
        /// Only previous entries marked as updates are checked, matched to the result by installed
        /// product id. The highest applicable update is taken as the chosen version. If it equals
        /// the installed version of a non-bundle product, the entry is marked NoUpgrade and
        /// markAction is skipped. Entries with no match or no applicable update are left untouched.
        /// </summary>
        private void MarkChangedVersions(
            UpdatePathCalculationState updateState,
            IReadOnlyCollection<SelectedProduct> previousSelection,
            Action<ProductWithUpdatesModel, IUpdateCandidate, SelectedProduct> markAction)
        {
            var productInformation = updateState.UpdateInformation.Products;

            foreach (var previouslySelected in previousSelection.Where(x => x.ProductToUpdate))
            {
                var productToUpdate =
                    productInformation.FirstOrDefault(item => item.InstalledProduct.IsEqual(previouslySelected.ProductId));

                if (productToUpdate == null)
                {
                    continue;
                }

                var currentlySelected = productToUpdate.ApplicableUpdates.OrderByDescending(p => p.Version).FirstOrDefault();

                if (currentlySelected == null)
                {
                    continue;
                }

                if (MarkNoUpdateVersions(productToUpdate, currentlySelected, previouslySelected))
                {
                    continue;
                }

                markAction(productToUpdate, currentlySelected, previouslySelected);
            }
        }

        /// <summary>
        /// Shows the previously chosen display version. The entry is marked Downgraded only when
        /// the resolver picked a lower version: previous 2.1 and chosen 2.0 gives Downgraded, while
        /// an equal or higher version gives None.
        /// </summary>
        private static void MarkDowngradedVersions(ProductWithUpdatesModel productToUpdate, IUpdateCandidate currentlySelected, SelectedProduct previouslySelected)
        {
            productToUpdate.HighestAvailableVersion = previouslySelected.DisplayVersion;
            productToUpdate.MaintenanceVersionModification = currentlySelected.Version < previouslySelected.Version
                ? MaintenanceVersionModification.Downgraded
                : MaintenanceVersionModification.None;
        }

        /// <summary>
        /// While recovery is pending, the selection is rebuilt from recovery data on every call,
        /// which discards in-memory edits. Otherwise it is built only when the field is null. In
        /// both cases kept-aside entries are merged in and subset modules of bundles are removed.
        /// The field itself is returned, not a copy.
        /// </summary>
        private List<SelectedProduct> GetSelectedProducts()
        {
            IReadOnlyCollection<SelectedProduct> baseProducts = null;

            if (recoveryDataProvider.ShouldPerformRecovery())
            {
                baseProducts = recoveryDataProvider.GetSelectedProducts();
            }
            else if (selectedProducts == null)
            {
                baseProducts = productsByMaintananceProvider.GetLatestVersionsOfInstalledProducts().ToArray();
            }

            if (baseProducts != null)
            {
                if (additionallySelectedProducts != null)
                {
                    baseProducts = baseProducts
                        .Concat(additionallySelectedProducts)
                        .ToList();
                }

                selectedProducts = bundleModulesFilter
                    .FilterSubsetModules(baseProducts, product => product.ProductId)
                    .ToList();
            }

            return selectedProducts;
        }

        /// <summary>
        /// Displays the version of the update the resolver chose, and marks ForcedNewest only when
        /// that version is higher than the previous pick.
        /// </summary>
        private void MarkForcedVersions(ProductWithUpdatesModel productToUpdate, IUpdateCandidate currentlySelected, SelectedProduct previouslySelected)
        {
            var updatedModel = productModelProvider.GetProductModel(currentlySelected.Id, currentlySelected.Version);
            productToUpdate.HighestAvailableVersion = displayVersionFormatter.GetDisplayVersion(updatedModel);
            productToUpdate.MaintenanceVersionModification = currentlySelected.Version > previouslySelected.Version
                ? MaintenanceVersionModification.ForcedNewest
                : MaintenanceVersionModification.None;
        }

        /// <summary>
        /// Bundles are never marked NoUpgrade by this rule, even when their chosen version equals
        /// the installed one. A true result tells the caller that the entry is already marked.
        /// </summary>
        private bool MarkNoUpdateVersions(ProductWithUpdatesModel productToUpdate, IUpdateCandidate currentlySelected, SelectedProduct previouslySelected)
        {
            var currentlySelectedProductModel = productModelProvider.GetProductModel(currentlySelected.Id, currentlySelected.Version);

            if (!currentlySelectedProductModel.IsBundle() && currentlySelected.Version == productToUpdate.InstalledProduct.Version)
            {
                productToUpdate.HighestAvailableVersion = previouslySelected.DisplayVersion;
                productToUpdate.MaintenanceVersionModification = MaintenanceVersionModification.NoUpgrade;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The rebuilt list keeps only products that appear in the result and have a matching
        /// selection, by id ignoring case, taken from the selection and the kept-aside entries.
        /// Each is moved to its newest applicable update, or kept at its current version, and keeps
        /// its flags. Selected products absent from the result are dropped, except the core
        /// platform entry.
        /// </summary>
        private void UpdateSelectedProductsAfterLimitations(UpdatePathCalculationState updatestate)
        {
            var products = new List<SelectedProduct>();

            var combined = additionallySelectedProducts != null
                ? SelectedProducts.Union(additionallySelectedProducts).ToList()
                : SelectedProducts;

            foreach (var product in updatestate.UpdateInformation.Products)
            {
                var currentlySelected = combined
                    .FirstOrDefault(x => string.Equals(x.ProductId, product.InstalledProduct.Id, StringComparison.InvariantCultureIgnoreCase));

                if (currentlySelected == null)
                {
                    continue;
                }

                var update = product.GetNewestApplicableUpdateOrNull();

                if (update != null)
                {
                    var newUpdatedProduct = productModelProvider.GetProductModel(update.Id, update.Version);
                    products.Add(new SelectedProduct(
                        update.Id,
                        update.Version,
                        update.Name,
                        currentlySelected.ProductToUpdate,
                        currentlySelected.IsMandatory,
                        currentlySelected.HasBeenSelectedBySystem,
                        displayVersionFormatter.GetDisplayVersion(newUpdatedProduct)));
                }
                else
                {
                    var productModel = productModelProvider.GetProductModel(currentlySelected.ProductId, currentlySelected.Version);
                    products.Add(new SelectedProduct(
                        currentlySelected.ProductId,
                        currentlySelected.Version,
                        currentlySelected.Name,
                        currentlySelected.ProductToUpdate,
                        currentlySelected.IsMandatory,
                        currentlySelected.HasBeenSelectedBySystem,
                        displayVersionFormatter.GetDisplayVersion(productModel)));
                }
            }

            var core = SelectedProducts.FirstOrDefault(s => s.ProductId.EqualsIgnoreCase("ORIONPLATFORM"));

            if (core != null)
            {
                // The core entry is kept when no rebuilt entry has its id, so it stays selected
                // even when the result does not list it.
                if (products.All(p => !p.ProductId.EqualsIgnoreCase("ORIONPLATFORM")))
                {
                    products.Add(core);
                }
            }

            // Assigning through the setter pushes the rewritten selection to the session. The
            // bundle filter then reassigns it again without bundle requirements.
            SelectedProducts = products;
            RemoveBundleProductsFromSelection();
        }

        /// <summary>
        /// Cancellations are rethrown without logging. Every other exception is logged and rethrown
        /// with a bare throw, which keeps its original stack trace.
        /// </summary>
        private T ErrorLoggingAction<T>(Func<T> action)
        {
            try
            {
                return action();
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Catalog damage, installer errors and target incompatibility are logged and rethrown. Any
        /// other exception, a cancellation included, is logged and yields an empty model, which the
        /// caching code turns into an empty list and a null cache.
        /// </summary>
        private InstallChainModel GetInstallChainModelForInstalledProducts(
            IReadOnlyCollection<SelectedProduct> products,
            CancellationToken token)
        {
            try
            {
                return updatePathResolver.GetInstallChain(products, selectedFeatures, token);
            }
            catch (MissingRequiredProductsFromProductCatalogException exception)
            {
                logger.Error("Product Catalog is damaged", exception);
                throw;
            }
            catch (BaseInstallerException exception)
            {
                logger.Error("Error occured.", exception);
                throw;
            }
            catch (TargetEnvironmentIncompatibleException exception)
            {
                logger.Error("Unable to calculate install chain", exception);
                throw;
            }
            catch (Exception exception)
            {
                logger.Error("Unable to calculate install chain", exception);
                return new InstallChainModel();
            }
        }

        /// <summary>
        /// Subset modules of bundles are removed before the selection is split on ProductToUpdate.
        /// False entries go to the products to install and true entries to the products to upgrade.
        /// A key with no entries gives an empty sequence. The Version field carries the display
        /// version string, not the numeric version.
        /// </summary>
        private void UpdateSessionProducts()
        {
            var lookup = bundleModulesFilter
                .FilterSubsetModules(selectedProducts, product => product.ProductId)
                .ToLookup(
                    x => x.ProductToUpdate,
                    x => new NamedProductVersion
                    {
                        Id = x.ProductId,
                        Name = x.Name,
                        Version = x.DisplayVersion
                    });

            session.ProductsToInstall = lookup[false];
            session.ProductsToUpgrade = lookup[true];
        }
    }
}
