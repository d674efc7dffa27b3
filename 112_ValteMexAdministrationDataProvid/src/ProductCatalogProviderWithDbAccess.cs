/*
 * Reads the product catalog stored in the database, and seeds the database from the cached catalog
 * when it holds none. A reader that is uninstalling, or is not a scalability engine, queries the
 * database directly, using the product version found in the registry as the key. A scalability
 * engine instead asks the main poller through a WCF service proxy. Storing is skipped on
 * scalability engines; otherwise it takes the cached catalog from the persisted provider, together
 * with a product stage derived from the installer version registry store. Failures are logged as
 * warnings and become a null result or a skipped store, except a message security failure from the
 * main poller, which is rethrown.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Security;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel.Exceptions;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Registry;

namespace ValteMex.Administration.DataProviders
{
    public class ProductCatalogProviderWithDbAccess : IProductCatalogProviderWithDbAccess
    {
        private readonly ISwAdminInternalProxyFactoryWrapper adminInternalProxyFactory;
        private readonly IMainPollerHostNameProvider mainPollerHostNameProvider;
        private readonly IDatabaseProductCatalogProvider databaseProductCatalogProvider;
        private readonly IPersistedProductCatalogProvider persistedProductCatalogProvider;
        private readonly IInstallerVersionRegistryStore installerVersionRegistryStore;
        private readonly IServerRoleProvider serverRoleProvider;
        private readonly IOptions options;
        private readonly ILogger logger;
        private readonly ITranslator translator;
        private readonly IRegistryProvider registryProvider;
        private readonly IInstallationSession installationSession;

        public ProductCatalogProviderWithDbAccess(
            ISwAdminInternalProxyFactoryWrapper adminInternalProxyFactory,
            IMainPollerHostNameProvider mainPollerHostNameProvider,
            IDatabaseProductCatalogProvider databaseProductCatalogProvider,
            IPersistedProductCatalogProvider persistedProductCatalogProvider,
            IInstallerVersionRegistryStore installerVersionRegistryStore,
            IServerRoleProvider serverRoleProvider,
            IOptions options,
            ITranslator translator,
            IRegistryProvider registryProvider,
            IInstallationSession installationSession,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(adminInternalProxyFactory, nameof(adminInternalProxyFactory));
            Require.NotNull(mainPollerHostNameProvider, nameof(mainPollerHostNameProvider));
            Require.NotNull(databaseProductCatalogProvider, nameof(databaseProductCatalogProvider));
            Require.NotNull(persistedProductCatalogProvider, nameof(persistedProductCatalogProvider));
            Require.NotNull(installerVersionRegistryStore, nameof(installerVersionRegistryStore));
            Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));
            Require.NotNull(options, nameof(options));
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(registryProvider, nameof(registryProvider));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.adminInternalProxyFactory = adminInternalProxyFactory;
            this.mainPollerHostNameProvider = mainPollerHostNameProvider;
            this.databaseProductCatalogProvider = databaseProductCatalogProvider;
            this.persistedProductCatalogProvider = persistedProductCatalogProvider;
            this.installerVersionRegistryStore = installerVersionRegistryStore;
            this.serverRoleProvider = serverRoleProvider;
            this.options = options;
            this.translator = translator;
            this.registryProvider = registryProvider;
            this.installationSession = installationSession;
            logger = loggerFactory(GetType());
        }

        public ProductCatalogModel GetProductCatalogModel()
        {
            // Uninstall forces the direct database path even on a scalability engine. The role
            // here comes from the server role provider, while StoreProductCatalogToDatabase reads
            // the role from the installation session.
            return options.Uninstall || !serverRoleProvider.InstallationRole.IsScalabilityEngine
                ? GetProductCatalogDirectlyFromDb()
                : GetInstalledProductCatalogFromMainPoller();
        }

        public void StoreProductCatalogToDatabase()
        {
            if (installationSession.InstallationRole.IsScalabilityEngine)
            {
                logger.Info("Skipping storing Product Catalog to database from scalability engine SWA");
                return;
            }

            ProductCatalogModel productCatalog = null;
            try
            {
                // Null here means either that there is no catalog for the registry version or that
                // the read failed, because GetProductCatalogDirectlyFromDb logs and swallows
                // errors. Both cases go on to store the cached catalog.
                var productCatalogFromDb = GetProductCatalogDirectlyFromDb();
                if (productCatalogFromDb != null)
                {
                    logger.Info($"Cached Product Catalog with {productCatalogFromDb.Version} version is already saved in database");
                    return;
                }
                
                // Throws InvalidOperationException when no cached catalog can be read. The catch
                // below logs it as a warning, and nothing is stored.
                productCatalog = persistedProductCatalogProvider.GetProductCatalogModel();

                // The catalog's own Version is passed as the version to store under and is also
                // the value compared with the latest installer version.
                var productStage = GetProductStageForVersion(productCatalog, installerVersionRegistryStore);
                databaseProductCatalogProvider.StoreProductCatalog(productCatalog.Version, productCatalog, productStage);
            }
            catch (Exception e)
            {
                logger.Warn($"Failed to store Product Catalog to database. {e.Message}");
            }
        }

        private string GetProductStageForVersion(ProductCatalogModel productCatalog,
            IInstallerVersionRegistryStore installerVersionRegistryStore)
        {
            var latestInstallerVersion = installerVersionRegistryStore.GetLatestInstallerVersion();
            // When the latest installer version equals the catalog's version, that installer's
            // recorded stage is used; any other catalog is labelled RTM.
            if (latestInstallerVersion == productCatalog.Version)
            {
                return installerVersionRegistryStore.GetLatestInstallerProductStage();
            }

            return ReleaseManagement.Model.ProductStage.Rtm.ToString();
        }

        private ProductCatalogModel GetInstalledProductCatalogFromMainPoller()
        {
            try
            {
                // The proxy is disposed as soon as the call returns or throws.
                using (var proxy = GetProductCatalogProviderServiceProxy())
                {
                    return proxy.GetProductCatalogFromDb();
                }
            }
            catch (MessageSecurityException)
            {
                // The exception is built from the translator and the main poller's host name.
                // Every other error is logged and yields null.
                throw VersionSecurityException.CreateException(translator, mainPollerHostNameProvider.GetMainPollerHostName());
            }
            catch (Exception e)
            {
                logger.Warn($"Unable to retrieve product catalog from DB. {e.Message}");
                return null;
            }
        }

        private ProductCatalogModel GetProductCatalogDirectlyFromDb()
        {
            try
            {
                string version = GetObservabilityVersionFromRegistry();
                if (string.IsNullOrEmpty(version))
                {
                    return null;
                }
                // Example: registry version "2020.2.1" becomes "202021" and then 202021L, the key
                // passed to the database provider. A value that is not all digits once the dots
                // are removed throws and is caught below.
                long longVersion = long.Parse(version.Replace(".", ""));
                return databaseProductCatalogProvider.GetProductCatalogModel(longVersion);
            }
            catch (Exception e)
            {
                logger.Warn($"Unable to retrieve product catalog from DB. {e.Message}");
                return null;
            }
        }

        private string GetObservabilityVersionFromRegistry()
        {
            // A value that can't be read gives null, which callers treat as no catalog in the
            // database.
            if (!registryProvider.TryGetValueAsString(
                    RegistryKeys.CoreReg64Path,
                    "Version",
                    out var observabilityVersion,
                    true))
            {
                return null;
            }

            return observabilityVersion;
        }

        private IProductCatalogProviderServiceProxy GetProductCatalogProviderServiceProxy()
        {
            return adminInternalProxyFactory.CreateProductCatalogProviderServiceProxy();
        }
    }
}
