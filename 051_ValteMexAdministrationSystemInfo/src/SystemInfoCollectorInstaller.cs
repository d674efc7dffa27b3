/*
 * Registers the system-information services with a Castle Windsor container. Install maps each
 * interface to its implementation and hands detector registrations to RegisterDetectors, which
 * splits them into OS, product, licensing and other groups. Most services are transient, so each
 * resolve builds a new instance. The collector, current setup info, caches and several detectors
 * are singletons shared for the container's lifetime. Nothing here resolves a component, so
 * registration order matters only where one interface gets several implementations.
 */
using Castle.Core;
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.ObjectModel.Proxy;
using ValteMex.Administration.Common.Wrappers;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.SystemInfoCollector.Detectors;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector.CustomMaintenanceResultCheckers;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector.SrmHelpers;
using ValteMex.Administration.Utils;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.SystemInfoCollector
{
    public class SystemInfoCollectorInstaller : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            container.RegisterTransient<IInternetConnectionDetector, InternetConnectionDetector>();
            container.RegisterTransient<IOfflineBundleDetector, OfflineBundleDetector>();
            // As singletons, the collector and current setup info keep one instance per container,
            // so whatever they gather is seen by every consumer.
            container.RegisterSingleton<ISystemInfoCollector, SystemInfoCollector>();
            container.RegisterSingleton<ICurrentSetupInfo, CurrentSetupInfo>();
            container.RegisterTransient<IEocConfigDbDataProvider, EocConfigDbDataProvider>();
            container.RegisterTransient<IOrionDbDataProvider, OrionDbDataProvider>();
            container.RegisterTransient<IOrionSettingsProvider, OrionSettingsProvider>();
            container.RegisterTransient<IOrionServersProvider, OrionServersProvider>();
            container.RegisterTransient<ILicenseAssignmentsProvider, LicenseAssignmentsProvider>();
            container.RegisterTransient<IRelatedProductsValidator, RelatedProductsValidator>();
            container.RegisterTransient<IScalabilityEnginesCountProvider, ScalabilityEnginesCountProvider>();
            container.RegisterTransient<IOrionSqlServerProvider, OrionSqlServerProvider>();
            container.RegisterTransient<ICachedInstallersLogger, CachedInstallersLogger>();

            RegisterDetectors(container);
            container.RegisterSingleton<IMainPollerPackagesDetector, MainPollerPackagesDetector>();
            container.RegisterSingleton<IMainPollerOipOptInDetector, MainPollerOipOptInDetector>();
            container.RegisterSingleton<IProxyDetector, WebProxyDetector>();
            container.RegisterTransient<IRegistrySettingsWrapper, RegistrySettingsWrapper>();
            // As a singleton, this detector keeps the IProductModelProvider and
            // IInstallationConfigurator it is built with for the container's lifetime, whatever
            // lifestyle those have.
            container.RegisterSingleton<IBetaInstallerDetector, BetaInstallerDetector>();
            container.RegisterSingleton<INetFlowStorageDetector, NetFlowStorageDetector>();
            container.RegisterTransient<IInvalidBetaEnvironmentFixer, InvalidBetaEnvironmentFixer>();
        }

        /// <summary>
        /// The helper calls only partition the list; none relies on another having run first.
        /// </summary>
        private void RegisterDetectors(IWindsorContainer container)
        {
            RegisterOsBitnessDetector(container);
            RegisterOsVersionDetector(container);
            RegisterProductsDetector(container);
            RegisterLicensingDetector(container);
            container.RegisterTransient<IDbVersionDetector, DbVersionDetector>();
            container.RegisterTransient<IDbDriveSpaceDetector, DbDriveSpaceDetector>();
            container.RegisterTransient<ISystemEnvironmentDetector, SystemEnvironmentDetector>();
            container.RegisterTransient<IProductLanguageDetector, ProductLanguageDetector>();
            container.RegisterTransient<ISoftwareDetector, SoftwareDetector>();
            container.RegisterTransient<IPoolMemberChecker, PoolMemberChecker>();
            container.RegisterTransient<IEocRegistrySettings, EocRegistrySettings>();
            container.RegisterTransient<ISrmRegistrySettings, SrmRegistrySettings>();
            container.RegisterTransient<ISrmEncryptionHelper, SrmEncryptionHelper>();
            container.RegisterTransient<ICustomMaintenanceResultChecker, SrmCustomMaintenanceResultChecker>();
            container.RegisterSingleton<IOrionServerTypeDetector, OrionServerTypeDetector>();
            // Three implementations share IInstalledProductCustomDetector. Windsor treats the
            // first registered as the default for a single dependency, and the others are reached
            // through a collection dependency or ResolveAll.
            container.RegisterSingleton<IInstalledProductCustomDetector, InstalledVmanDetector>();
            container.RegisterSingleton<IInstalledProductCustomDetector, InstalledOrionPlatformDetector>();
            container.RegisterSingleton<IInstalledProductCustomDetector, InstalledLaDetector>();
            container.RegisterSingleton<IPackagesToUninstallDetector, PackagesToUninstallDetector>();
        }

        private void RegisterLicensingDetector(IWindsorContainer container)
        {
            container.RegisterTransient<Licensing.Gen4.Interfaces.ILicenseServicesSource, Orion.Licensing.OrionLicenseServiceSource>();
            container.RegisterTransient<ILicenseInfoLogger, LicenseInfoLogger>();
            container.RegisterTransient<ILicensingApiWrapper, LicensingApiWrapper>();
            container.RegisterTransient<IIsBetaInstalledDetector, IsBetaInstalledDetector>(); 
            container.RegisterTransient<ILicensesByServerRoleProvider, LicensesByServerRoleProvider>();
            // Registered with the fluent API, this component takes the implementation type's full
            // name as its default Windsor name. The next registration of the same class therefore
            // carries an explicit name, since two components cannot share one name.
            container.Register(Component.For<IProductLicenseDetector>().ImplementedBy<ProductLicenseDetector>().LifestyleTransient());
            // Lets the concrete class be resolved by the name licenseDetectorDumper, separately
            // from the interface registration above.
            container.RegisterSelfTransient<ProductLicenseDetector>("licenseDetectorDumper");
        }

        private void RegisterProductsDetector(IWindsorContainer container)
        {
            container.RegisterTransient<IExpiredVmanDetector, ExpiredVmanDetector>();
            container.RegisterTransient<IExpiredLaDetector, ExpiredLaDetector>();
            container.RegisterTransient<ICommonInstalledProductDetector, CommonInstalledProductDetector>();
            container.RegisterTransient<IInstalledPackagesDetector, InstalledPackagesDetector>();
            // Caches are singletons, so every transient consumer shares the same cached data
            // across resolves.
            container.RegisterSingleton<IInstalledPackagesCache, InstalledPackagesCache>();
            container.RegisterTransient<IInstalledModulesFileDetector, InstalledModulesFileDetector>();
            container.RegisterTransient<IInstalledModulesMsiDetector, InstalledModulesMsiDetector>();
            container.RegisterTransient<ILegacyModulesDetector, LegacyModulesDetector>();
            container.RegisterTransient<IMsiPropertyExtractor, MsiPropertyExtractor>();
            container.RegisterTransient<IMsiModuleProductModelSelector, MsiModuleProductModelSelector>();
            container.RegisterTransient<IInstalledProductsMatcher, InstalledProductsMatcher>();
            container.RegisterTransient<IInstalledModulesDetector, InstalledModulesDetector>();
            container.RegisterSingleton<IInstalledModulesCache, InstalledModulesCache>();
            container.RegisterTransient<IInstalledPatchesDetector, InstalledPatchesDetector>();
            container.RegisterTransient<IOrionModuleFilesLister, OrionModuleFilesLister>();
            container.RegisterTransient<IOrionModuleXmlParser, OrionModuleXmlFileParser>();
            container.RegisterTransient<IModuleXmlContentParser, ModuleXmlContentParser>();
            container.RegisterTransient<IOrionConfigurationProvider, OrionConfigurationProvider>();
            container.RegisterTransient<IPendingRebootDetector, PendingRebootDetector>();

            container.RegisterSingleton<IMainPollerHostNameProvider, MainPollerHostNameProvider>();
        }

        private void RegisterOsVersionDetector(IWindsorContainer container)
        {
            container.RegisterTransient<IOsVersionDetector, OsVersionDetector>();
            container.RegisterTransient<IOsVersionChecker, OsVersionNativeChecker>();
        }

        /// <summary>
        /// Registers only the CPU detector, whose architecture report derives from operating system
        /// bitness.
        /// </summary>
        private void RegisterOsBitnessDetector(IWindsorContainer container)
        {
            container.RegisterTransient<ICpuDetector, CpuDetector>();
        }
    }
}
