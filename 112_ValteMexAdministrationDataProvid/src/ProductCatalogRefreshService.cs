/*
 * Triggers a product catalog refresh through the shared refresh service, but only when a catalog
 * is already loaded. It then refreshes if the catalog the factory would now supply reports a
 * different data version, or if the installation is an upgrade. When no catalog is loaded, nothing
 * happens. Each version comparison builds a provider through the factory and reads its version
 * metadata.
 */
using System;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.WebApi;

namespace ValteMex.Administration.DataProviders
{
    public class ProductCatalogRefreshService: IProductCatalogRefreshService
    {
        private readonly IRefreshService refreshService;
        private readonly IProductCatalogProviderWithMetadataFactory productCatalogProviderWithMetadataFactory;
        private readonly IProductCatalogProvider currentProductCatalogProvider;
        private readonly IInstallationSession session;
        private readonly ILogger logger;

        public ProductCatalogRefreshService(IRefreshService refreshService,
            IProductCatalogProviderWithMetadataFactory productCatalogProviderWithMetadataFactory,
            IProductCatalogProvider currentProductCatalogProvider,
            IInstallationSession session,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(refreshService, nameof(refreshService));
            Require.NotNull(productCatalogProviderWithMetadataFactory, nameof(productCatalogProviderWithMetadataFactory));
            Require.NotNull(currentProductCatalogProvider, nameof(currentProductCatalogProvider));
            Require.NotNull(session, nameof(session));

            this.refreshService = refreshService;
            this.productCatalogProviderWithMetadataFactory = productCatalogProviderWithMetadataFactory;
            this.currentProductCatalogProvider = currentProductCatalogProvider;
            this.session = session;
            // The logger is named after the runtime type, so a subclass logs under its own name.
            logger = loggerFactory(GetType());
        }

        public void Refresh()
        {
            // The order of the checks matters. IsLoaded is checked first, so no provider is
            // created for the comparison while nothing is loaded. When a different version is
            // found, the upgrade check is skipped. An upgrade refreshes even when the versions are
            // equal.
            if (currentProductCatalogProvider.IsLoaded && (IsDifferentVersionAvailable() || session.InstallationWorkflowType == InstallationWorkflow.Upgrade))
            {
                refreshService.Refresh(RefreshType.ProductCatalog);
                // Logged after the refresh call, so a refresh that throws leaves no debug line.
                logger.Debug("Refresh Product Catalog");
            }
        }

        private bool IsDifferentVersionAvailable()
        {
            int versionFromCurrentProductCatalog = currentProductCatalogProvider.GetVersion();
            // Asks the factory for a provider each time, so the comparison follows the current
            // server role and offline bundle state.
            int versionFromRequestedProductCatalog = productCatalogProviderWithMetadataFactory.Create().GetProductCatalogVersion().DataVersion;

            return versionFromCurrentProductCatalog.ToVersion() != versionFromRequestedProductCatalog.ToVersion();
        }
    }
}
