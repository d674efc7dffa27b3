/*
 * Computes an ordered list of package installs that brings an installed setup up to the product
 * versions a user asked for, simulating each install on an in-memory copy of the setup. The public
 * entry point maps installed items onto catalog models and evaluates pre-path conditions. It then
 * tries several orderings of the first upgrade steps, runs a stack-driven resolver for each
 * ordering, and keeps the shortest resulting chain. The resolver pushes missing requirements,
 * intermediate upgrades forced by incompatible neighbours, and follow-up core upgrades onto a
 * stack, and installs an item only once nothing more has to go ahead of it. A final pass drops
 * product steps the chain can do without, and post-path conditions are evaluated on the result.
 * The stage-filtered query provider and the catalog model are cached lazily and cleared by Reset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.UpdatePathResolver.Conditions;
using ValteMex.Administration.UpdatePathResolver.Conditions.Exceptions;
using ValteMex.Administration.UpdatePathResolver.Conditions.Factory;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdatePathResolver
{
    /// <summary>
    /// The only fields that change after construction are the two lazily built catalog caches.
    /// Every path calculation builds its own stack, install chain and source maps, so separate
    /// attempts and calls share no resolution state.
    /// </summary>
    public class ProductUpgradePathProvider : IProductUpdatePathProvider, IResetable
    {
        private readonly IRefreshService refreshService;
        private readonly IFilteredProductCatalogProvider productCatalogProvider;
        private readonly IProductCatalogQueryProviderFactory catalogQueryProviderFactory;
        private readonly IPathCalculationConditionFactory pathConditionFactory;
        private readonly ILogger logger;
        private readonly IProductsCompatibilityChecker productsCompatibilityChecker;
        private readonly IIncompatibleProductModelProvider incompatibleProductModelProvider;
        private readonly IProductStageFilter productStageFilter;
        private readonly IProductModelProvider productModelProvider;
        /// <summary>
        /// Read once in the constructor, so changing the diagnostic setting later has no effect on
        /// this instance. All DebugDump helpers return early when it is false; LogProductsList does
        /// not consult it.
        /// </summary>
        private readonly bool isDebugEnabled;
        /// <summary>
        /// Null until first use and again after Reset. Read it through CatalogQueryProvider so that
        /// it gets rebuilt when needed.
        /// </summary>
        private IProductCatalogQueryProvider catalogQueryProvider;
        private readonly INewestRequirementProvider newestRequirementProvider;
        private readonly IMultiStepUpdateChecker multiStepUpdateChecker;
        /// <summary>
        /// Cached catalog model, filled inside the refresh-lock scope in ProductCatalog and set
        /// back to null by Reset.
        /// </summary>
        private ProductCatalogModel productCatalog;
        private readonly IRequirementsProvider requirementsProvider;
        private readonly IDatabaseProductCatalogProvider databaseProductCatalogProvider;

        /// <summary>
        /// Builds the query provider on first access from the stage-filtered catalog. As a result,
        /// every version lookup made through GetMaxUpgradeTo, and the newest-requirement search,
        /// sees only packages whose stage passes the filter.
        /// </summary>
        private IProductCatalogQueryProvider CatalogQueryProvider =>
            catalogQueryProvider ?? (catalogQueryProvider = CreateProductCatalogQueryProvider());

        private ProductCatalogModel ProductCatalog
        {
            get
            {
                // The cache is read and lazily filled inside the scope returned by LockRefresh,
                // and that scope is disposed as soon as the model reference is returned.
                using (refreshService.LockRefresh())
                {
                    return productCatalog ?? (productCatalog = productCatalogProvider.GetProductCatalogModel());
                }
            }
        }

        /// <summary>
        /// Takes every collaborator by injection. The logger factory and the diagnostic config are
        /// dereferenced directly in the constructor, so they must be supplied.
        /// </summary>
        public ProductUpgradePathProvider(IRefreshService refreshService, 
            IFilteredProductCatalogProvider productCatalogProvider,
            IProductCatalogQueryProviderFactory catalogQueryProviderFactory,
            Func<Type, ILogger> loggerFactory, 
            IUpgradePathResolverDiagnosticConfig diagnosticConfig,
            IPathCalculationConditionFactory pathConditionFactory,
            IProductModelProvider productModelProvider,
            IProductsCompatibilityChecker productsCompatibilityChecker,
            IIncompatibleProductModelProvider incompatibleProductModelProvider, 
            IProductStageFilter productStageFilter,
            INewestRequirementProvider newestRequirementProvider, 
            IMultiStepUpdateChecker multiStepUpdateChecker,
            IRequirementsProvider requirementsProvider, IDatabaseProductCatalogProvider databaseProductCatalogProvider)
        {
            Require.NotNull(refreshService, nameof(refreshService));
            Require.NotNull(productCatalogProvider, nameof(productCatalogProvider));
            Require.NotNull(catalogQueryProviderFactory, nameof(catalogQueryProviderFactory));
            Require.NotNull(pathConditionFactory, nameof(pathConditionFactory));
            Require.NotNull(productsCompatibilityChecker, nameof(productsCompatibilityChecker));
            Require.NotNull(productModelProvider, nameof(productModelProvider));
            Require.NotNull(incompatibleProductModelProvider, nameof(incompatibleProductModelProvider));
            Require.NotNull(productStageFilter, nameof(productStageFilter));
            Require.NotNull(newestRequirementProvider, nameof(newestRequirementProvider));
            Require.NotNull(multiStepUpdateChecker, nameof(multiStepUpdateChecker));
            Require.NotNull(requirementsProvider, nameof(requirementsProvider));

            // The logger is created for the runtime type, so a derived class logs under its own
            // type.
            logger = loggerFactory(GetType());
            isDebugEnabled = diagnosticConfig.IsDebugEnabled;

            this.refreshService = refreshService;
            this.productCatalogProvider = productCatalogProvider;
            this.catalogQueryProviderFactory = catalogQueryProviderFactory;
            this.pathConditionFactory = pathConditionFactory;
            this.productsCompatibilityChecker = productsCompatibilityChecker;
            this.incompatibleProductModelProvider = incompatibleProductModelProvider;
            this.productStageFilter = productStageFilter;
            this.productModelProvider = productModelProvider;
            this.newestRequirementProvider = newestRequirementProvider;
            this.multiStepUpdateChecker = multiStepUpdateChecker;
            this.requirementsProvider = requirementsProvider;
            this.databaseProductCatalogProvider = databaseProductCatalogProvider;

            // Registers this instance with the refresh service as an IResetable, which is the
            // route by which Reset clears the cached catalog state.
            this.refreshService.Subscribe(this);
        }

        /// <summary>
        /// Keeps only the catalog entries whose stage the stage filter allows. ToArray hands the
        /// factory a fixed snapshot instead of a query that would run again against a later
        /// catalog.
        /// </summary>
        private IProductCatalogQueryProvider CreateProductCatalogQueryProvider()
        {
            var filteredCatalog = ProductCatalog
                .Catalog
                .Where(p => productStageFilter.Allow(p.Stage))
                .ToArray();
            return catalogQueryProviderFactory.Create(filteredCatalog);
        }

        /// <summary>
        /// The refresh type is ignored, so any refresh drops both caches. Clearing productCatalog
        /// together with the query provider matters because the provider is built from
        /// ProductCatalog; keeping the old model would rebuild the provider from the old catalog.
        /// </summary>
        public void Reset(RefreshType type)
        {
            // on next call of property CatalogQueryProvider get new query provider
            catalogQueryProvider = null;
            productCatalog = null;
        }

        /// <summary>
        /// Overload that installs no optional features. It forwards an empty feature-name array, so
        /// GetRealRequirements adds no feature packages.
        /// </summary>
        public ProductModel[] GetShortestUpdatePathForProducts(
            IEnumerable<ProductUpdateDefinition> productsToUpdate, ICurrentSetupInfo currentSetup,
            CancellationToken token = default(CancellationToken))
        {
            return GetShortestUpdatePathForProducts(productsToUpdate, currentSetup, new string[0], token);
        }

        public ProductModel[] GetShortestUpdatePathForProducts(
            IEnumerable<ProductUpdateDefinition> productsToUpdate,
            ICurrentSetupInfo currentSetup,
            IEnumerable<string> namesOfFeaturesToInstall,
            CancellationToken token = default(CancellationToken))
        {
            // Installed products and components are merged, and each is replaced by its catalog
            // model, matched by id ignoring case. That model is copied with the installed version
            // and with the stage the database catalog reports for that version. The lookup calls
            // the catalog provider directly rather than the stage-filtered cache. Items whose id
            // is not in the catalog become null and are dropped, so they take no part in the
            // calculation.
            ProductModel[] productsInstalled = currentSetup.Products.Union(currentSetup.Components)
                .Select(x =>
                    {
                        ProductModel originalProductModel =
                            productCatalogProvider.GetProductCatalogModel().Catalog.FirstOrDefault(
                                model => model.Id.Equals(x.Id, StringComparison.OrdinalIgnoreCase));
                        if (originalProductModel == null)
                        {
                            return null;
                        }

                        var productStageByVersion = databaseProductCatalogProvider.TryGetProductStageByCatalogVersion(x.Version);
                        return originalProductModel.CopyProductModelWithChangedVersion(x.Version, productStageByVersion);
                    })
                .Where(model => model != null)
                .ToArray();

            // Throws InvalidOperationException if any requested version is absent from the
            // catalog. Several requests for one id collapse to the highest requested version.
            ProductModel[] selectedUpdates = GetSelectedUpdateDefinitions(productsToUpdate).ToArrayIfNeeded();
            string[] namesOfFeaturesToInstallArray = namesOfFeaturesToInstall.ToArrayIfNeeded();
            var conditionParameters = new ConditionParameters
            {
                InstalledProducts = productsInstalled,
                ProductsSelectedByUser = selectedUpdates,
                DbVersion = currentSetup.DbVersion,
                OsVersion = currentSetup.OsVersion
            };
            // Pre-path conditions see the installed setup and the user's selection before any path
            // is searched. An exception from a condition therefore ends the call before any
            // resolution work.
            pathConditionFactory.GetPrePathCalculationConditions().ForEach(condition => condition.Evaluate(conditionParameters));

            LogProductsList(productsInstalled, "Calculating shortest update path for installed packages");
            LogProductsList(selectedUpdates, "Required updates");
            var stopWatch = Stopwatch.StartNew();

            // Required updates and user selections start as the same list. The required list seeds
            // the initial steps, while the selected list caps every later version choice.
            PathCalculationArguments pathCalculationArguments = new PathCalculationArguments()
            {
                NamesOfFeaturesToInstall = namesOfFeaturesToInstallArray,
                OriginalSetup = productsInstalled,
                RequiredUpdates = selectedUpdates.ToArrayIfNeeded(),
                UpdatesSelectedByUser = selectedUpdates.ToArrayIfNeeded()
            };
            // The first pass checks step compatibility only where an item forces it.
            var productsPath = ResolvePath(pathCalculationArguments, token, false);

            // If the first path contains a multi-step update, or replaying it on the installed
            // setup leaves incompatible products, the whole search runs again with
            // step-compatibility checks forced on, and that second result replaces the first.
            if (multiStepUpdateChecker.HasMultiStepUpdate(productsPath) || IsTargetSetupIncompatible(productsPath, productsInstalled))
            {
                productsPath = ResolvePath(pathCalculationArguments, token, true);
            }

            stopWatch.Stop();
            logger.Debug($"Path calculation execution time: {stopWatch.ElapsedMilliseconds}ms");

            LogProductsList(productsPath, "Calculated products path");

            // Post-path conditions receive the calculated path in place of the user's selection,
            // while the installed products stay unchanged.
            conditionParameters.ProductsSelectedByUser = productsPath;
            pathConditionFactory.GetPostPathCalculationConditions().ForEach(condition => condition.Evaluate(conditionParameters));

            return productsPath;
        }

        /// <summary>
        /// Resolves each requested id and version to a catalog model. Duplicates under
        /// ProductModelEqualityComparer are dropped, and then only the highest version per id
        /// survives. Example: requests for X 2.0 and X 2.1 return only X 2.1. An empty request
        /// yields an empty list.
        /// </summary>
        private List<ProductModel> GetSelectedUpdateDefinitions(IEnumerable<ProductUpdateDefinition> productsToUpdate)
        {
            var selectedUpdatesSet = new HashSet<ProductModel>(ProductModelEqualityComparer.Instance);
            foreach (var updateDefinition in productsToUpdate)
            {
                ProductModel selectedUpdate = productModelProvider.GetProductModel(updateDefinition.ProductId, updateDefinition.DesiredVersion);
                if (selectedUpdate == null)
                {
                    var message =
                        $"Requested product update to [{updateDefinition.ProductId}, {updateDefinition.DesiredVersion}] can't be found in PC!";
                    logger.Error(message);
                    throw new InvalidOperationException(message);
                }
                selectedUpdatesSet.Add(selectedUpdate);
            }

            // find the most recent product if request to update to multiple versions of single product
            return selectedUpdatesSet.GroupBy(product => product.Id).Select(
                group => group.OrderByDescending(product => product.Version).First())
                    .ToList();
        }

        /// <summary>
        /// Chooses the first step toward a requested version of a product that is already
        /// installed. That step is the lower of the requested version and the highest version the
        /// filtered catalog allows upgrading to directly from the installed version. Example:
        /// installed 1.0, direct upgrade allowed up to 2.0 and 3.0 requested gives the 2.0 model;
        /// 1.5 requested gives 1.5. If the product is not installed, or nothing upgrades from its
        /// version, the requested model comes back unchanged.
        /// </summary>
        private ProductModel GetImmediateUpgradeStep(ProductModel requested, ProductModel[] originalSetup)
        {
            var products = originalSetup.FirstOrDefault(x => x.IsEqual(requested.Id));
            if (products != null)
            {
                var immediateUpgradeVersion = GetMaxUpgradeTo(products.Id, products.Version);
                if (immediateUpgradeVersion == null)
                {
                    return requested;
                }

                var minVersion = requested.Version > immediateUpgradeVersion
                    ? immediateUpgradeVersion
                    : requested.Version;
                // Can return null when the catalog has no model for the chosen version;
                // FindPotentialPaths filters such nulls out.
                var immediateUpgrade = productModelProvider.GetProductModel(products.Id, minVersion);

                return immediateUpgrade;
            }

            return requested;
        }

        /// <summary>
        /// Among all candidate chains the shortest wins. OrderBy is stable, so on equal lengths the
        /// chain from the earliest ordering tried is returned.
        /// </summary>
        private ProductModel[] ResolvePath(PathCalculationArguments pathCalculationArguments, CancellationToken token, bool checkStepCompatibility)
        {
            var potentialPaths = FindPotentialPaths(pathCalculationArguments, token, checkStepCompatibility);
            // Cancellation is checked again after the search, before a candidate is chosen.
            token.ThrowIfCancellationRequested();
            var chosenPath = potentialPaths
                .OrderBy(path => path.Length)
                .FirstOrDefault();
            return chosenPath ?? new ProductModel[0];
        }

        /// <summary>
        /// Tries at most 20 orderings of the initial upgrade steps, advancing them in place with
        /// NextPermutation after each attempt. The first attempt therefore uses the order produced
        /// from the user's request. A failed attempt is logged and passed over. Its exception is
        /// rethrown only when no path has been found yet and either this was the twentieth attempt
        /// or no further ordering exists.
        /// </summary>
        private IEnumerable<ProductModel[]> FindPotentialPaths(PathCalculationArguments pathCalculationArguments, CancellationToken token, bool checkStepCompatibility)
        {
            // Each required update is reduced to its immediate upgrade step from the installed
            // version. Null steps are dropped, so this array can be shorter than RequiredUpdates.
            var initialUpgradeSteps = pathCalculationArguments.RequiredUpdates.Select(x => GetImmediateUpgradeStep(x, pathCalculationArguments.OriginalSetup))
                .WhereNotNull()
                .ToArray();
            var resolvedPaths = new List<ProductModel[]>();
            for (var i = 0; i < 20; ++i)
            {
                try
                {
                    token.ThrowIfCancellationRequested();
                    var resolvedPath = TryResolvePath(pathCalculationArguments, initialUpgradeSteps, token, checkStepCompatibility);
                    resolvedPaths.Add(resolvedPath);
                    // At the last ordering NextPermutation returns false and leaves the array
                    // untouched, which ends the search early. With zero or one initial step this
                    // happens right after the first attempt.
                    if (!NextPermutation(initialUpgradeSteps))
                    {
                        // permutation is important issue (we want to keep order of upgrade selection)
                        break;
                    }
                }
                catch (OperationCanceledException e)
                {
                    // Cancellation is logged as a warning and always rethrown; it is never treated
                    // as a failed ordering.
                    logger.Warn(e.Message);
                    throw;
                }
                catch (Exception e)
                {
                    logger.Error(e.ToString());
                    if (i == 19 && resolvedPaths.Count == 0)
                    {
                        throw;
                    }

                    // Advances to the next ordering after a failure too, so the failing order is
                    // not retried while later orderings remain.
                    if (!NextPermutation(initialUpgradeSteps) && resolvedPaths.Count == 0)
                    {
                        throw;

                    }
                }
            }
            token.ThrowIfCancellationRequested();
            return resolvedPaths;
        }

        /// <summary>
        /// Runs one resolution for a given ordering of the initial steps and returns the trimmed
        /// install chain. Stack, chain and source map are new for each call, so attempts cannot
        /// influence each other.
        /// </summary>
        private ProductModel[] TryResolvePath(PathCalculationArguments pathCalculationArguments, IEnumerable<ProductModel> initialUpgradeSteps,
            CancellationToken token, bool checkStepCompatibility)
        {
            var stack = new Stack<ProductModel>();
            var installationOrder = new List<ProductModel>();
            // Keyed by id and version, this map records which items scheduled each intermediate
            // upgrade. It is passed on as sourceOfDependencies and is never cleared during the
            // loop, so RemoveUnnecesaryUpdates can later keep steps whose cause is in the chain.
            var sourceOfRequirements = new Dictionary<Tuple<string, Version>, HashSet<ProductModel>>();
            var currentSetup = pathCalculationArguments.OriginalSetup;
            var initialSteps = initialUpgradeSteps.ToList();

            // The parameter is a local copy, so widening it here affects only this attempt.
            if (initialSteps.Any(product => !product.IsAutomaticUpdateAvailable))
            {
                // if we start with manual update, checking step compatibility is required
                checkStepCompatibility = true;
            }

            // initialSteps array contains sorted updates which were selected by user
            PushUpdatesToStack(initialSteps, stack, pathCalculationArguments.UpdatesSelectedByUser);

            // The stack is empty only when no initial step survived. The empty result still counts
            // as a resolved path and, having length zero, wins in ResolvePath.
            if (!stack.Any())
            {
                logger.Warn("Empty install chain");
                return new ProductModel[0];
            }

            // When the first item to process is not installed at all (exact, case-sensitive id
            // comparison), core upgrades are scheduled on top of it, with no current update passed
            // in.
            var stackTopId = stack.Peek().Id;
            if (currentSetup.All(x => !string.Equals(x.Id, stackTopId)))
            {
                // update of any installed component is wanted, we need to schedule latest core version
                ScheduleNextUpgradeWithMaxCoreVersion(null, currentSetup, pathCalculationArguments.RequiredUpdates, stack);
            }

            // ProcessProductModelStack fills installationOrder by simulating installs; the chain
            // is then trimmed before it is returned.
            ProcessProductModelStack(pathCalculationArguments, token, checkStepCompatibility, stack, sourceOfRequirements, installationOrder);

            DebugDumpSummary(pathCalculationArguments.RequiredUpdates, pathCalculationArguments.OriginalSetup, installationOrder);

            return RemoveUnnecesaryUpdates(pathCalculationArguments.OriginalSetup, installationOrder.ToArray(),
                sourceOfRequirements);
        }

        /// <summary>
        /// Each loop looks at the top of the stack and does one of four things. It discards the
        /// item when the same or a newer version is already in the simulated setup, pushes the
        /// item's missing requirements, pushes the intermediate upgrades it needs, or installs it
        /// into the simulated setup and pops it. An item stays on the stack while its prerequisites
        /// are handled, so it is examined again once everything pushed above it is done. The loop
        /// ends when the stack is empty.
        /// </summary>
        private void ProcessProductModelStack(
            PathCalculationArguments pathCalculationArguments,
            CancellationToken token,
            bool checkStepCompatibility,
            Stack<ProductModel> stack,
            Dictionary<Tuple<string, Version>, HashSet<ProductModel>> sourceOfDependencies,
            List<ProductModel> installationOrder)
        {
            ProductModel[] currentSetup = pathCalculationArguments.OriginalSetup;
            // A separate local map records which item pushed each requirement or intermediate
            // step. Unlike sourceOfDependencies, an entry is removed once its item installs, so
            // RemoveParentRequirements sees only causes still pending on the stack.
            var sourceOfRequirements = new Dictionary<Tuple<string, Version>, HashSet<ProductModel>>();
            // loopInstallCounter holds the loop count at the last install, so the difference
            // counts iterations without progress. Example: with the last install at iteration 40,
            // reaching iteration 541 without another install throws the stuck exception.
            var loopCounter = 0;
            var loopInstallCounter = 0;
            for (; stack.Count > 0; ++loopCounter)
            {
                token.ThrowIfCancellationRequested();
                if (loopCounter - loopInstallCounter > 500)
                {
                    ThrowAlgorithmStuckException(currentSetup);
                }

                ProductModel currentUpdate = stack.Peek();
                DebugDumpStepInformation(stack, currentSetup, currentUpdate);

                // Compared by id, so a newer installed version of the same package also makes this
                // item redundant.
                if (IsNewerAleadyInstalled(currentUpdate, currentSetup))
                {
                    // found product is newer than newest product required by stack, skip this product
                    DebugDumpProducts("Already installed", currentUpdate);
                    stack.Pop();
                    // Offsets the for-loop increment, so discarding an already installed item
                    // never moves the loop toward the stuck limit.
                    --loopCounter;
                    continue;
                }

                // Pushing requirements does count toward the stuck limit, because the loop goes
                // round again without installing anything.
                if (!AreRequirementsInstalled(currentUpdate, currentSetup, pathCalculationArguments.NamesOfFeaturesToInstall))
                {
                    // some requirements are missing on current setup, add them to the stack
                    PopulateFirstLevelRequirements(currentUpdate, stack, sourceOfRequirements, currentSetup, pathCalculationArguments);
                    continue;
                }

                // For an automatic update with checks off, this block is skipped and the item
                // installs as soon as its requirements are present.
                if (checkStepCompatibility || !currentUpdate.IsAutomaticUpdateAvailable)
                {
                    // find any transient steps and schedule them for processing or
                    // chek whether it is safe to update this component manually
                    ProductModel[] intermediateSteps =
                        GetDependenciesUpgrades(currentUpdate, pathCalculationArguments, currentSetup);

                    // Intermediate steps are capped to the user's selected versions. Then any step
                    // that already led to currentUpdate being scheduled is removed, which stops
                    // two items from pushing each other forever.
                    intermediateSteps = GetUpdatesLimitedToVersionSelectedByUser(intermediateSteps, pathCalculationArguments.UpdatesSelectedByUser).ToArray();

                    DebugDumpProductList("Dependencies before filtering", intermediateSteps);
                    intermediateSteps = RemoveParentRequirements(currentUpdate, intermediateSteps, sourceOfRequirements);
                    DebugDumpProductList("Dependencies after filtering", intermediateSteps);

                    if (intermediateSteps.Any())
                    {
                        // add found upgrades to the stack so they are processed first
                        ScheduleIntermediateSteps(intermediateSteps, stack, pathCalculationArguments.UpdatesSelectedByUser);
                        // The cause is recorded in both maps: the local one serves cycle
                        // detection, and sourceOfDependencies serves the final trimming pass.
                        AddSourceForProducts(currentUpdate, sourceOfRequirements, intermediateSteps);
                        AddSourceForProducts(currentUpdate, sourceOfDependencies, intermediateSteps);
                        continue;
                    }
                }

                DebugDumpProducts("Installing product", currentUpdate);
                AddToInstallChain(installationOrder, currentUpdate);
                // InstallUpdate returns a new array, so OriginalSetup in the arguments keeps the
                // installed state while currentSetup tracks the simulated one.
                currentSetup = InstallUpdate(currentUpdate, currentSetup);
                stack.Pop();
                // Removes only the installed item's own key; entries where it is recorded as the
                // cause of other items stay.
                RemoveFromSourceOfRequirements(currentUpdate, sourceOfRequirements);

                // Marks progress for the stuck check. The following call may push further upgrades
                // that became reachable once currentUpdate is in the simulated setup.
                loopInstallCounter = loopCounter;

                // if the jobs are over and core is installed, try to update any component
                ScheduleNextUpgradeWithMaxCoreVersion(currentUpdate, currentSetup, pathCalculationArguments.RequiredUpdates, stack);
            }
        }

        /// <summary>
        /// Drops intermediate steps that appear, directly or through a chain of recorded causes,
        /// among the items that scheduled currentUpdate. Example: if A pushed B and B now asks for
        /// A, then A is removed from B's steps.
        /// </summary>
        private ProductModel[] RemoveParentRequirements(ProductModel currentUpdate, ProductModel[] intermediateSteps,
            Dictionary<Tuple<string, Version>, HashSet<ProductModel>> sourceOfRequirements)
        {
            if(intermediateSteps.Any())
            {
                var list = new List<ProductModel>(intermediateSteps);
                // Walks the list backwards so RemoveAt does not shift the indexes still to be
                // visited.
                for (var i = list.Count - 1; i >= 0; --i)
                {
                    ProductModel intermediateStep = list[i];
                    // Each step gets a fresh visited set, so the search for one step is not cut
                    // short by nodes seen while checking another.
                    if (IsSourceOfRequirement(intermediateStep, currentUpdate, sourceOfRequirements, CreateProductModelHashSet()))
                    {
                        list.RemoveAt(i);
                    }
                }

                return list.ToArray();
            }
            return intermediateSteps;
        }

        /// <summary>
        /// Depth-first search up the cause graph, starting at currentUpdate. It returns true when
        /// requirement is a recorded cause of currentUpdate or of any of its causes. alreadyChecked
        /// guards against cycles in the map, so each node is expanded at most once per search.
        /// Membership tests use ProductModelEqualityComparer through the hash sets.
        /// </summary>
        private bool IsSourceOfRequirement(ProductModel requirement, ProductModel currentUpdate, Dictionary<Tuple<string, Version>, HashSet<ProductModel>> sourceOfRequirements, HashSet<ProductModel> alreadyChecked)
        {
            if (alreadyChecked.Contains(currentUpdate))
            {
                return false;
            }

            alreadyChecked.Add(currentUpdate);
            HashSet<ProductModel> hashSet;

            if (sourceOfRequirements.TryGetValue(Tuple.Create(currentUpdate.Id, currentUpdate.Version), out hashSet))
            {
                if (hashSet.Contains(requirement))
                {
                    return true;
                }

                return hashSet.Any(productModel => IsSourceOfRequirement(requirement, productModel, sourceOfRequirements, alreadyChecked));
            }
            return false;
        }

        /// <summary>
        /// Removes only the key for this exact id and version.
        /// </summary>
        private void RemoveFromSourceOfRequirements(ProductModel currentUpdate, Dictionary<Tuple<string, Version>, HashSet<ProductModel>> sourceOfRequirements)
        {
            var key = Tuple.Create(currentUpdate.Id, currentUpdate.Version);
            sourceOfRequirements.Remove(key);
        }

        /// <summary>
        /// True when every real requirement is satisfied or can be ignored. An item with no
        /// requirements passes at once, because All over an empty sequence is true.
        /// </summary>
        private bool  AreRequirementsInstalled(
            ProductModel currentUpdate,
            ProductModel[] currentSetup, 
            IEnumerable<string> namesOfFeaturesToInstall)
        {
            return GetRealRequirements(currentUpdate, namesOfFeaturesToInstall)
                .All(r => IsRequirementInstalledOrNotRelevant(r, currentUpdate, currentSetup));
        }

        private bool IsRequirementInstalledOrNotRelevant(
            PackageReference requirementReference,
            ProductModel currentUpdate,
            ProductModel[] currentSetup)
        {
            var requirementModel = productModelProvider.GetProductModel(requirementReference.Name, requirementReference.Version);

            // A requirement missing from the catalog is logged and counted as satisfied, so it
            // never blocks an install and is never pushed.
            if(requirementModel == null)
            {
                logger.Warn($"{requirementReference.Name} v{requirementReference.Version} is a requirement for {currentUpdate.Name} v{currentUpdate.Version} but is not present in Product Catalog.");
                return true;
            }

            // For an automatic update, the requirement must be installed at the same or a newer
            // version.
            if(currentUpdate.IsAutomaticUpdateAvailable)
            {
                return IsNewerAleadyInstalled(requirementModel, currentSetup);
            }
            else
            {
                // For a manual update, only product-type requirements are checked; any other
                // package type always passes.
                return requirementModel.Type != PackageType.Product || IsNewerAleadyInstalled(requirementModel, currentSetup);
            }
        }

        /// <summary>
        /// Pushes each unmet requirement of currentUpdate above it on the stack and records
        /// currentUpdate as its cause. Requirements missing from the catalog are dropped here,
        /// matching how IsRequirementInstalledOrNotRelevant ignores them. Example of the order: for
        /// requirements [A, B], B is pushed first, so A ends up on top and is handled first.
        /// </summary>
        private void PopulateFirstLevelRequirements(ProductModel currentUpdate,
            Stack<ProductModel> stack,
            Dictionary<Tuple<string, Version>, HashSet<ProductModel>> sourceOfRequirements,
            ProductModel[] currentSetup,
            PathCalculationArguments pathCalculationArguments)
        {
            GetRealRequirements(currentUpdate, pathCalculationArguments.NamesOfFeaturesToInstall)
                .Select(reference => productModelProvider.GetProductModel(reference.Name, reference.Version))
                .WhereNotNull()
                .Reverse() // keep strange ordering (last added requirement is processed first)
                .ForEach(requirement =>
                {
                        if (!IsNewerAleadyInstalled(requirement, currentSetup))
                        {
                            // there exists no product greater or same to already installed product => install this product
                            var maxVersionSelectedByUser = GetLimitVersion(pathCalculationArguments.UpdatesSelectedByUser, requirement.Id);
                            // The pushed version is not necessarily the referenced one. It is the
                            // newest that the newest-requirement provider picks from all filtered
                            // packages, capped by the user's selected version of that id; with no
                            // selection it is not capped.
                            requirement = newestRequirementProvider
                                .GetNewestRequirementForPackage(currentUpdate, requirement, CatalogQueryProvider.AllPackages, maxVersionSelectedByUser);
                            DebugDumpProducts("Pushing requirement", requirement);
                            // PushToStack skips the push when the same model is already on top.
                            PushToStack(stack, requirement);

                            AddSourceForProducts(currentUpdate, sourceOfRequirements, requirement);
                        }
                        else
                        {
                            DebugDumpText("Requirement already installed", requirement);
                        }
                    });
        }

        /// <summary>
        /// Combines the declared requirements with the packages of features whose names were
        /// requested, matched ignoring case. Union removes duplicates under PackageReference's
        /// default equality.
        /// </summary>
        private static IEnumerable<PackageReference> GetRealRequirements(ProductModel productModel, IEnumerable<string> namesOfFeaturesToInstall)
        {
            var requirements = productModel.Requirements;
            var additionalFromFeatures = productModel.Features.Select(x => x.Package)
                .Where(x => namesOfFeaturesToInstall.Contains(x.Name, StringComparer.InvariantCultureIgnoreCase));
            return requirements.Union(additionalFromFeatures);
        }

        /// <summary>
        /// Returns the version the user selected for packageId, or null when there is none. When
        /// the id has no selection of its own and is one of the two ids named below, the other id's
        /// selection is used. Any other id without a selection gets null.
        /// </summary>
        private Version GetLimitVersion(ProductModel[] updatesSelectedByUser, string packageId)
        {
            ProductModel versionToConsider = updatesSelectedByUser.FirstOrDefault(packageId) ?? (

            // ORION => CORE is correct albeit misleading
            string.Equals(packageId, "ORIONPLATFORM", StringComparison.InvariantCultureIgnoreCase)
                ? updatesSelectedByUser.FirstOrDefault("CORE")
                : string.Equals(packageId, "CORE", StringComparison.InvariantCultureIgnoreCase)
                    ? updatesSelectedByUser.FirstOrDefault("ORIONPLATFORM")
                    : null);
            return versionToConsider?.Version;
        }

        /// <summary>
        /// For each product, adds sourceProduct to the set keyed by that product's id and version,
        /// and creates the set on first use. Recording the same cause twice leaves a single entry,
        /// because the sets use ProductModelEqualityComparer.
        /// </summary>
        private static void AddSourceForProducts(ProductModel sourceProduct,
            Dictionary<Tuple<string, Version>, HashSet<ProductModel>> sourcesMap, params ProductModel[] products)
        {
            products.ForEach(product =>
            {
                var key = Tuple.Create(product.Id, product.Version);
                HashSet<ProductModel> hashSet;
                if (!sourcesMap.TryGetValue(key, out hashSet))
                {
                    hashSet = CreateProductModelHashSet();
                    sourcesMap[key] = hashSet;
                }

                hashSet.Add(sourceProduct);
            });
        }

        /// <summary>
        /// Cause sets must use ProductModelEqualityComparer so that Contains in
        /// IsSourceOfRequirement matches models by the comparer rather than by reference.
        /// </summary>
        private static HashSet<ProductModel> CreateProductModelHashSet()
        {
            return new HashSet<ProductModel>(ProductModelEqualityComparer.Instance);
        }

        /// <summary>
        /// Same treatment as the initial steps: versions capped by the user's selection, then
        /// pushed lowest first so the highest version is on top.
        /// </summary>
        private void ScheduleIntermediateSteps(ProductModel[] intermediateSteps, Stack<ProductModel> stack, ProductModel[] updatesSelectedByUser)
        {
            DebugDumpProductList("New dependencies", intermediateSteps);

            //push selected updates to the updates stack
            PushUpdatesToStack(intermediateSteps, stack, updatesSelectedByUser);
        }

        /// <summary>
        /// Lists the simulated setup at the moment of the stall in the exception message, to show
        /// what could not progress.
        /// </summary>
        private void ThrowAlgorithmStuckException(ProductModel[] currentSetup)
        {
            var sb = new StringBuilder();
            sb.Append("Algorithm has stuck! Unable to install any product on setup: ");
            foreach (var product in currentSetup)
            {
                sb.Append($"[{product.Id}, {product.Version}], ");
            }
            throw new InvalidOperationException(sb.ToString());
        }

        /// <summary>
        /// Pushes the next core-driven upgrades, either after an install or at the start with a
        /// null currentUpdate. A component install returns at once, so the core work already on the
        /// stack continues first. Otherwise two candidates are gathered: the best capped direct
        /// upgrade of any installed product the user selected, and the next step for the product
        /// just installed. They are de-duplicated, sorted by version and pushed lowest first, so
        /// the higher one is processed first.
        /// </summary>
        private void ScheduleNextUpgradeWithMaxCoreVersion(ProductModel currentUpdate, ProductModel[] currentSetup, ProductModel[] selectedUpdates, Stack<ProductModel> stack)
        {
            if (currentUpdate != null && !currentUpdate.Type.IsProduct() && !currentUpdate.IsOrionPlatform())
            {
                // install core first
                return;
            }

            // For every installed product-type package, takes the model at the highest version
            // reachable by a direct upgrade. That model is kept only if the user selected the id,
            // and it is capped at the selected version. Example: installed P 1.0, direct upgrade
            // up to 2.0 and selection P 3.0 give P 2.0; selection P 1.5 gives P 1.5. Candidates
            // equal to an installed entry are dropped, and the highest version overall is kept.
            var maxVersionAnywhere = currentSetup
                .Where(product => product.Type.IsProduct())
                .Select(product => new {product, maxUpgradeToVersion = GetMaxUpgradeTo(product.Id, product.Version)})
                .Where(x => x.maxUpgradeToVersion != null)
                .Select(x => new {x.product, update = productModelProvider.GetProductModel(x.product.Id, GetMaxUpgradeTo(x.product.Id, x.product.Version))})
                .Where(x => x.update != null)
                .Select(x => x.update)
                .Select(product =>
                {
                    var update = selectedUpdates.FirstOrDefault(x => x.Id == product.Id);
                    if (update == null)
                    {
                        return null;
                    }

                    var minVersion = update.Version > product.Version
                        ? product.Version
                        : update.Version;
                    // Can return null if the catalog lacks the capped version; such nulls are
                    // filtered out next.
                    var limitedUpdate = productModelProvider.GetProductModel(product.Id, minVersion);

                    return limitedUpdate;
                })
                .Where(product => product != null)
                .Where(product => !currentSetup.Any(p => product.Id == p.Id && product.Version.Equals(p.Version)))
                .OrderByDescending(product => product.Version)
                .FirstOrDefault();

            var intermediateSteps = new[] {maxVersionAnywhere, GetNextUpgradeForProduct(currentUpdate, selectedUpdates)}
                .Where(product => product != null)
                .Distinct(ProductModelEqualityComparer.Instance)
                .OrderBy(product => product.Version)
                .ToArray();

            if (intermediateSteps.Any())
            {
                DebugDumpProducts("Requesting updates based on core", intermediateSteps);
                foreach (var intermediateStep in intermediateSteps)
                {
                    PushToStack(stack, intermediateStep);
                }
            }
        }

        /// <summary>
        /// Suppresses only an immediate repeat of the top item. The same model deeper in the stack
        /// can still be pushed again.
        /// </summary>
        private static void PushToStack(Stack<ProductModel> stack, ProductModel item)
        {
            if (stack.Count == 0 || !ProductModelEqualityComparer.Instance.Equals(stack.Peek(), item))
            {
                stack.Push(item);
            }
        }

        /// <summary>
        /// Gives the next step for the product just installed toward the user's selected version.
        /// It returns null when the user did not select that product, when no direct upgrade
        /// exists, or when the selection has already been reached. Example: just installed 2.0,
        /// selected 3.0 and direct upgrade allowed up to 2.5 give the 2.5 model.
        /// </summary>
        private ProductModel GetNextUpgradeForProduct(ProductModel currentUpdate, ProductModel[] selectedUpdates)
        {
            if (currentUpdate == null)
            {
                return null;
            }

            var maxVersion = GetMaxUpgradeTo(currentUpdate.Id, currentUpdate.Version);
            var productSelectedByUser = selectedUpdates.FirstOrDefault(x => x.Id == currentUpdate.Id);
            if (productSelectedByUser != null && maxVersion != null)
            {
                if (currentUpdate.Version >= productSelectedByUser.Version)
                {
                    return null;
                }

                var minVersion = productSelectedByUser.Version > maxVersion
                        ? maxVersion
                        : productSelectedByUser.Version;

                return productModelProvider.GetProductModel(currentUpdate.Id, minVersion);
            }

            return null;
        }

        /// <summary>
        /// Highest version in the stage-filtered catalog, for the given id, whose entry says it can
        /// upgrade from the given version. Version is a reference type, so Max returns null rather
        /// than throwing when nothing qualifies, and callers treat null as meaning no direct
        /// upgrade exists.
        /// </summary>
        private Version GetMaxUpgradeTo(string prodId, Version version)
        {
            return CatalogQueryProvider.Find(prodId)
                .Where(p => p.CanUpgradeFrom(version))
                .Max(p => p.Version);
        }

        /// <summary>
        /// Checks the first setup entry with the same id and reports whether its version is equal
        /// or higher. A package absent from the setup gives false, because FirstOrDefault over an
        /// empty bool sequence is false.
        /// </summary>
        private bool IsNewerAleadyInstalled(ProductModel curProd, ProductModel[] currSetup)
        {
            return currSetup.Where(product => product.IsEqual(curProd.Id))
                .Select(product => product.Version.CompareTo(curProd.Version) >= 0)
                .FirstOrDefault();
        }

        /// <summary>
        /// Products are appended every time, so one product can appear several times as successive
        /// steps. A component instead overwrites its first lower-version entry in place and keeps
        /// that earlier position. Example: chain [C 1.0, P 2.0] plus C 1.2 becomes [C 1.2, P 2.0].
        /// </summary>
        private static void AddToInstallChain(List<ProductModel> installationOrder, ProductModel currentUpdate)
        {
            if (currentUpdate.Type.IsProduct())
            {
                installationOrder.Add(currentUpdate);
            }
            else
            {
                var index = installationOrder.FindIndex(product => IsSameComponentWithLowerVersion(currentUpdate, product));
                if (index > -1)
                {
                    installationOrder[index] = currentUpdate;
                }
                else
                {
                    installationOrder.Add(currentUpdate);
                }
            }
        }

        private static bool IsSameComponentWithLowerVersion(ProductModel currentUpdate, ProductModel product)
        {
            return product.IsEqual(currentUpdate.Id) &&
                   product.Version < currentUpdate.Version;
        }

        /// <summary>
        /// Simulates an install without changing the input array. An entry with the same id (exact,
        /// case-sensitive) is replaced in a clone; otherwise the update is appended to a copy.
        /// Callers depend on this, because the original setup and earlier simulated setups are
        /// shared across steps and attempts.
        /// </summary>
        private ProductModel[] InstallUpdate(ProductModel currentUpdate, ProductModel[] currentSetup)
        {
            var index = Array.FindIndex(currentSetup, x => x.Id == currentUpdate.Id);
            if (index == -1)
            {
                var result = currentSetup.ToList();
                result.Add(currentUpdate);
                return result.ToArray();
            }

            currentSetup = (ProductModel[])currentSetup.Clone();
            currentSetup[index] = currentUpdate;
            return currentSetup;
        }

        /// <summary>
        /// Checks currentUpdate against every other package in the simulated setup. It collects
        /// upgrades those packages need, plus self upgrades of currentUpdate's product that would
        /// fit them. Self upgrades are used only when no dependency upgrade was found, and then
        /// only the lowest one. The result is sorted highest version first.
        /// </summary>
        private ProductModel[] GetDependenciesUpgrades(ProductModel currentUpdate,
            PathCalculationArguments pathCalculationArguments, ProductModel[] currentSetup)
        {
            var transientDependencyUpgrades = new List<ProductModel>();
            var selfUpgrades = new List<ProductModel>();
            // The installed version of currentUpdate's product, or null when that product is not
            // installed yet.
            var currentlyInstalledVersion = currentSetup.FirstOrDefault(x => x.Id == currentUpdate.Id);
            var adjacentPackages = currentSetup.Where(product => product.Id != currentUpdate.Id);

            DebugDumpProducts("Update", currentUpdate);
            foreach (var adjacentPackage in adjacentPackages)
            {
                AnalyzePackageDependencies(currentUpdate, pathCalculationArguments, currentSetup, adjacentPackage,
                    currentlyInstalledVersion,
                    transientDependencyUpgrades,
                    selfUpgrades);
            }

            if (!transientDependencyUpgrades.Any() && selfUpgrades.Any())
            {
                transientDependencyUpgrades.Add(selfUpgrades.OrderBy(x => x.Version).First());
            }

            return transientDependencyUpgrades.OrderByDescending(dependency => dependency.Version).ToArray();
        }

        /// <summary>
        /// Decides what must change for one installed neighbour that is neither one of
        /// currentUpdate's requirements nor compatible with it. The neighbour's target is the
        /// newest version compatible with the installed version of currentUpdate's product, or with
        /// currentUpdate when that product is not installed. The target lies between the
        /// neighbour's installed version and the user's selection, and it is then capped by the
        /// neighbour's highest direct upgrade. A real upgrade is recorded; otherwise a self upgrade
        /// or a fallback neighbour version is sought.
        /// </summary>
        private void AnalyzePackageDependencies(
            ProductModel currentUpdate, 
            PathCalculationArguments pathCalculationArguments,
            ProductModel[] currentSetup, 
            ProductModel adjacentPackage,
            ProductModel currentlyInstalledVersion, 
            List<ProductModel> dependencyUpgrades, 
            List<ProductModel> selfUpgrades)
        {
            if (!IsRequiredUpdate(currentUpdate, adjacentPackage, pathCalculationArguments.NamesOfFeaturesToInstall))
            {
                return;
            }

            // found another package already installed
            var targetEnvProduct = currentlyInstalledVersion ?? currentUpdate;
            var adjacentPackageSelectedByUser =
                pathCalculationArguments.UpdatesSelectedByUser.FirstOrDefault(adjacentPackage.Id);

            // There may be multiple upgrades of this package to target env product
            // We may choose the latest compatible version with target env product possible
            // But NOT a version that is higher than selectedByUser version
            var upgradeParameters = GetMaxCompatiblePackageInBounds(adjacentPackage, targetEnvProduct,
                       adjacentPackageSelectedByUser)
                    ?? adjacentPackage;

            // Consider maximum upgrade we want to do automatically (not user manually) - direct upgrade of core is allowed, though
            var immediateUpgradeVersion = GetMaxUpgradeTo(adjacentPackage.Id, adjacentPackage.Version);
            // When no direct upgrade exists, the neighbour itself serves as the limit. A null from
            // the catalog for the chosen version makes ValidateCompatibility throw with a catalog
            // error message.
            var maxUpgradeTo = immediateUpgradeVersion != null ? productModelProvider.GetProductModel(adjacentPackage.Id, immediateUpgradeVersion) : adjacentPackage;
            ValidateCompatibility(currentUpdate, currentSetup, adjacentPackage, maxUpgradeTo);
            // Takes the lower of the compatible target and the direct-upgrade limit. Example:
            // neighbour installed 1.0, compatible up to 3.0 and direct upgrade up to 2.0 give 2.0,
            // which is above 1.0 and is added as a dependency upgrade.
            var maxUpgradeRestricted = upgradeParameters.Version > maxUpgradeTo.Version ? maxUpgradeTo : upgradeParameters;

            if (maxUpgradeRestricted.Version <= adjacentPackage.Version)
            {
                // We try to find self upgrade of maximal version which is also compatible with installed package
                var targetVersionSelectedByUser =
                    pathCalculationArguments.UpdatesSelectedByUser.FirstOrDefault(targetEnvProduct.Id);
                // Looks for the newest version of currentUpdate's product that is compatible with
                // the installed neighbour, from that product's current version up to the user's
                // selection.
                var selfUpgrade = GetMaxCompatiblePackageInBounds(targetEnvProduct, adjacentPackage, targetVersionSelectedByUser);

                // A self upgrade that is missing or already installed cannot help, so the
                // neighbour has to move instead.
                if (selfUpgrade == null || IsNewerAleadyInstalled(selfUpgrade, currentSetup))
                {
                    if (FoundDependencyForCurrInstalledVersion(currentUpdate, adjacentPackage,
                        currentlyInstalledVersion, dependencyUpgrades, selfUpgrade,
                        adjacentPackageSelectedByUser))
                    {
                        return;
                    }

                    ValidateTargetEnvCompatibility(currentUpdate, adjacentPackageSelectedByUser, maxUpgradeTo);

                    // ReferenceEquals tells whether a direct-upgrade model was found. When the
                    // limit is the neighbour itself, nothing is added.
                    if (!ReferenceEquals(maxUpgradeTo, adjacentPackage))
                    {
                        DebugDumpProducts("Product requires upgrade by the parent", maxUpgradeTo);
                        dependencyUpgrades.Add(maxUpgradeTo);
                    }
                }
                else
                {
                    DebugDumpProducts("Product requires self upgrade", currentUpdate);
                    selfUpgrades.Add(selfUpgrade);
                }
            }
            else
            {
                // Reached only when the capped target is above the neighbour's installed version.
                dependencyUpgrades.Add(maxUpgradeRestricted);
            }

            DebugDumpProducts("Required upgrade to", maxUpgradeRestricted);
        }

        private void ValidateCompatibility(ProductModel currentUpdate, ProductModel[] currentSetup,
            ProductModel adjacentPackage, ProductModel maxUpgradeTo)
        {
            if (maxUpgradeTo == null)
            {
                throw new InvalidOperationException(GetIncompatibleSelectedUpdateErrorMessage(currentUpdate,
                    currentSetup, adjacentPackage));
            }
        }

        /// <summary>
        /// Returns false, meaning the neighbour is left alone, in two cases: the neighbour is among
        /// currentUpdate's requirements including selected features, or the compatibility checker
        /// accepts it next to currentUpdate. Only an incompatible neighbour that is not a
        /// requirement is analysed further.
        /// </summary>
        private bool IsRequiredUpdate(ProductModel currentUpdate, ProductModel adjacentPackage, string[] namesOfFeaturesToInstall)
        {
            // we already expect that dependency is handled (and will be installed) by product that requires currentUpdate
            if (requirementsProvider.GetAllRequirementsWithSelectedFeatures(currentUpdate, namesOfFeaturesToInstall)
                .Any(x => x.IsEqual(adjacentPackage.Id)))
            {
                DebugDumpProducts("Skipping requirement update", adjacentPackage);
                return false;
            }

            DebugDumpProducts("Has dependency on", adjacentPackage);
            if (productsCompatibilityChecker.AreProductsCompatible(adjacentPackage, currentUpdate))
            {
                // currentUpdate can co-exists with this package, no upgrade necessary
                DebugDumpText("Versions are compatible");
                return false;
            }

            return true;
        }

        // This package(adjacent package) is not compatible with targetEnvProduct - targetEnvProduct is higher version than defined in pc
        // We need to look for a compatible version of currently installed product (both via operators that are defined) and ignore it when possible
        // At first we slightly increase the chance that this works with package already installed (consider its older version)
        // Then we remain on package already installed - this should definitely remain working
        private bool FoundDependencyForCurrInstalledVersion(ProductModel currentUpdate, ProductModel adjacentPackage, ProductModel currentlyInstalledVersion,
            List<ProductModel> dependencyUpgrades, ProductModel selfUpgrade, ProductModel adjacentPackageSelectedByUser)
        {
            // Applies only when no self upgrade exists and currentUpdate's product is already
            // installed. It looks for the newest neighbour version compatible with the new
            // currentUpdate, between the neighbour's installed version and the user's selection.
            // That version is accepted only if it or currentUpdate updates automatically or is a
            // component type. Returning true ends the analysis for this neighbour.
            if (selfUpgrade == null && currentlyInstalledVersion != null)
            {
                var newestCompatible = GetMaxCompatiblePackageInBounds(adjacentPackage, currentUpdate,
                    adjacentPackageSelectedByUser);
                if (newestCompatible != null)
                {
                    if (IsAutomaticOrComponent(newestCompatible) || IsAutomaticOrComponent(currentUpdate))
                    {
                        dependencyUpgrades.Add(newestCompatible);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Throws TargetEnvironmentIncompatibleException when the user selected a version of the
        /// neighbour lower than its highest direct upgrade. Example: selection A 2.0 with a direct
        /// upgrade up to A 2.5 throws, pairing currentUpdate with A 2.0.
        /// </summary>
        private static void ValidateTargetEnvCompatibility(ProductModel currentUpdate, ProductModel adjacentPackageSelectedByUser, ProductModel maxUpgradeTo)
        {
            // !Important
            // We cannot predict whether product that depends on adjacentPackage is able to live with installed updatesSelectedByUser version of adjacent package
            // We let the product PC ensures that. This may lead to target env being incompatible. Update manager throws in that case.
            // maxUpgradeTo is incompatible with target env product
            if (adjacentPackageSelectedByUser != null && maxUpgradeTo.Version > adjacentPackageSelectedByUser.Version)
            {
                var errorMessage = "After applying limitations from maintenance and versions selected by user, the target environment is incompatible.";
                throw new TargetEnvironmentIncompatibleException(errorMessage,
                    new[] {Tuple.Create(currentUpdate, adjacentPackageSelectedByUser)});
            }
        }

        private bool IsAutomaticOrComponent(ProductModel package)
        {
            return package.IsAutomaticUpdateAvailable || package.Type.IsComponentOrOpkg();
        }

        /// <summary>
        /// Asks the compatibility checker for the newest version of package's id that works with
        /// compatibleToPackage, inside a version range. The lower bound is package's own version.
        /// The upper bound is the user's selected version, or the largest representable Version
        /// when there is no selection, which leaves the range open above. A null result means
        /// nothing fits.
        /// </summary>
        private ProductModel GetMaxCompatiblePackageInBounds(ProductModel package, ProductModel compatibleToPackage,
            ProductModel packageVersionSelectedByUser)
        {
            var upperBound = GetUpperBoundVersion(packageVersionSelectedByUser);
            var lowerBound = GetLowerBoundVersion(package);
            var newestCompatibleVersion = productsCompatibilityChecker.GetMaxCompatibleAndUpgradablePackage(compatibleToPackage, package.Id, Tuple.Create(lowerBound, upperBound));
            return newestCompatibleVersion;
        }

        private static Version GetLowerBoundVersion(ProductModel package)
        {
            return GetVersionBound(package, new Version(0, 0));
        }

        private static Version GetUpperBoundVersion(ProductModel package)
        {
            return GetVersionBound(package, new Version(int.MaxValue, int.MaxValue));
        }

        /// <summary>
        /// A null package falls back to the given default; the upper bound gets null whenever the
        /// user made no selection.
        /// </summary>
        private static Version GetVersionBound(ProductModel package, Version defaultVersion)
        {
            return package?.Version ?? defaultVersion;
        }

        /// <summary>
        /// Mentions the installed version of the selected update's product when one exists, to show
        /// which earlier pairing was compatible.
        /// </summary>
        private string GetIncompatibleSelectedUpdateErrorMessage(ProductModel selectedUpdate, ProductModel[] currentSetup,
            ProductModel product)
        {
            var installedPackage = currentSetup.FirstOrDefault(x => x.IsEqual(selectedUpdate.Id));
            string compatibilityDetails = installedPackage != null
                ? $"It was compatible with {GetProductIdentifier(installedPackage)} but is not compatible with {GetProductIdentifier(selectedUpdate)}."
                : $"It is not compatible with {GetProductIdentifier(selectedUpdate)}.";
            return $"Error in Product Catalog? Product {GetProductIdentifier(product)} is the newest version of [{product.Id}]." +
                   $"{compatibilityDetails} " +
                   "This is often indication of one directional compatibility definition between products.";
        }

        private string GetProductIdentifier(ProductModel productModel)
        {
            return $"[{productModel.Id}, {productModel.Version}]";
        }

        /// <summary>
        /// Pushing in ascending version order leaves the highest version on top. OrderBy is stable,
        /// so entries with equal versions keep their incoming order, which is where the tried
        /// ordering of initial steps shows through.
        /// </summary>
        private void PushUpdatesToStack(IEnumerable<ProductModel> selectedUpdates, Stack<ProductModel> stack, ProductModel[] updatesSelectedByUser)
        {
            GetUpdatesLimitedToVersionSelectedByUser(selectedUpdates, updatesSelectedByUser)
                .OrderBy(selection => selection.Version)
                .ForEach(u => { PushToStack(stack, u); });
        }

        /// <summary>
        /// Lazily yields each update, replaced by the user's selected model for the same id when
        /// that selection is lower. Example: update X 3.0 with selection X 2.5 yields X 2.5; with
        /// selection X 3.5, or no selection, X 3.0 passes through. Nothing runs until the sequence
        /// is enumerated, so the debug messages appear only then.
        /// </summary>
        private IEnumerable<ProductModel> GetUpdatesLimitedToVersionSelectedByUser(
            IEnumerable<ProductModel> selectedUpdates, ProductModel[] updatesSelectedByUser)
        {
            foreach (var selection in selectedUpdates)
            {
                var limitedTo = selection;
                var versionSelectedByUser = updatesSelectedByUser.FirstOrDefault(x => x.Id == selection.Id);
                if (versionSelectedByUser != null && versionSelectedByUser.Version < selection.Version)
                {
                    limitedTo = versionSelectedByUser;
                    DebugDumpProducts($"Upgrade of [{limitedTo.Id}] limited to", limitedTo);
                }

                yield return limitedTo;
            }
        }

        /// <summary>
        /// Rearranges the array in place into the next ordering in ascending ordinal order of ids.
        /// It returns false, leaving the array unchanged, when the order is already the last one
        /// (ids non-increasing). Example: ids [B, A, C] become [B, C, A]; [C, B, A] returns false.
        /// Equal ids count as non-increasing, so they are never swapped with each other.
        /// </summary>
        private static bool NextPermutation(ProductModel[] array)
        {
            // Finds the rightmost position whose left neighbour has a smaller id; everything from
            // that position onward is in non-increasing order.
            var i = array.Length - 1;
            while (i > 0 && string.Compare(array[i - 1].Id, array[i].Id, StringComparison.Ordinal) >= 0)
            {
                --i;
            }
            if (i <= 0)
            {
                return false;
            }

            // Finds the rightmost id larger than the pivot. Such an id exists because the suffix
            // contains at least array[i].
            int j = array.Length - 1;
            while (string.Compare(array[j].Id, array[i - 1].Id, StringComparison.Ordinal) <= 0)
            {
                --j;
            }
            ProductModel temp = array[i - 1];
            array[i - 1] = array[j];
            array[j] = temp;

            // Reverses the suffix into ascending order, which gives the smallest ordering that
            // comes after the current one.
            j = array.Length - 1;
            while (i < j)
            {
                temp = array[i];
                array[i] = array[j];
                array[j] = temp;
                ++i;
                --j;
            }
            return true;
        }

        /// <summary>
        /// Replays the path on copies of the installed setup and reports whether the
        /// incompatible-products provider finds anything in the result.
        /// </summary>
        private bool IsTargetSetupIncompatible(ProductModel[] productsPath, ProductModel[] installedPackages)
        {
            var setupAfterUpgrade = installedPackages;
            foreach (var product in productsPath)
            {
                setupAfterUpgrade = InstallUpdate(product, setupAfterUpgrade);
            }

            return IsSetupNotCrossCompatible(setupAfterUpgrade);
        }
        
        /// <summary>
        /// Logs at debug level whether or not the diagnostic flag is set, as a comma-separated list
        /// of id-version pairs.
        /// </summary>
        private void LogProductsList(ProductModel[] products, string message)
        {
            if (products == null || !products.Any())
            {
                logger.Debug($"{message}: [empty or null collection]");
                return;
            }

            var productsString =
                string.Join(", ", products.Select(product => product.Id + "-" + product.Version).ToArrayIfNeeded());
            logger.Debug($"{message}: {productsString}");
        }

        private void DebugDumpSummary(ProductModel[] selectedUpdates, ProductModel[] originalSetup,
            List<ProductModel> installationOrder)
        {
            if (!isDebugEnabled) return;

            DebugDumpProductList("From  ", originalSetup);
            DebugDumpProductList("To    ", selectedUpdates);
            DebugDumpText("Length {0}\n", installationOrder.Count);
            DebugDumpProductList("Install Chain", installationOrder);
        }

        private void DebugDumpText(string format, params object[] parameters)
        {
            if (!isDebugEnabled) return;

            logger.Debug(string.Format(format, parameters));
        }

        /// <summary>
        /// A Stack enumerates from the top, so reversing it prints bottom to top, with the next
        /// item to process last.
        /// </summary>
        private void DebugDumpStepInformation(Stack<ProductModel> stack, ProductModel[] currentSetup, ProductModel currentUpdate)
        {
            if (!isDebugEnabled) return;

            DebugDumpProductList("Current stack  ", stack.Reverse());
            DebugDumpProductList("Current setup  ", currentSetup);
    
            DebugDumpProducts("Current element", currentUpdate);
        }

        private void DebugDumpProductList(string title, IEnumerable<ProductModel> currentSetup)
        {
            if (!isDebugEnabled) return;

            var sb = new StringBuilder();
            sb.Append($"{title}: ");

            foreach (var product in currentSetup)
            {
                // The prefix marks non-product packages with c and automatic-update products with
                // *; manual products get no prefix.
                sb.Append(
                    $"{(product.Type != PackageType.Product ? "c" : (product.IsAutomaticUpdateAvailable ? "*" : ""))}[{product.Id}, {product.Version}], ");
            }

            var output = sb.ToString();
            logger.Debug(output);
        }

        private void DebugDumpProducts(string title, params ProductModel[] products)
        {
            if (!isDebugEnabled) return;

            var productsText = new StringBuilder();
            foreach (var product in products)
            {
                if (productsText.Length > 0)
                {
                    productsText.Append("; ");
                }

                productsText.AppendFormat("[{0}, {1}]", product.Id, product.Version);
            }

            var output = $"{title}: {productsText}";

            logger.Debug(output);
        }

        /// <summary>
        /// Trims the install chain by removing a product-type step when three things hold. None of
        /// the items that scheduled it as an intermediate upgrade is in the chain, a later step for
        /// the same id exists, and the remaining chain still replays validly from the original
        /// setup. Components are never removed. Candidates come from the untrimmed chain, but each
        /// validation uses the chain as already trimmed, so earlier removals constrain later ones.
        /// </summary>
        private ProductModel[] RemoveUnnecesaryUpdates(ProductModel[] originalSetup,
            ProductModel[] originalInstallationOrder, Dictionary<Tuple<string, Version>, HashSet<ProductModel>> sourceOfDependencies)
        {
            var resultInstallationOrder = new List<ProductModel>(originalInstallationOrder);
            foreach (var suspectedUpdate in originalInstallationOrder)
            {
                // IsPathValid replays the whole chain, and short-circuit evaluation runs it only
                // when the other three checks pass.
                if (suspectedUpdate.Type == PackageType.Product
                    && !IsAnySourceOfDependencyInInstallChain(suspectedUpdate, originalInstallationOrder, sourceOfDependencies)
                    && !IsLastOccurenceInChain(suspectedUpdate, originalInstallationOrder)
                    && IsPathValid(originalSetup,
                        resultInstallationOrder.Except(new[] { suspectedUpdate }, new ProductModelEqualityComparer())))
                {
                    resultInstallationOrder.Remove(suspectedUpdate);
                }
            }

            return resultInstallationOrder.ToArray();
        }

        /// <summary>
        /// True when the step has recorded causes and at least one of them appears in the chain, in
        /// which case the step is kept.
        /// </summary>
        private bool IsAnySourceOfDependencyInInstallChain(ProductModel product, IEnumerable<ProductModel> originalInstallationOrder, Dictionary<Tuple<string, Version>, HashSet<ProductModel>> sourceOfDependencies)
        {
            var key = Tuple.Create(product.Id, product.Version);
            HashSet<ProductModel> hashSet;
            return sourceOfDependencies.TryGetValue(key, out hashSet) && hashSet.Intersect(originalInstallationOrder, new ProductModelEqualityComparer()).Any();
        }

        /// <summary>
        /// Only the final step for an id returns true. Example: in the chain [P 2.0, Q 1.0, P 3.0],
        /// P 2.0 gives false and P 3.0 gives true.
        /// </summary>
        private bool IsLastOccurenceInChain(ProductModel product, IEnumerable<ProductModel> installationOrder)
        {
            var lastOccurenceInChain = installationOrder.Last(upgrade => upgrade.IsEqual(product.Id));
            return new ProductModelEqualityComparer().Equals(lastOccurenceInChain, product);
        }

        /// <summary>
        /// Replays the path under three rules: the initial setup must be compatible, each step must
        /// be installable on the setup built so far, and each resulting setup must be compatible.
        /// Any exception during the replay counts as an invalid path instead of propagating.
        /// </summary>
        private bool IsPathValid(IEnumerable<ProductModel> intialSetup, IEnumerable<ProductModel> upgradePath)
        {
            try
            {
                var setupAggregate = intialSetup.ToArrayIfNeeded();
                if (IsSetupNotCrossCompatible(setupAggregate))
                {
                    return false;
                }

                foreach (var upgrade in upgradePath)
                {
                    if (!CanUpgradeBeInstalled(setupAggregate, upgrade))
                    {
                        return false;
                    }

                    setupAggregate = InstallUpdate(upgrade, setupAggregate);
                    if (IsSetupNotCrossCompatible(setupAggregate))
                    {
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A package not yet present can be added unless it is a hotfix. An installed one can be
        /// upgraded only if the upgrade's UpgradeFrom range contains the installed version.
        /// </summary>
        private bool CanUpgradeBeInstalled(ProductModel[] currentSetup, ProductModel upgrade)
        {
            var installedProduct = currentSetup.FirstOrDefault(upgrade.Id);
            if (installedProduct == null)
            {
                return !upgrade.IsHotfix();
            }

            return upgrade.UpgradeFrom.IsInRange(installedProduct.Version);
        }
        
        /// <summary>
        /// The setup counts as incompatible as soon as the provider returns at least one product
        /// for it.
        /// </summary>
        private bool IsSetupNotCrossCompatible(ProductModel[] setup)
        {
            return incompatibleProductModelProvider.GetIncompatibleProducts(setup).Any();
        }
    }
}
