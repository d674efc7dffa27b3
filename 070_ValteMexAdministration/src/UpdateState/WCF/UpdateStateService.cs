/*
 * Implements the update state WCF service as a single instance that accepts concurrent calls.
 * GetUpdateState refreshes the product catalog and then runs IsUpdatable's checks: a running
 * installation, local products missing from the main server's list or newer than it, and nothing
 * left to update or install. Only when all of these pass does it ask the update path resolver for
 * an install chain, and a non-empty chain yields Updatable. The CU operations delegate to the
 * installer facade, two of them after storing an update mode, and strip three product ids from the
 * products offered for install. GetUpdateState and the main CU state methods turn installer
 * exceptions into FaultException carrying the translated message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Common.Utils;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Exceptions;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.ObjectModel.Exceptions;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Installer;
using ValteMex.Administration.InstalledProducts;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.UpdateEngine;
using ValteMex.Administration.UpdatePathResolver;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdateState.WCF
{
    /// <summary>
    /// UpdateStateService contract implementation.
    ///
    /// Provides a method to calculate the upgradability of the server by checking all product files and the
    /// installed products on it.
    ///
    /// The workflow is the following:
    /// - First we compare the installed products versions to those available on main. We only go forward if no product
    ///   is installed locally in a higher version than on main or is missing on main, and some differences found.
    /// - Then we try to calculate an install chain:
    ///         - if the install chain is empty or cannot be calculated, the server cannot be updated.
    ///         - if we can install all features, the product is installable for now, we set the state to OrionServerPreInstallState.OrionServerReadyForUpdate
    /// - &lt;see cref="GetUpdateState(IEnumerable{ValteMex.ReleaseManagement.Model.PackageReference})"/&gt;
    /// </summary>
    [ServiceBehavior(
        InstanceContextMode = InstanceContextMode.Single,
        IncludeExceptionDetailInFaults = true,
        AutomaticSessionShutdown = true,
        UseSynchronizationContext = false,
        ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class UpdateStateService : IUpdateStateService
    {
        private readonly IUpdatePathResolver updatePathResolver;
        private readonly IInstalledPackagesCache installedPackagesCache;
        private readonly IProductModelSelector productModelSelector;
        private readonly IRefreshService refreshService;
        private readonly IScalabilityEngineProductsFilter scalabilityEngineProductsFilter;
        private readonly IInstallerFacade installerFacade;
        /// <summary>
        /// Supplies FeaturesToInstall, which goes to the path resolver together with the package
        /// list when the install chain is built.
        /// </summary>
        private readonly IInstallationSession installationSession;
        private readonly IMainPollerInstalledProductsProvider mainPollerInstalledProductsProvider;
        private readonly ICentralizedUpgradeProductSelector centralizedUpgradeProductSelector;
        private readonly IOrionServerTypeDetector orionServerTypeDetector;
        /// <summary>
        /// Written by the CU operations before they call the installer facade; nothing in this
        /// class reads it back.
        /// </summary>
        private readonly IUpdateModeStore updateModeStore;
        private readonly ILogger logger;
        private readonly ITranslator translator;

        /// <summary>
        /// Every dependency, including the logger factory, goes through Require.NotNull before any
        /// field is assigned; the logger is then built by calling the factory with this instance's
        /// runtime type.
        /// </summary>
        public UpdateStateService(IUpdatePathResolver updatePathResolver,
                                  IInstalledPackagesCache installedPackagesCache,
                                  IProductModelSelector productModelSelector,
                                  IRefreshService refreshService,
                                  IScalabilityEngineProductsFilter scalabilityEngineProductsFilter,
                                  IInstallerFacade installerFacade,
                                  IInstallationSession installationSession,
                                  IMainPollerInstalledProductsProvider mainPollerInstalledProductsProvider,
                                  ICentralizedUpgradeProductSelector centralizedUpgradeProductSelector,
                                  IOrionServerTypeDetector orionServerTypeDetector,
                                  IUpdateModeStore updateModeStore,
                                  ITranslator translator,
                                  Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(updatePathResolver, nameof(updatePathResolver));
            Require.NotNull(installedPackagesCache, nameof(installedPackagesCache));
            Require.NotNull(productModelSelector, nameof(productModelSelector));
            Require.NotNull(refreshService, nameof(refreshService));
            Require.NotNull(scalabilityEngineProductsFilter, nameof(scalabilityEngineProductsFilter));
            Require.NotNull(installerFacade, nameof(installerFacade));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(mainPollerInstalledProductsProvider, nameof(mainPollerInstalledProductsProvider));
            Require.NotNull(centralizedUpgradeProductSelector, nameof(centralizedUpgradeProductSelector));
            Require.NotNull(orionServerTypeDetector, nameof(orionServerTypeDetector));
            Require.NotNull(updateModeStore, nameof(updateModeStore));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(translator, nameof(translator));

            this.updatePathResolver = updatePathResolver;
            this.installedPackagesCache = installedPackagesCache;
            this.productModelSelector = productModelSelector;
            this.refreshService = refreshService;
            this.scalabilityEngineProductsFilter = scalabilityEngineProductsFilter;
            this.installerFacade = installerFacade;
            this.installationSession = installationSession;
            this.mainPollerInstalledProductsProvider = mainPollerInstalledProductsProvider;
            this.centralizedUpgradeProductSelector = centralizedUpgradeProductSelector;
            this.orionServerTypeDetector = orionServerTypeDetector;
            this.updateModeStore = updateModeStore;
            this.translator = translator;
            this.logger = loggerFactory(GetType());
        }

        /// <summary>
        /// Reads the main poller's product array from the provider and passes that same array to
        /// the centralized upgrade selector as its target products.
        /// </summary>
        public void SetMainPollerProductsAsTargetProducts()
        {
            PackageReference[] mainProducts = mainPollerInstalledProductsProvider.GetProducts();
            centralizedUpgradeProductSelector.SetMainPollerTargetProducts(mainProducts);
        }

        /// <summary>
        /// Perform the above mentioned update state calculations and return with the final response object.
        ///
        /// It does the following things:
        /// - log the provided arguments
        /// - refresh the product catalog, so the result of calculations can be relied on
        /// - calculate update state for the installer if
        ///   - IsUpdatable() returns true meaning there are no issues with local installation,
        ///     scalability engine filter, and versions comparison with main poller server
        ///   - GetUpdateStateImpl() does the actual calculations
        ///
        /// </summary>
        /// <param name="packages">list of product packages of the main polling engine the update is checked against</param>
        /// <returns>UpdateStateResponse containing update state info and message to be presented in UI based on state and possible errors</returns>
        public UpdateStateResponse GetUpdateState(IEnumerable<PackageReference> packages)
        {
            // Only BaseInstallerException is converted below; anything else, such as the
            // InvalidOperationException that CompareProducts throws for duplicate main entries,
            // leaves this method as it is.
            try
            {
                // Materialized once because the packages are enumerated for the log line, the
                // checks and the install chain; a null argument fails here, outside the caught
                // exception type.
                var packageList = packages.ToList();

                // Each package is logged as Name:Version, so two packages A 1.0 and B 2.1 produce
                // "A:1.0, B:2.1".
                var message = string.Join(", ", packageList.Select(x => $"{x.Name}:{x.Version}"));
                logger.Info("GetUpdateState called with arguments: " + message);

                logger.Debug("Refreshing Product Catalog before calculating update state");
                refreshService.Refresh(RefreshType.ProductCatalog);
                logger.Debug("Product Catalog refresh ended.");

                // When a check settles the answer, IsUpdatable returns false with a finished
                // response. On true the out value is null, so the install chain result must
                // replace it before the log line below reads its properties.
                if (IsUpdatable(packageList, out var updateState))
                {
                    updateState = GetUpdateStateImpl(packageList);
                }

                logger.Debug($"GetUpdateState response is: {updateState.PreInstallState} with message: {updateState.Message}");
                return updateState;
            }
            catch (BaseInstallerException e)
            {
                logger.Error("Failed to get update state.", e);
                // Only the translated message text reaches the client; the full exception is kept
                // in the log.
                throw new FaultException(e.Translate(translator).Message);
            }
        }

        public InstallAndUpdateState GetMainCuInstallAndUpdateState()
        {
            // Uses InstallAndUpdateStateParameters.Default, so the stored update mode is whatever
            // those defaults carry.
            return GetMainCuInstallAndUpdateStateWithParameters(InstallAndUpdateStateParameters.Default);
        }

        public InstallAndUpdateState GetMainCuInstallAndUpdateStateWithParameters(
            InstallAndUpdateStateParameters installAndUpdateStateParameters)
        {
            try
            {
                logger.Info("Getting Main server CU install and update state");

                // The mode is stored before the facade call and is not reset afterwards, so it
                // stays set after this method returns.
                updateModeStore.SetUpdateMode(installAndUpdateStateParameters.UpdateMode);

                // CancellationToken.None means a client cannot cancel the configuration once it
                // has started.
                var updateState =
                    installerFacade.ConfigureMainServerInstallation(installAndUpdateStateParameters, CancellationToken.None);

                // The selector receives the facade result before the evaluation filter below
                // replaces ProductsAvailableToInstall.
                centralizedUpgradeProductSelector.SetSelectedProductsAsMainPollerTargetProduct(updateState);

                // The filter returns an empty array for a null list, so the property sent back is
                // never null.
                updateState.ProductsAvailableToInstall = FilterOutAvailableEvaluation(updateState?.ProductsAvailableToInstall);

                return updateState;
            }
            catch (BaseInstallerException e)
            {
                throw new FaultException(e.Translate(translator).Message);
            }
        }

        /// <summary>
        /// Forces InstallAndUpgrade mode whatever mode earlier calls stored; unlike the main CU
        /// methods, facade exceptions are not turned into FaultException here.
        /// </summary>
        public ApplicableUpdatesAndEvaluations GetApplicableUpdatesAndEvalutaions()
        {
            updateModeStore.SetUpdateMode(UpdateMode.InstallAndUpgrade);

            var applicableUpdatesAndEvaluations = installerFacade.GetApplicableUpdatesAndEvaluations();

            applicableUpdatesAndEvaluations.ProductsAvailableToInstall =
                FilterOutAvailableEvaluation(applicableUpdatesAndEvaluations?.ProductsAvailableToInstall);

            return applicableUpdatesAndEvaluations;
        }

        /// <summary>
        /// The facade performs the selection asynchronously and its state gets the same evaluation
        /// filter; exceptions are not translated here.
        /// </summary>
        public async Task<InstallAndUpdateState> SelectProductInCuAsync(
            CuSelectionStateRequest cuSelectionStateRequest)
        {
            var updateState = await installerFacade.SelectProductAsync(cuSelectionStateRequest, true);

            updateState.ProductsAvailableToInstall = FilterOutAvailableEvaluation(updateState?.ProductsAvailableToInstall);

            return updateState;
        }

        /// <summary>
        /// Keeps items in their original order, dropping those whose Id matches any of the three
        /// listed ids via EqualsIgnoreCase, so ids "eoc" and "Core" leave only "Core".
        /// </summary>
        private ProductListItem[] FilterOutAvailableEvaluation(IEnumerable<ProductListItem> products)
        {
            if (products == null)
            {
                return new ProductListItem[0];
            }

            return products.Where(x =>
                    !x.Id.EqualsIgnoreCase("EOC")
                    && !x.Id.EqualsIgnoreCase("DPAIntegrationModule")
                    && !x.Id.EqualsIgnoreCase("VMANWITHVMWAREEVENTS"))
                            .ToArray();
        }

        /// <summary>
        /// The checks run in a fixed order and the first one that settles the answer returns false
        /// with its response. True is returned with a null response only when local and main
        /// products differ in ways an update could resolve.
        /// </summary>
        private bool IsUpdatable(List<PackageReference> packageList, out UpdateStateResponse updateState)
        {
            if (InstallationProgressChecker.IsInstallationRunning())
            {
                logger.Warn("Local installation is running");
                updateState = CreateResponse(OrionServerPreInstallState.LocalInstallationIsRunning);
                return false;
            }

            if (InstallationProgressChecker.IsSilentCentralizedUpgradeRunning())
            {
                // A null server type counts as not main, so that case also ends in the exception
                // below.
                var isMainServer = orionServerTypeDetector.GetOrionServerType()?.IsScalabilityEngine == false;
                if (isMainServer)
                {
                    logger.Warn("Silent Centralized Upgrade is running. Setting Main Poller state: UpToDate");
                    updateState = CreateResponse(OrionServerPreInstallState.UpToDate);
                    return false;
                }

                logger.Error("Silent Centralized Upgrade can be executed only on Main Poller");
                throw new IsNotPrimaryMainPollerOrionServerException();
            }

            // Main packages pass through the scalability engine filter first. A local product
            // whose package the filter drops therefore finds no match and is reported as not
            // present on main.
            var filteredPackageList = scalabilityEngineProductsFilter.GetAllowedPackages(packageList).ToArray();
            // Keeps only products, bundles and the platform package; the list is materialized so
            // the cache is read once for both the comparison and the install list.
            var localInstalledAndPlatformProducts = GetInstalledProductsAndPlatform().ToList();

            // Get version compare between all local products and all main products
            var productVersionComparison = GetProductVersionComparisons(filteredPackageList, localInstalledAndPlatformProducts);

            // Check if local polling engine have products what main pollers have not
            var productsNotPresentOnMain = GetProductsNotPresentOnMain(productVersionComparison).ToList();
            // For example, a local product X 1.0 with no entry in the filtered main list yields
            // NotUpdatable with "X 1.0" in the message; the machine name fills both {0}
            // placeholders.
            if (productsNotPresentOnMain.Any())
            {
                var machineName = Environment.MachineName;
                var format = "ValteMex Platform is installed on {0}, but are not " +
                             "present on the main polling engine: {1} Uninstall it from {0} and restart the upgrade session.";
                // The client gets the translated text while the log gets the untranslated format
                // filled with the same values.
                var responseMessage = translator.Translate(format, machineName, ToResponseMessage(productsNotPresentOnMain));
                logger.Warn(string.Format(format, machineName, ToResponseMessage(productsNotPresentOnMain)));

                updateState = CreateResponse(OrionServerPreInstallState.NotUpdatable, responseMessage);
                return false;
            }

            // Check if local product versions is higher than main versions
            var productsInTooHighVersion = GetProductsInHigherVersionThanMain(productVersionComparison).ToList();
            // This runs after the not-present check has returned, so every MainVersion here is
            // non-null; local 2.1 against main 2.0 yields NotUpdatable.
            if (productsInTooHighVersion.Any())
            {
                string format = "The following products have higher versions than on main: {0}. " +
                                 "Uninstall them from server to continue upgrade.";
                string responseMessage = translator.Translate(format, ToResponseMessage(productsInTooHighVersion));
                logger.Warn(string.Format(format, ToResponseMessage(productsInTooHighVersion)));
                updateState = CreateResponse(OrionServerPreInstallState.NotUpdatable, responseMessage);
                return false;
            }

            // Gather products available for update and products that installs on main not installs on local pollers
            var productsForUpdate = GetProductsForUpdate(productVersionComparison);
            // Built from the filtered main list, so products the scalability filter drops are
            // never offered for install.
            var productsToInstall = GetProductsToInstall(filteredPackageList, localInstalledAndPlatformProducts);

            // Both sequences are lazy and are only evaluated by these Any calls; UpToDate is
            // returned only when nothing is older locally and nothing is missing locally.
            if (!productsForUpdate.Any() && !productsToInstall.Any())
            {
                logger.Info("Products are up to date");
                updateState = CreateResponse(OrionServerPreInstallState.UpToDate);
                return false;
            }

            // The null response tells the caller that the install chain still has to be computed.
            updateState = null;
            return true;
        }

        /// <summary>
        /// Receives the caller's full package list, not the scalability-filtered one. Any exception
        /// while resolving or inspecting the chain becomes NotUpdatable with the exception text in
        /// the message, and an empty chain gives NotUpdatable with no message.
        /// </summary>
        private UpdateStateResponse GetUpdateStateImpl(IEnumerable<PackageReference> packageList)
        {
            try
            {
                InstallChainModel installChainModel = updatePathResolver.GetInstallChain(packageList, installationSession.FeaturesToInstall);
                if (CanPerformUpdate(installChainModel))
                {
                    return CreateResponse(OrionServerPreInstallState.Updatable, installChainModel.ToString());
                }
            }
            catch (Exception ex)
            {
                return CreateResponse(OrionServerPreInstallState.NotUpdatable,
                                      $"Exception occured while calculating install chain: {ex}");
            }
            return CreateResponse(OrionServerPreInstallState.NotUpdatable);
        }

        /// <summary>
        /// Maps each main package to its catalog model, drops names the catalog doesn't know (null)
        /// and non-product types, and removes ids already installed, compared case-insensitively.
        /// Except also removes duplicate ids from the result.
        /// </summary>
        private IEnumerable<string> GetProductsToInstall(IEnumerable<PackageReference> packageList, IEnumerable<ProductModel> installedProducts)
        {
            return packageList.Select(x =>
                    productModelSelector.GetProductModel(x.Name, x.Version))
                    .Where(x => x != null && x.Type.IsProductOrBundle())
                            .Select(x => x.Id)
                            .Except(installedProducts.Select(x => x.Id), StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Formats each entry as "Id LocalVersion" joined with commas, for example "X 1.0, Y 2.3".
        /// </summary>
        private string ToResponseMessage(IEnumerable<ProductVersionComparison> productsNotPresentOnMain)
            => string.Join(", ", productsNotPresentOnMain.Select(x => $"{x.Id} {x.LocalVersion}"));

        private UpdateStateResponse CreateResponse(OrionServerPreInstallState orionServerState, string message = null)
        {
            return new UpdateStateResponse(orionServerState, message);
        }

        private bool CanPerformUpdate(InstallChainModel installChainModel)
        {
            return installChainModel.InstallChain.Any();
        }

        /// <summary>
        /// Only a strictly lower local version counts; equal versions are neither updated nor
        /// rejected.
        /// </summary>
        private IEnumerable<ProductVersionComparison> GetProductsForUpdate(
            IEnumerable<ProductVersionComparison> productVersionComparison)
        {
            return productVersionComparison.Where(x => x.LocalVersion < x.MainVersion);
        }

        private IEnumerable<ProductModel> GetInstalledProductsAndPlatform()
        {
            var installedProducts = installedPackagesCache.GetInstalledPackages();

            // The platform package is kept even when its type is not product or bundle, so it
            // takes part in the version comparison against main.
            return installedProducts.Where(x => x.Type.IsProductOrBundle() || IsOrionPlatform(x));
        }

        private static bool IsOrionPlatform(ProductModel package) => package.IsEqual("ORIONPLATFORM");

        private IEnumerable<ProductVersionComparison> GetProductsInHigherVersionThanMain(IEnumerable<ProductVersionComparison> productVersionComparisons)
        {
            return productVersionComparisons.Where(x => x.LocalVersion > x.MainVersion);
        }

        private IReadOnlyCollection<ProductVersionComparison> GetProductVersionComparisons(
            IEnumerable<PackageReference> mainProducts,
            IEnumerable<ProductModel> installedProducts)
        {
            // A left outer join that gives exactly one comparison per local product; the key match
            // of local Id to main Name uses default string equality, so it is case-sensitive,
            // unlike the install list. ToList forces CompareProducts to run here, so a duplicate
            // error surfaces in this method.
            var productVersionComparison = installedProducts
                .GroupJoin(mainProducts,
                            localProduct => localProduct.Id,
                            mainProduct => mainProduct.Name,
                            CompareProducts).ToList();
            logger.Debug("productVersionComparison: " + string.Join(", ", productVersionComparison.Select(x => $"Id: {x.Id}, LocalVersion: {x.LocalVersion}, MainVersion: {x.MainVersion}")));
            return productVersionComparison;
        }

        private static ProductVersionComparison CompareProducts(ProductModel localProduct, IEnumerable<PackageReference> mainProductCollection)
        {
            var list = mainProductCollection.ToList();
            // Two main entries with the same name make the comparison ambiguous, so they are
            // rejected rather than one being picked.
            if (list.Count > 1)
            {
                throw new InvalidOperationException("Found duplicate product on list from main: " + list.First().Name);
            }

            // No matching main entry gives null here, which leaves MainVersion null and marks the
            // product as not present on main.
            var mainProduct = list.FirstOrDefault();
            return new ProductVersionComparison(localProduct, mainProduct);
        }

        private IEnumerable<ProductVersionComparison> GetProductsNotPresentOnMain(
            IEnumerable<ProductVersionComparison> productVersionComparisons)
        {
            return productVersionComparisons.Where(x => x.MainVersion == null);
        }

        /// <summary>
        /// Snapshot of one local product's id and version beside the matching main version, with a
        /// null MainVersion meaning no main entry.
        /// </summary>
        private class ProductVersionComparison
        {
            internal string Id { get; }
            internal Version LocalVersion { get; }
            internal Version MainVersion { get; }

            public ProductVersionComparison(ProductModel localProduct, PackageReference mainProduct)
            {
                Id = localProduct.Id;
                LocalVersion = localProduct.Version;
                MainVersion = mainProduct?.Version;
            }
        }
    }
}
