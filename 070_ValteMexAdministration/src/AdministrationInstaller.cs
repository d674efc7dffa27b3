/*
 * Registers the administration host's components in a Castle Windsor container. Install adds them
 * in groups (service control, OWIN, scheduling, auto update, admin plugins, WCF services,
 * downloading, diagnostics and centralized upgrade). Each admin plugin gets two named components:
 * the plugin type itself, and a singleton IAdminPluginFactory that holds the plugin's full type
 * name, a requires-Orion flag and a delegate that resolves the plugin from the kernel. The two
 * constructor flags choose the bool handed to OWINStartup and whether Web API controllers and the
 * console reporters are added, and an app setting decides whether the active diagnostics
 * components are registered at all.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ValteMex.Administration.ActiveDiagnostics;
using ValteMex.Administration.ActiveDiagnostics.WCF;
using ValteMex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.ActiveDiagnosticsService;
using ValteMex.Administration.ActiveDiagnosticsService.Contract;
using ValteMex.Administration.AdminService;
using ValteMex.Administration.AdminService.WCF;
using ValteMex.Administration.CentralizedUpgrade;
using ValteMex.Administration.CentralizedUpgrade.Redirection;
using ValteMex.Administration.CentralizedUpgrade.WCF;
using ValteMex.Administration.CentralizedUpgrade.WebApi;
using ValteMex.Administration.CentralizedUpgrade.WebApi.ActionFilters;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Common.Wrappers;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Contract.ServiceManager;
using ValteMex.Administration.Contract.ServiceManager.WCF;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Contract.WCF;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.DataProviders.VersionData;
using ValteMex.Administration.DiagnosticsService;
using ValteMex.Administration.DiagnosticsService.Contract;
using ValteMex.Administration.Download;
using ValteMex.Administration.Download.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Installer.Silent.Reporters;
using ValteMex.Administration.Installer.Utils;
using ValteMex.Administration.Installer.WCF;
using ValteMex.Administration.InstalledProducts;
using ValteMex.Administration.InstalledProducts.WCF;
using ValteMex.Administration.Licensing;
using ValteMex.Administration.Notifications;
using ValteMex.Administration.Orion;
using ValteMex.Administration.Orion.WCF;
using ValteMex.Administration.Orion.WebsiteMaintenance;
using ValteMex.Administration.OWIN;
using ValteMex.Administration.ProductCatalog;
using ValteMex.Administration.ProductCatalog.WCF;
using ValteMex.Administration.Registration;
using ValteMex.Administration.ServiceManager;
using ValteMex.Administration.ServiceManager.ServiceProviders;
using ValteMex.Administration.ServiceManager.WCF;
using ValteMex.Administration.Update;
using ValteMex.Administration.UpdateState;
using ValteMex.Administration.UpdateState.WCF;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Helpers;
using ValteMex.Administration.Utils.Scheduling;
using ValteMex.Administration.Utils.System;
using ValteMex.Administration.Utils.System.Management;
using ValteMex.Administration.Utils.Update;
using ValteMex.Administration.WindowsServices;
using ValteMex.Administration.UpdatePathResolver;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Security;
using SystemInterface.Reflection;
using SystemWrapper.Reflection;

namespace ValteMex.Administration
{
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    public class AdministrationInstaller : IWindsorInstaller
    {
        /// <summary>
        /// Name template for the plugin component itself, where {0} is the plugin's Type.FullName;
        /// for a type whose full name is "A.B.FooPlugin" the component is named
        /// "IAdminPlugin_A.B.FooPlugin". Windsor rejects a second component with the same name, so
        /// each plugin type can be registered through RegisterAdminPlugin only once.
        /// </summary>
        private const string AdminPluginTemlate = "IAdminPlugin_{0}";
        /// <summary>
        /// Name template for the plugin's factory component, formatted with the same full type
        /// name, so "A.B.FooPlugin" gives "IAdminPluginFactory_of_A.B.FooPlugin"; it keeps the many
        /// IAdminPluginFactory registrations apart inside the container.
        /// </summary>
        private const string AdminPluginFactoryTemlate = "IAdminPluginFactory_of_{0}";

        /// <summary>
        /// When true, Install skips the Web API controllers and the diagnostics, download,
        /// installation and auto-update reporters at its end.
        /// </summary>
        private readonly bool isSilentMode;
        /// <summary>
        /// Used only as the bool constructor argument of OWINStartup.
        /// </summary>
        private readonly bool isAdminService;

        /// <summary>
        /// Only stores the two flags; nothing is registered until Windsor calls Install.
        /// </summary>
        public AdministrationInstaller(bool isSilentMode, bool isAdminService)
        {
            this.isSilentMode = isSilentMode;
            this.isAdminService = isAdminService;
        }

        /// <summary>
        /// Windsor resolves dependencies when a component is requested, not when it is registered,
        /// so the order of these groups does not decide which component gets which dependency.
        /// Where one service type has more than one registration, Windsor treats the first
        /// registration as the default.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            //Windows Service Manager
            container.RegisterSingleton<IOrionServiceDisabler, OrionServiceDisabler>();
            // The factory is transient, so each component that depends on it is given its own
            // instance.
            container.RegisterTransient<IServiceRestartControllerFactory, ServiceRestartControllerFactory>();

            // The type is fully qualified because, inside namespace ValteMex.Administration, the
            // bare name ServiceManager would bind to the namespace
            // ValteMex.Administration.ServiceManager rather than to the class.
            container.RegisterSingleton<IServiceManager, Administration.ServiceManager.ServiceManager>();
            container.RegisterSingleton<IWebSiteProvider, WebSiteProvider>();
            container.RegisterSingleton<IWindowsServiceProvider, WindowsServiceProvider>();
            container.RegisterSingleton<IWindowsServiceController, WindowsServiceController>();
            container.RegisterSingleton<IServiceControllerFactory, ServiceControllerFactory>();
            container.RegisterSingleton<IManagementObjectFactory, ManagementObjectFactory>();
            container.RegisterTransient<IOrionServiceStatusChecker, OrionServiceStatusChecker>();

            //OWIN
            container.RegisterSingleton<IOWINStartup, OWINStartup>(Dependency.OnValue(typeof(bool), isAdminService));
            // The OWIN service is registered as an admin plugin with the same two-name scheme as
            // the others, but through its own method, because it is also exposed as IOwinService.
            RegisterOwinService(container, false);
            container.RegisterSingleton<IOwinStarter, OwinStarter>();

            //Authentication for swa
            container.RegisterSingleton<ICentralizedUpgradeAuthenticationState, CentralizedUpgradeAuthenticationState>();
            // The authentication state above is a single shared instance, while each consumer of
            // the coordinator gets a new coordinator.
            container.RegisterTransient<IServiceAuthenticationCoordinator, ServiceAuthenticationCoordinator>();

            // Scheduling
            container.RegisterTransient<IQuartz, QuartzWrapper>();

            //SWA Auto update
            RegisterSwaAutoUpdateServices(container);

            //ProductCatalog
            container.RegisterTransient<IProductCatalogChecker, ProductCatalogChecker>();

            //PreStaged files checking
            container.RegisterTransient<ICertificateHelperWrapper, CertificateHelperWrapper>();
            container.RegisterTransient<IPreStagedFilesUpdatesChecker, PreStagedFilesUpdatesChecker>();

            //Product Update checking
            container.RegisterTransient<IProductCatalogUpdateScheduler, ProductCatalogUpdateScheduler>();
            container.RegisterTransient<ITempCleaner, TempCleaner>();
            container.RegisterTransient<ITempCleanerScheduler, TempCleanerScheduler>();
            
            //Registration
            container.RegisterTransient<IEvaluationInformationScheduler, EvaluationInformationScheduler>();

            //Environment Overview
            container.RegisterTransient<IEnvironmentalOverview, EnvironmentalOverview>();
            container.RegisterTransient<IEnvironmentalOverviewScheduler, EnvironmentalOverviewScheduler>();

            // This adds only the catalog-based product model selector, which is registered as
            // transient.
            RegisterFalconFeaturesDependencies(container);

            //Plugins
            RegisterAdminPlugin<ServiceManagerPlugin>(container, true);
            RegisterAdminPlugin<AdminServicePlugin>(container, false);
            RegisterAdminPlugin<InstallerPlugin>(container, false);
            RegisterAdminPlugin<InstalledProductsProviderServicePlugin>(container, false);
            RegisterAdminPlugin<LicenseServicePlugin>(container, false);
            RegisterAdminPlugin<ProductCatalogProviderServicePlugin>(container, false);
            RegisterAdminPlugin<OrionSettingsServicePlugin>(container, false);
            RegisterAdminPlugin<UpdateStateServicePlugin>(container, false);
            RegisterAdminPlugin<InstallationSessionPlugin>(container, false);
            RegisterAdminPlugin<PreflightCheckServicePlugin>(container, false);
            // The four status report plugins are registered here among the other plugins, while
            // their services are registered later in the WCF group.
            RegisterCentralizedUpgradeStatusReportServicesPlugins(container);
            RegisterAdminPlugin<ActiveDiagnosticProviderServicePlugin>(container, false);
            RegisterAdminPlugin<DownloadServicePlugin>(container, false);
            RegisterAdminPlugin<DownloadControlServicePlugin>(container, false);
            RegisterAdminPlugin<AuthenticationServicePlugin>(container, false);
            RegisterAdminPlugin<InstallationRunnerServicePlugin>(container, false);
            RegisterAdminPlugin<ConfigurationServicePlugin>(container, false);
            RegisterAdminPlugin<UpdatesChecksSchedulerPlugin>(container, false);
            RegisterAdminPlugin<TempCleanerSchedulerPlugin>(container, false);
            RegisterAdminPlugin<ProductsProviderServicePlugin>(container, false);
            RegisterAdminPlugin<WebsiteMaintenancePlugin>(container, true);
            RegisterAdminPlugin<EvaluationInformationSchedulerPlugin>(container, false);
            RegisterAdminPlugin<UpgradeTerminationServicePlugin>(container, false);
            RegisterAdminPlugin<EnvironmentalOverviewSchedulerPlugin>(container, false);
            RegisterAdminPlugin<EnvironmentSettingsProviderServicePlugin>(container, false);
            RegisterAdminPlugin<VirsecManagerPlugin>(container, false);

            //Services
            container.RegisterSingleton<IServices, Services>();
            container.RegisterSingleton<IEngines, Engines>();
            container.RegisterSingleton<IWcfHelper, WcfHelper>();
            container.RegisterSingleton<IOrionServerDAL, OrionServerDAL>();
            container.RegisterSingleton<ISelfUpdater, SelfUpdater>();
            container.RegisterSingleton<IOrionEvents, OrionEvents>();
            container.RegisterSingleton<IStartupHelper, StartupHelper>();
            container.RegisterSingleton<IAdminServiceManagerService, AdminServiceManagerService>();
            container.RegisterSingleton<IAdminServiceManager, AdminServiceManager>();
            container.RegisterSingleton<IWcfEndpointHelper, WcfEndpointHelper>();
            container.RegisterSingleton<IServiceManagerService, ServiceManagerService>();
            container.RegisterSingleton<IFileTransferService, FileTransferService>();
            // The name "internal" gives this component a name of its own, so that it does not
            // clash with the next line, which registers the same implementation type
            // SwAdminProxyFactoryWrapper for a different service interface.
            container.RegisterSingleton<IAdminServiceManagerProxyFactoryWrapper, SwAdminProxyFactoryWrapper>("internal");
            container.RegisterSingleton<ISwAdminProxyFactoryWrapper, SwAdminProxyFactoryWrapper>();
            container.RegisterSingleton<ISwAdminInternalProxyFactoryWrapper, SwAdminInternalProxyFactoryWrapper>();

            //Centralized upgrade services and factories
            container.RegisterTransient<ICentralizedUpgradeTerminator, CentralizedUpgradeTerminator>();
            // InstallationStateStatusWatcher is the only type that Install registers for
            // IStateChangeAction.
            container.RegisterTransient<IStateChangeAction, InstallationStateStatusWatcher>();
            container.RegisterTransient<IDownloadTerminator, DownloadTerminator>();
            container.RegisterTransient<IPreflightChecksTerminator, PreflightChecksTerminator>();
            container.RegisterTransient<IPreflightCheckStarter, PreflightCheckStarter>();
            container.RegisterTransient<ICentralizedUpgradeStatusProvider, CentralizedUpgradeStatusProvider>();
            container.RegisterTransient<IPreflightActionsHandler, PreflightActionsHandler>();
            container.RegisterTransient<ICentralizedUpgradeServersProvider, CentralizedUpgradeServersProvider>();
            container.RegisterTransient<IPreflightCheckDataProvider, PreflightCheckDataProvider>();
            container.RegisterTransient<IOrionServersInfoProvider, OrionServersInfoProvider>();
            container.RegisterSingleton<IFalconArgumentsProvider, FalconArgumentsProvider>();
            container.RegisterTransient<IDatabasePermissionsValidator, DatabasePermissionsValidator>();

            // The active diagnostics registrations happen only when the app setting enables them.
            // The diagnostics, database credentials and connectivity registrations that follow are
            // always made.
            RegisterActiveDiagnosticsService(container);
            RegisterDiagnosticsService(container);
            RegisterDatabaseCredentialsService(container);
            RegisterConnectivityService(container);

            //WCF Services
            container.RegisterTransient<IProductCatalogProviderService, ProductCatalogProviderService>();
            container.RegisterTransient<IMainPollerInstalledProductsProvider, MainPollerInstalledProductsProvider>();
            container.RegisterSingleton<IInstalledProductsProviderService, InstalledProductsProviderService>();
            container.RegisterSingleton<IOrionSettingsService, OrionSettingsService>();
            container.RegisterSingleton<ILicenseService, LicenseService>();
            container.RegisterSingleton<IUpdateStateService, UpdateStateService>();
            container.RegisterTransient<IOipIdPersistanceProvider, OipIdPersistanceProvider>();
            container.RegisterTransient<IOipIdProvider, OipIdProvider>();
            container.RegisterSingleton<IProductsProviderService, ProductsProviderService>();
            container.RegisterSingleton<IEnvironmentSettingsProviderService, EnvironmentSettingsProviderService>();
            // This registers the services behind the four status report plugins added earlier in
            // the plugin list.
            RegisterCentralizedUpgradeStatusReportServices(container);
            container.RegisterSingleton<IUpgradeProcessTerminator, UpgradeProcessTerminator>();
            container.RegisterSingleton<IInstallationSessionService, InstallationSessionService>();
            container.RegisterSingleton<IPreflightCheckService, PreflightCheckService>();
            container.RegisterSingleton<IInstallationRunnerService, InstallationRunnerService>();
            container.RegisterSingleton<IConfigurationService, ConfigurationService>();
            container.RegisterSingleton<IUpgradeTerminationService, UpgradeTerminationService>();
            container.RegisterSingleton<IActiveDiagnosticProviderService, ActiveDiagnosticProviderService>();
            container.RegisterSingleton<IDownloadService, DownloadService>();
            container.RegisterSingleton<IDownloadControlService, DownloadControlService>();
            container.RegisterSingleton<IAuthenticationService, AuthenticationService>();

            //Downloading
            container.RegisterTransient<IDownloadObserverFactory, DownloadObserverFactory>();
            container.RegisterSingleton<IDownloadExecutorsRunner, DownloadExecutorsRunner>();
     
            //Falcon Runner
            container.RegisterTransient<IFalconSilentConfigurationBuilder, FalconSilentConfigurationBuilder>();
            container.RegisterTransient<IFalconSilentConfigurationBuilderFactory, FalconSilentConfigurationBuilderFactory>();

            //Attributes
            container.RegisterSingleton<System.Web.Http.Filters.IFilter, SessionExistsFilter>("SessionExistsFilter");

            //Long Running action 
            container.RegisterSingleton<ICentralizedUpgradeLongRunningAction, CentralizedUpgradeLongRunningAction>();
            
            //Centralized upgrade error provider
            container.RegisterTransient<IUpgradeErrorDetailsReporter, UpgradeErrorDetailsReporter>();
            container.RegisterTransient<IConnectionErrorDetailsProvider, ConnectionErrorDetailsProvider>();

            //Server Watchers
            container.RegisterSingleton<IServerStandbyStatusWatcher, ServerStandbyStatusWatcher>();

            //Keep Alive Watcher
            container.RegisterSingleton<IKeepAliveTimeoutHandler, KeepAliveTimeoutHandler>();

            //Notifications
            container.RegisterTransient<IOrionNotificationSender, OrionNotificationSender>();
            container.RegisterTransient<IServersInstalledModulesComparator, ServersInstalledModulesComparator>();

            //HTTP Client 
            container.RegisterSingleton<IHttpClientProvider, HttpClientProvider>();

            //Utils
            container.RegisterSingleton<PackageFileSystem, PackageFileSystem>();

            // Virsec
            container.RegisterSingleton<IVirsecCliWrapper, VirsecCliWrapper>();

            // The three helpers below each pair an admin plugin registration with the service it
            // goes with.
            RegisterEvaluationInformationServices(container);

            RegisterCentralizedUpgradeManagerService(container);

            RegisterRemoteServiceManagerService(container);

            // In silent mode Install still registers every service above, but adds no Web API
            // controllers and none of these four reporters. Any component that depends on a
            // reporter interface can then be resolved only if another installer supplies it.
            if (!isSilentMode)
            {
                //API Controllers for CU
                container.RegisterAllFromType<System.Web.Http.ApiController>(System.Reflection.Assembly.GetExecutingAssembly());
                
                // Services for others
                container.RegisterSingleton<IDiagnosticsReporter, ServiceDiagnosticsReporter>();
                container.RegisterSingleton<IServiceDownloadReporter, ServiceDownloadReporter>();          
                container.RegisterTransient<IInstallationReporter, InstallationReporter>();
                container.RegisterTransient<IAutoUpdateReporter, AutoUpdateConsoleReporter>();
            }
        }

        /// <summary>
        /// The credentials store and provider are singletons. The plugin is registered before the
        /// service below it, which works because Windsor checks dependencies only when it resolves
        /// them.
        /// </summary>
        private static void RegisterDatabaseCredentialsService(IWindsorContainer container)
        {
            container.RegisterSingleton<IDatabaseCredentialsStore, DatabaseCredentialsStore>();
            container.RegisterSingleton<IDatabaseCredentialsProvider, DatabaseCredentialsProvider>();
            RegisterAdminPlugin<DatabaseCredentialsServicePlugin>(container, false);
            container.RegisterSingleton<IDatabaseCredentialsService, DatabaseCredentialsService>();
        }

        private static void RegisterConnectivityService(IWindsorContainer container)
        {
            RegisterAdminPlugin<ConnectivityServicePlugin>(container, false);
            container.RegisterSingleton<IConnectivityService, ConnectivityService>();
        }

        /// <summary>
        /// The CryptoHelper and EvaluationInformationSender registrations are transient, while
        /// RegistrationService and EvaluationInformationService are single instances.
        /// </summary>
        private static void RegisterEvaluationInformationServices(IWindsorContainer container)
        {
            RegisterAdminPlugin<EvaluationInformationServicePlugin>(container, false);
            RegisterAdminPlugin<RegistrationServicePlugin>(container, false);

            container.RegisterTransient<ICryptoHelper, CryptoHelper>();
            container.RegisterSingleton<IRegistrationService, RegistrationService>();

            container.RegisterTransient<IEvaluationInformationSender, EvaluationInformationSender>();
            container.RegisterSingleton<IEvaluationInformationService, EvaluationInformationService>();

        }

        /// <summary>
        /// Nearly all of these auto-update parts are transient, so each resolve builds a new chain.
        /// The exception is VersionDataProvider, which is shared.
        /// </summary>
        private static void RegisterSwaAutoUpdateServices(IWindsorContainer container)
        {
            container.RegisterSingleton<IVersionDataProvider, VersionDataProvider>();
            container.RegisterTransient<ISwaInstallerDownloader, SwaInstallerDownloader>();
            container.RegisterTransient<IAssemblyFactory, AssemblyFactory>();                
            container.RegisterTransient<IAssemblyCopyHandler, AssemblyCopyHandler>();
            // IAssembly is bound to the SystemWrapper reflection wrapper AssemblyWrap, which
            // stands in for System.Reflection.Assembly behind an interface.
            container.RegisterTransient<IAssembly, AssemblyWrap>();
            container.RegisterTransient<IUpdaterCopyHandler, UpdaterCopyHandler>();
            container.RegisterTransient<IUpdaterProcessExecutor, UpdaterProcessExecutor>();
            container.RegisterTransient<ISwaUpdateExecutor, SwaUpdateExecutor>();
            container.RegisterTransient<ISwaVersionProvider, SwaVersionProvider>();
            container.RegisterTransient<ISwaUpdateChecker, SwaUpdateChecker>();
            container.RegisterTransient<ISwaUpdateScheduler, SwaUpdateScheduler>();
        }

        /// <summary>
        /// Each of the four plugins passes false as the requires-Orion flag. It is static because
        /// it uses only the container it is given.
        /// </summary>
        private static void RegisterCentralizedUpgradeStatusReportServicesPlugins(IWindsorContainer container)
        {
            RegisterAdminPlugin<PreflightCheckStatusReportServicePlugin>(container, false);
            RegisterAdminPlugin<DownloadStatusReportServicePlugin>(container, false);
            RegisterAdminPlugin<InstallationStatusReportServicePlugin>(container, false);
            RegisterAdminPlugin<ConfigurationStatusReportServicePlugin>(container, false);
        }

        private void RegisterCentralizedUpgradeStatusReportServices(IWindsorContainer container)
        {
            container.RegisterSingleton<IPreflightCheckStatusReportService, PreflightCheckStatusReportService>();
            container.RegisterSingleton<IDownloadStatusReportService, DownloadStatusReportService>();
            container.RegisterSingleton<IInstallationStatusReportService, InstallationStatusReportService>();
            container.RegisterSingleton<IConfigurationStatusReportService, ConfigurationStatusReportService>();
        }

        private void RegisterActiveDiagnosticsService(IWindsorContainer container)
        {
            // A missing setting (null) or any text other than "true" or "false" in any letter case
            // makes TryParse fail and leaves the flag false. For example, "True" enables these
            // components, while "yes" or an absent key registers none of them.
            bool.TryParse(System.Configuration.ConfigurationManager.AppSettings["ActiveDiagnosticsServiceEnabled"], out var activeDiagnosticsServiceEnabled);

            if (activeDiagnosticsServiceEnabled)
            {
                // Everything in this block, including the plugin, is registered only when the
                // setting is enabled. If it is disabled, a component that depends on
                // IActiveDiagnosticsService cannot be resolved unless another installer registers
                // one.
                RegisterAdminPlugin<ActiveDiagnosticsServicePlugin>(container, true);
                container.RegisterSingleton<IEngineIdProvider, EngineIdProvider>();
                container.RegisterSingleton<IActiveDiagnosticsServiceDataAccess, ActiveDiagnosticsServiceDataAccess>();
                container.RegisterSingleton<IActiveDiagnosticsProxyFactory, ActiveDiagnosticsProxyFactory>();
                container.RegisterSingleton<IProxyProvider, ProxyProvider>();
                container.RegisterSingleton<IActiveDiagnosticsServiceJobManager, ActiveDiagnosticsServiceJobManager>();
                // The class name is qualified with its namespace because the bare name
                // ActiveDiagnosticsService would bind to the namespace
                // ValteMex.Administration.ActiveDiagnosticsService.
                container.RegisterSingleton<IActiveDiagnosticsService, ActiveDiagnosticsService.ActiveDiagnosticsService>();
            }
        }

        private void RegisterDiagnosticsService(IWindsorContainer container)
        {
            // Unlike the active diagnostics block, this plugin and its services are registered on
            // every run, and the plugin's factory is given requiresOrion as true.
            RegisterAdminPlugin<DiagnosticsServicePlugin>(container, true);
            // As with ActiveDiagnosticsService, the class has to be qualified because
            // DiagnosticsService is also a namespace under ValteMex.Administration.
            container.RegisterSingleton<IDiagnosticsService, DiagnosticsService.DiagnosticsService>();
            container.RegisterSingleton<IContractProvider, ContractProvider>();
            container.RegisterSingleton<IContractStorage, ContractStorage>();
            container.RegisterSingleton<IDiagnosticsProxy, DiagnosticsProxy>();
        }

        private void RegisterCentralizedUpgradeManagerService(IWindsorContainer container)
        {
            // The plugin's factory is given requiresOrion as true, and the manager service itself
            // is a singleton.
            RegisterAdminPlugin<CentralizedUpgradeManagerServicePlugin>(container, true);
            container.RegisterSingleton<ICentralizedUpgradeManagerService, CentralizedUpgradeManagerService>();
        }

        private void RegisterRemoteServiceManagerService(IWindsorContainer container)
        {
            // This follows the same pattern as the centralized upgrade manager: a plugin whose
            // requires-Orion flag is true, plus a singleton service.
            RegisterAdminPlugin<RemoteServiceManagerServicePlugin>(container, true);
            container.RegisterSingleton<IRemoteServiceManagerService, RemoteServiceManagerService>();
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        private void RegisterFalconFeaturesDependencies(IWindsorContainer container)
        {
            container.RegisterTransient<IProductModelSelector, CatalogBasedProductModelSelector>();
        }

        /// <summary>
        /// The plugin type is registered under its own name, and a singleton factory is registered
        /// under a second name. The factory gets the full type name, the flag, and the method group
        /// k.Resolve&lt;TImplementation&gt; as a delegate. The factory is therefore created by
        /// Windsor the first time it is resolved. Every time it invokes the delegate, the kernel
        /// resolves TImplementation afresh, so the plugin is not built when the container is set
        /// up.
        /// </summary>
        private static void RegisterAdminPlugin<TImplementation>(IWindsorContainer container, bool requiresOrion)
            where TImplementation : class, IAdminPlugin
        {
            // FullName includes the namespace, so two plugins with the same short name in
            // different namespaces still get different component names.
            var typeName = typeof(TImplementation).FullName;
            container.RegisterSelfTransient<TImplementation>(string.Format(AdminPluginTemlate, typeName));
            // UsingFactoryMethod lets Windsor build AdminPluginFactory from the lambda instead of
            // from its constructor. The lambda captures typeName and requiresOrion for each call
            // of this generic method.
            container.Register(
                Component.For<IAdminPluginFactory>().UsingFactoryMethod(k => new AdminPluginFactory(typeName, requiresOrion,
                    k.Resolve<TImplementation>)).LifestyleSingleton().Named(string.Format(AdminPluginFactoryTemlate, typeName)));
        }

        /// <summary>
        /// Unlike RegisterAdminPlugin, this registers OwinService as a singleton that serves both
        /// IOwinService and OwinService. The factory's k.Resolve&lt;OwinService&gt; therefore
        /// returns the same instance that consumers of IOwinService receive. The plugin component
        /// name still follows the plugin template.
        /// </summary>
        private static void RegisterOwinService(IWindsorContainer container, bool requiresOrion)
        {
            var typeName = typeof(OwinService).FullName;
            var templateName = string.Format(AdminPluginTemlate, typeName);

            // Forward<OwinService> adds the concrete type as a second service of this one
            // singleton component. Without it, the kernel could not resolve OwinService for the
            // factory below.
            container.Register(Component.For<IOwinService>().Forward<OwinService>().ImplementedBy<OwinService>().LifestyleSingleton()
                .Named(templateName));
            
            // This factory has the same naming and shape as the one in RegisterAdminPlugin, so
            // code that reads IAdminPluginFactory registrations handles the OWIN service like any
            // other plugin.
            container.Register(
                Component.For<IAdminPluginFactory>().UsingFactoryMethod(k => new AdminPluginFactory(typeName, requiresOrion,
                    k.Resolve<OwinService>)).LifestyleSingleton().Named(string.Format(AdminPluginFactoryTemlate, typeName)));
        }
    }
}
