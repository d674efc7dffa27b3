/*
 * Registers the data-provider layer's services in a Castle Windsor container when Windsor runs
 * this installer. Most components go through the RegisterSingleton and RegisterTransient helpers.
 * The rest use Windsor's fluent Component.For API, because they need injected values, serve
 * several interfaces, pin an explicit dependency or must be marked default. Host maps are read
 * from the application settings once, during Install, and handed to the components that take them
 * by constructor parameter name. The constructor flag chooses which product catalog and recovery
 * providers are registered, so the administration service gets a different set of components from
 * other hosts.
 */
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using Microsoft.IO;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel.Proxy;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.Recovery;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders.Bundles;
using ValteMex.Administration.DataProviders.Common;
using ValteMex.Administration.DataProviders.EvaluationLead;
using ValteMex.Administration.DataProviders.EvaluationLead.Registration;
using ValteMex.Administration.DataProviders.Recovery;
using ValteMex.Administration.DataProviders.Refresh;
using ValteMex.Administration.DataProviders.Session;
using ValteMex.Administration.DataProviders.SqlClient;
using ValteMex.Administration.DataProviders.WebApi;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.ProductCatalog.Model.Metadata;
using ValteMex.Administration.Utils.Registry;
using ValteMex.ReleaseManagement.Model;
using SystemInterface.IO;
using SystemWrapper.IO;
using System;
using System.Configuration;
using System.Linq;

namespace ValteMex.Administration.DataProviders
{
    public class DataProvidersInstallers : IWindsorInstaller
    {
        /// <summary>
        /// Set by whoever creates the installer and fixed for its lifetime; it only decides the
        /// branch at the catalog and recovery registrations.
        /// </summary>
        private readonly bool isAdministrationService;

        public DataProvidersInstallers(bool isAdministrationService)
            => this.isAdministrationService = isAdministrationService;

        /// <summary>
        /// Registration order matters only where a service is registered more than once. In that
        /// case Windsor resolves the first registration unless a later one is marked IsDefault.
        /// Dependencies are resolved lazily, so the order does not matter for ordinary constructor
        /// injection.
        /// </summary>
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            container.RegisterSingleton<IRefreshService, RefreshService>();
            container.RegisterTransient<IPatchFinder, PatchFinder>();
            container.RegisterTransient<IStageAdjuster, StageAdjuster>();
            container.RegisterTransient<IConfigurationWizardProvider, ConfigurationWizardProvider>();
            container.RegisterTransient<IUserPermissionsProvider, UserPermissionsProvider>();
            container.RegisterTransient<IProductCatalogRequirementsInjector, ProductCatalogRequirementsInjector>();
            container.RegisterSingleton<IProductModelProvider, ProductModelProviderFromProductCatalog>();
            container.RegisterSingleton<RecyclableMemoryStreamManager, RecyclableMemoryStreamManager>();
            InstallSystemWrappers(container);

            container.RegisterTransient<IMainPollerProductCatalogProvider, WebApiBasedProductCatalogProvider>();
            container.RegisterTransient<IPersistedProductCatalogProvider, PersistedProductCatalogProvider>();
            container.RegisterTransient<IScalabilityEngineProductCatalogProvider, ScalabilityEngineProductCatalogProvider>();
            container.RegisterTransient<IProductCatalogProviderWithDbAccess, ProductCatalogProviderWithDbAccess>();
            container.RegisterTransient<IProductCatalogProviderWithMetadataFactory, ProductCatalogProviderWithMetadataFactory>();
            container.RegisterTransient<IProductCatalogProviderWithDbAccessFactory, ProductCatalogProviderWithDbAccessFactory>();

            container.RegisterSingleton<IProductCatalogLogger, ProductCatalogLogger>();
            container.RegisterSingleton<IProxyDataStore, WebProxyDataStore>();
            container.RegisterTransient<IProxyProvider, WebProxyProvider>();
            container.RegisterTransient<IPackageVersionParser, PackageVersionParser>();
            container.RegisterTransient<IProductCatalogQueryProviderFactory, ProductCatalogQueryProviderFactory>();
            container.RegisterSingleton<IUnfilteredCatalogPackagesProvider, UnfilteredCatalogPackagesProvider>();
            container.RegisterSingleton<IFilteredCatalogPackagesProvider, FilteredCatalogPackagesProvider>();
            container.RegisterTransient<IProductStageFilter, ProductStageFilter>();
            container.RegisterTransient<IProductCatalogRequirementsFilter, ProductCatalogRequirementsFilter>();
            container.RegisterSingleton<IInstallerVersionRegistryStore, InstallerVersionRegistryStore>();
            container.RegisterTransient<IInstallerMetadataProviderForSwa, InstallerMetadataProviderForSwa>();

            container.RegisterTransient<IInstallationSessionRepository, InstallationSessionRepository>();
            container.RegisterTransient<IEvaluationLeadInfoDatabaseRepository, EvaluationLeadInfoDatabaseRepository>();
            container.RegisterTransient<IWebSettingsDatabaseRepository, WebSettingsDatabaseRepository>();
            container.RegisterTransient<IEvaluationLeadInfoFileRepository, EvaluationLeadInfoFileRepository>();
            container.RegisterTransient<IEvaluationLeadInfoHandler, EvaluationLeadInfoHandler>();
            container.RegisterTransient<IEvaluationLeadInfoMessageDatabaseRepository, EvaluationLeadInfoMessageDatabaseRepository>();

            container.RegisterSingleton<IOfflineContentProvider, OfflineContentProvider>();
            container.RegisterTransient<ISqlDatabase, SqlDatabase>();
            container.RegisterTransient<IWebApiCommunicationHandler, WebApiCommunicationHandler>();

            container.RegisterTransient<IInstallationSessionValuesRepository, InstallationSessionValuesRepository>();
            container.RegisterTransient<IUnitOfWork, UnitOfWork>();
            container.RegisterTransient<IInternetConnectionChecker, InternetConnectionChecker>();
            container.RegisterTransient<IUnitOfWorkFactory, UnitOfWorkFactory>();

            container.RegisterSingleton<IHaRegistryValueChecker, HaRegistryValueChecker>();

            container.RegisterTransient<IConsoleQuestion, ConsoleQuestion>();

            container.RegisterTransient<IOrionRepository, OrionRepository>();

            // Collects every appSettings entry whose key contains ProductCatalogWebApiHost into a
            // key-to-value map, matching case-sensitively. For example, keys
            // ProductCatalogWebApiHost.Release and Other give a one-entry map keyed by
            // ProductCatalogWebApiHost.Release. AllKeys holds distinct keys, so ToDictionary does
            // not hit duplicates, and with no matching key the map is empty. It is built once
            // here, so later edits to the settings are not seen.
            var productCatalogWebApiHosts = ConfigurationManager.AppSettings.AllKeys
                .Where(k => k.Contains("ProductCatalogWebApiHost"))
                .ToDictionary(k => k, v => ConfigurationManager.AppSettings[v]);

            // The same map object goes to the stage provider and to the settings component below.
            // OnValue binds it by the parameter name productCatalogWebApiHosts, so renaming that
            // constructor parameter breaks the binding.
            container.Register(Component.For<ICatalogStageProvider>()
                .ImplementedBy<CatalogStageProvider>()
                .DependsOn(Dependency.OnValue("productCatalogWebApiHosts", productCatalogWebApiHosts))
                .LifestyleSingleton());

            container.Register(Component.For<IWebApiProductCatalogProviderSettings>()
                .ImplementedBy<WebApiProductCatalogProviderSettings>()
                .DependsOn(Dependency.OnValue("productCatalogWebApiHosts", productCatalogWebApiHosts))
                .LifestyleTransient());

            // Supplies the static HttpProxySettings.Instance for the IHttpProxySettings dependency
            // rather than resolving that type from the container.
            container.Register(Component.For<IRequestFactory>()
                .ImplementedBy<HttpRequestFactory>()
                .DependsOn(Dependency.OnValue<Orion.Core.Common.Configuration.IHttpProxySettings>(Orion.Core.Common.Configuration.HttpProxySettings.Instance))
                .LifestyleTransient());

            // Built the same way as the catalog map, but matching keys that contain
            // RegistrationWebApi, and bound to the registrationWebApiHosts parameter.
            var registrationWebApiHosts = ConfigurationManager.AppSettings.AllKeys
                .Where(k => k.Contains("RegistrationWebApi"))
                .ToDictionary(k => k, v => ConfigurationManager.AppSettings[v]);

            container.Register(Component.For<IRegistrationWebApiSettingsProvider>()
                .ImplementedBy<RegistrationWebApiSettingsProvider>()
                .DependsOn(Dependency.OnValue("registrationWebApiHosts", registrationWebApiHosts))
                .LifestyleSingleton());

            // The administration service gets the catalog file watcher, a JSON-access wrapper over
            // the caching catalog provider, and FakeRecoveryDataProvider as a transient component.
            if (isAdministrationService)
            {
                container.RegisterSingleton<IProductCatalogFileWatcher, ProductCatalogFileWatcher>();
                // One singleton component serves both IProductCatalogProvider and
                // ICatalogCacheInvalidator, so invalidating through one interface acts on the same
                // instance resolved through the other.
                container.Register(Component.For<IProductCatalogProvider, ICatalogCacheInvalidator>()
                    .ImplementedBy<CachingProductCatalogProvider>()
                    .LifestyleSingleton()
                    .IsDefault());
                container.RegisterTransient<IProductCatalogProviderWithJsonAccessWrapperFactory, ProductCatalogProviderWithJsonAccessWrapperFactory>();
                // The wrapper also claims IProductCatalogProvider as default. OnComponent pins its
                // own inner IProductCatalogProvider to the component named after
                // CachingProductCatalogProvider, which is the name Windsor gives the registration
                // above, so the wrapper receives the caching provider and not itself.
                container.Register(Component.For<IProductCatalogProviderWithJsonAccess, IProductCatalogProvider>()
                    .ImplementedBy<ProductCatalogProviderWithJsonAccessWrapper>()
                    .DependsOn(Dependency.OnComponent<IProductCatalogProvider, CachingProductCatalogProvider>())
                    .LifestyleSingleton()
                    .IsDefault());
                container.RegisterTransient<IRecoveryDataProvider, FakeRecoveryDataProvider>();
            }
            else
            {
                // Other hosts get the caching provider as the default IProductCatalogProvider
                // without the JSON wrapper, and the RecoveryDataProvider as a singleton.
                container.Register(Component.For<IProductCatalogProvider, ICatalogCacheInvalidator>()
                    .ImplementedBy<CachingProductCatalogProvider>()
                    .LifestyleSingleton()
                    .IsDefault());

                container.RegisterSingleton<IRecoveryDataProvider, RecoveryDataProvider>();
            }

            container.RegisterTransient<IInstallationRecoveryDataCollector, InstallationRecoveryDataCollector>();
            container.RegisterTransient<IConfigurationBackupHandler, ConfigurationBackupHandler>();
            // Registered as a singleton with the fluent API, so every resolution shares one
            // writer.
            container.Register(Component.For<IInstallationRecoveryDataWriter>()
                .ImplementedBy<InstallationRecoveryDataWriter>()
                .LifestyleSingleton());

            // IsDefault keeps FilteredProductCatalogProvider as the resolved
            // IFilteredProductCatalogProvider even if another component registers that service.
            container.Register(Component.For<IFilteredProductCatalogProvider>().ImplementedBy<FilteredProductCatalogProvider>().LifestyleSingleton().IsDefault());
            container.RegisterSingleton<ICustomPackagesVersionsProvider, CustomPackagesVersionsProvider>();
            container.RegisterTransient<ICustomPackagesProvider, CustomPackagesProvider>();
            container.RegisterTransient<IInstalledFeaturesStore, InstalledFeaturesStore>();
            container.RegisterTransient<IEvaluationLeadRegistrationFormRegistryProvider, EvaluationLeadRegistrationFormRegistryProvider>();
            container.RegisterSingleton<IModuleIdsExtractor, ModuleIdsExtractor>();
            // Registers a delegate factory through Windsor's typed factory facility. Each call to
            // the Func resolves an IStreamReader from the container and passes the string argument
            // into its construction.
            container.Register(Component.For<Func<string, IStreamReader>>().AsFactory());
            container.RegisterSingleton<IMetadataAccessor, MetadataAccessor>();
            container.RegisterSingleton<IAutoUpdateInstallationSession, AutoUpdateInstallationSession>();
            container.RegisterSingleton<IProductCatalogWriter, ProductCatalogWriter>();
            container.RegisterSingleton<IProductCatalogRefreshService, ProductCatalogRefreshService>();
            container.RegisterTransient<IPackagesRelationChecker, PackagesRelationChecker>();
            container.RegisterTransient<IBundleModulesFilter, BundleModulesFilter>();
            container.RegisterSingleton<ITimeMachineFilter, TimeMachineFilter>();
            container.RegisterTransient<IBrandingVersionProvider, BrandingVersionProvider>();
        }

        /// <summary>
        /// Groups the stream writer and persistence wrappers. Install calls it before the catalog
        /// providers are registered, which has no effect on how their dependencies resolve.
        /// </summary>
        private void InstallSystemWrappers(IWindsorContainer container)
        {
            container.RegisterTransient<IDisposableStreamWriter, StreamWriterWrapper>();
            container.RegisterTransient<IPersistenceDirectoryProvider, PersistenceDirectoryProvider>();
            container.RegisterTransient<IPersistenceProvider, PersistenceProvider>();
        }
    }
}
