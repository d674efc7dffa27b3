/*
 * Calculates the packages needed to bring an environment up to the requested target products,
 * using a product catalog loaded from a URI. The catalog provider and refresh service live for the
 * resolver's lifetime, while each Calculate call builds a fresh set of providers. The flow is: set
 * up the current environment, compute the shortest update path, and, if manual intermediate
 * products are required, compute a path to them first. Those intermediates are then added to the
 * setup before the remaining path is recalculated. Only product or bundle entries of the final
 * path are returned as package references.
 */
using ValteMex.Administration.Common.Fakes;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.ObjectModel.Proxy;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.UpdatePathResolver.Conditions;
using ValteMex.Administration.UpdatePathResolver.Conditions.Factory;
using ValteMex.Administration.Utils.Logger;
using ValteMex.ReleaseManagement.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Administration.UpdatePathResolver.WebPua
{
    /// <summary>
    /// For internal use only.
    /// </summary>
    public class WebPuaUpdatePathResolver : IWebPuaUpdatePathResolver
    {
        private readonly IProductCatalogProvider productCatalogProvider;
        /// <summary>
        /// One refresh service instance is passed to the catalog provider and to every provider
        /// built in Calculate, so all of them share it.
        /// </summary>
        private readonly IRefreshService refreshService = new WebPuaRefreshService();

        public WebPuaUpdatePathResolver(Uri catalogUri)
        {
            Require.NotNull(catalogUri, nameof(catalogUri));

            // Built once per resolver and reused by every Calculate call, unlike the other
            // providers, which are rebuilt on each call.
            this.productCatalogProvider = new JsonFileBasedProductCatalogProvider(this.refreshService, new HttpRequestWithoutProxyFactory(), catalogUri);
        }

        public IReadOnlyCollection<PackageReference> Calculate(WebPuaUpdateOptions options)
        {
            Require.NotNull(options.TargetProducts, nameof(options.TargetProducts));

            var productCatalogQueryProviderFactory = new ProductCatalogQueryProviderFactory();
            var productModelProvider = new ProductModelProviderFromProductCatalog(this.refreshService, this.productCatalogProvider);
            var requirementsProvider = new RequirementsProvider(this.refreshService, this.productCatalogProvider, productCatalogQueryProviderFactory);

            // The setup info has to exist before the path provider is built, because the filtered
            // catalog inside the path provider receives it. The same object is later extended with
            // intermediate products.
            var currentSetupInfo = this.CreateCurrentSetupInfo(options, productCatalogQueryProviderFactory, requirementsProvider);

            var productUpgradePathProvider = this.CreateProductUpgradePathProvider(options, productCatalogQueryProviderFactory, currentSetupInfo, requirementsProvider, productModelProvider);

            var productsToUpdate = options.TargetProducts.Select(p => new ProductUpdateDefinition(p.Name, p.Version)).ToList();

            var manualStepBaseLine = new ManualStepBaseLineProvider(currentSetupInfo, productModelProvider);

            // The first path goes straight to the requested targets. It may be replaced if the
            // manual-step baseline reports required intermediate products.
            var path = productUpgradePathProvider.GetShortestUpdatePathForProducts(productsToUpdate, currentSetupInfo, new string[0], options.CancellationToken);

            path = this.UpdatePathWithIntermediateManualSteps(manualStepBaseLine, productUpgradePathProvider, currentSetupInfo, options, productsToUpdate, path);

            // Entries whose type is not a product or bundle are dropped before conversion to
            // package references.
            return path.Where(x => x.Type.IsProductOrBundle()).Select(x => x.ToPackageReference()).ToArray();
        }

        private ProductModel[] UpdatePathWithIntermediateManualSteps(IManualStepBaseLineProvider manualStepBaseLineProvider, IProductUpdatePathProvider productUpgradePathProvider, WebPuaCurrentSetupInfo currentSetupInfo, WebPuaUpdateOptions options, IEnumerable<ProductUpdateDefinition> productsToUpdate, ProductModel[] path)
        {
            // The manual-step baseline inspects the candidate path's package references. If it
            // reports no products, the original path is returned unchanged.
            var latestIntermediateProducts = manualStepBaseLineProvider.GetLatestManualProductsToInstall(path.Select(x => x.ToPackageReference()));
            if (!latestIntermediateProducts.Any())
            {
                return path;
            }

            var intermediateProductsToUpdate = latestIntermediateProducts.Select(x => new ProductUpdateDefinition(x.Name, x.Version));

            var intermediatePath = productUpgradePathProvider.GetShortestUpdatePathForProducts(intermediateProductsToUpdate, currentSetupInfo, new string[0], options.CancellationToken);
            // Only the product and bundle entries of the intermediate path are added to the setup.
            // This must happen before the next call, so that the remaining path starts from the
            // environment after the intermediate steps.
            currentSetupInfo.AddProducts(intermediatePath.Where(x => x.Type.IsProductOrBundle()).ToList());

            var remainingPath = productUpgradePathProvider.GetShortestUpdatePathForProducts(productsToUpdate, currentSetupInfo, new string[0], options.CancellationToken);

            // Union keeps the intermediate steps first and drops later duplicates under
            // ProductModel's equality. A step that appears in both paths therefore stays in its
            // intermediate position.
            return intermediatePath.Union(remainingPath).ToArray();
        }

        private WebPuaCurrentSetupInfo CreateCurrentSetupInfo(WebPuaUpdateOptions options, IProductCatalogQueryProviderFactory productCatalogQueryProviderFactory, IRequirementsProvider requirementsProvider)
        {
            var currentSetupInfo = new WebPuaCurrentSetupInfo(this.productCatalogProvider, productCatalogQueryProviderFactory, requirementsProvider);
            // Setup reads the options before the object is handed to any provider.
            currentSetupInfo.Setup(options);

            return currentSetupInfo;
        }

        private FilteredProductCatalogProvider CreateFilteredProductCatalogProvider(ICurrentSetupInfo currentSetupInfo, IProductStageFilter productStageFilter, IOptions options, IRequirementsProvider requirementsProvider, Func<Type, ILogger> loggerFactory, IOfflineContentProvider offlineContent, IServerRoleProvider serverRoleProvider)
        {
            // A new ProductCatalogQueryProviderFactory is created here rather than reusing the one
            // built in Calculate. The package provider and requirements injector are also created
            // fresh on each call.
            return new FilteredProductCatalogProvider(this.refreshService, this.productCatalogProvider, new ProductCatalogQueryProviderFactory(), new WebPuaPackagesProvider(), new ProductCatalogRequirementsInjector(), currentSetupInfo, productStageFilter, new ProductCatalogRequirementsFilter(options, loggerFactory), requirementsProvider, offlineContent, serverRoleProvider);
        }

        private ProductUpgradePathProvider CreateProductUpgradePathProvider(WebPuaUpdateOptions options, IProductCatalogQueryProviderFactory productCatalogQueryProviderFactory, ICurrentSetupInfo currentSetupInfo, IRequirementsProvider requirementsProvider, IProductModelProvider productModelProvider)
        {
            // Offline content, server role and database catalog are supplied by Fake
            // implementations, and options use a default WebPuaOptions.
            var productStageFilter = new WebPuaProductStageFilter();
            var webPuaOptions = new WebPuaOptions();
            var loggerFactory = GetLoggerFactory(options.UseLogging);
            var offlineContentProvider = new FakeOfflineContentProvider();
            var serverRoleProvider = new FakeServerRoleProvider();
            var databaseProductCatalogProvider = new FakeDatabaseProductCatalogProvider();

            var filteredProductCatalogProvider = this.CreateFilteredProductCatalogProvider(currentSetupInfo, productStageFilter, webPuaOptions, requirementsProvider, loggerFactory, offlineContentProvider, serverRoleProvider);

            // This single compatibility checker is shared by the incompatible-product provider,
            // the newest-requirement provider and the path provider, so they all use the same
            // compatibility decisions.
            var productCompatibilityChecker = new ProductsCompatibilityChecker(this.refreshService, requirementsProvider, filteredProductCatalogProvider, productCatalogQueryProviderFactory);
            var incompatibleProductModelProvider = new IncompatibleProductModelProvider(productCompatibilityChecker);
            var pathCalculationConditionFactory = new PathCalculationConditionFactory(CreatePathCalculationConditions(incompatibleProductModelProvider, loggerFactory));
            var requirementProvider = new NewestRequirementProvider(productCompatibilityChecker);
            var multiStepUpdateChecker = new MultiStepUpdateChecker();

            return new ProductUpgradePathProvider(
                this.refreshService,
                filteredProductCatalogProvider,
                productCatalogQueryProviderFactory,
                loggerFactory,
                new WebPuaUpgradePathResolverDiagnosticConfig(),
                pathCalculationConditionFactory,
                productModelProvider,
                productCompatibilityChecker,
                incompatibleProductModelProvider,
                productStageFilter,
                requirementProvider,
                multiStepUpdateChecker,
                requirementsProvider,
                databaseProductCatalogProvider);
        }

        private static IPathCalculationCondition[] CreatePathCalculationConditions(IIncompatibleProductModelProvider incompatibleProductModelProvider, Func<Type, ILogger> loggerFactory)
        {
            var webPuaTranslator = new WebPuaTranslator();

            // Three conditions are registered: source environment, target environment and OS
            // downgrade. DbDowngradePathCalculationCondition and DowngradePathCalculationCondition
            // are not in this list.
            return new IPathCalculationCondition[] 
            {
                new SourceEnvironmentIncompatiblePathCalculationCondition(incompatibleProductModelProvider, webPuaTranslator),
                new TargetEnvironmentIncompatiblePathCalculationCondition(incompatibleProductModelProvider, webPuaTranslator, loggerFactory),
                new OsDowngradePathCalculationCondition(),
            };
        }

        private static Func<Type, ILogger> GetLoggerFactory(bool useLogging)
        {
            // The returned function captures useLogging. Each call creates a new adapter, and when
            // logging is off it returns a DevNullLogAdapter whatever the type.
            return (type) =>
            {
                if (!useLogging)
                {
                    return new DevNullLogAdapter();
                }

                return new ValteMexLogAdapter(type);
            };
        }
    }

    /// <summary>
    /// For internal use only.
    /// </summary>
    internal class WebPuaUpgradePathResolverDiagnosticConfig : IUpgradePathResolverDiagnosticConfig
    {
        /// <summary>
        /// Both diagnostic switches are fixed to false, so debug diagnostics and the
        /// cross-compatibility check are off for this resolver.
        /// </summary>
        public bool IsDebugEnabled => false;

        public bool EnableCrossCompatibilityCheck => false;
    }
}
