/*
 * Chooses which product catalog provider to hand out at the moment Create is called. Scalability
 * engine installations get the scalability engine provider. Other installations get the main
 * poller provider unless an offline bundle is detected, in which case they get the persisted
 * provider. The three providers arrive as factory delegates, so the constructor only stores them
 * and each Create call invokes exactly one. The role and offline checks are read on every call
 * rather than cached.
 */
using System;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.DataProviders
{
    public class ProductCatalogProviderWithMetadataFactory : IProductCatalogProviderWithMetadataFactory
    {
        private readonly IServerRoleProvider serverRoleProvider;
        private readonly IOfflineBundleDetector offlineBundleDetector;

        public ProductCatalogProviderWithMetadataFactory(IServerRoleProvider serverRoleProvider,
            IOfflineBundleDetector offlineBundleDetector,
            Func<WebApi.IMainPollerProductCatalogProvider> mainPollerProductCatalogProviderFactory,
            Func<IScalabilityEngineProductCatalogProvider> scalabilityEngineProductCatalogProviderFactory,
            Func<IPersistedProductCatalogProvider> persistedProductCatalogProviderFactory)
        {
            // All five dependencies are required, so a null argument fails here rather than later,
            // when Create would invoke a missing factory.
            Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));
            Require.NotNull(offlineBundleDetector, nameof(offlineBundleDetector));
            Require.NotNull(mainPollerProductCatalogProviderFactory, nameof(mainPollerProductCatalogProviderFactory));
            Require.NotNull(scalabilityEngineProductCatalogProviderFactory, nameof(scalabilityEngineProductCatalogProviderFactory));
            Require.NotNull(persistedProductCatalogProviderFactory, nameof(persistedProductCatalogProviderFactory));

            this.serverRoleProvider = serverRoleProvider;
            this.offlineBundleDetector = offlineBundleDetector;
            PersistedProductCatalogProviderFactory = persistedProductCatalogProviderFactory;
            MainPollerProductCatalogProviderFactory = mainPollerProductCatalogProviderFactory;
            ScalabilityEngineProductCatalogProviderFactory = scalabilityEngineProductCatalogProviderFactory;
        }

        private Func<WebApi.IMainPollerProductCatalogProvider> MainPollerProductCatalogProviderFactory { get; }
        private Func<IScalabilityEngineProductCatalogProvider> ScalabilityEngineProductCatalogProviderFactory { get; }
        private Func<IPersistedProductCatalogProvider> PersistedProductCatalogProviderFactory { get; }

        public IProductCatalogProviderWithMetadata Create()
        {
            // The role check comes first, so a scalability engine is never routed by the offline
            // bundle test, even when it runs from an offline bundle.
            if (serverRoleProvider.InstallationRole.IsScalabilityEngine)
            {
                return ScalabilityEngineProductCatalogProviderFactory();
            }

            // The test is negated: without an offline bundle the main poller provider is used, and
            // with one the persisted catalog provider is used.
            return !offlineBundleDetector.IsOfflineBundle()
                ? MainPollerProductCatalogProviderFactory()
                : PersistedProductCatalogProviderFactory();
        }
    }
}
