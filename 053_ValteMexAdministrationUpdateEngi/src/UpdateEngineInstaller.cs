/*
 * Maps the update engine's service interfaces to their implementations when Windsor calls Install,
 * which happens when this installer is passed to container.Install. Four services go through
 * RegisterSingleton and eight through RegisterTransient.
 */
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.UpdateEngine.Features;

namespace ValteMex.Administration.UpdateEngine
{
    public class UpdateEngineInstaller : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            container.RegisterSingleton<IProductsToInstallCompatibilityProvider, ProductsToInstallCompatibilityProvider>();
            container.RegisterSingleton<IInstallationConfigurator, InstallationConfigurator>();
            container.RegisterSingleton<IFeaturesService, FeaturesService>();
            container.RegisterSingleton<IDefaultSelectionChecker, DefaultSelectionChecker>();

            container.RegisterTransient<IProductsAvailableToInstallProvider, ProductsAvailableToInstallProvider>();
            container.RegisterTransient<IProductsByMaintananceProvider, ProductsByMaintananceProvider>();
            container.RegisterTransient<IScalabilityEngineProductsFilter, ScalabilityEngineProductsFilter>();
            container.RegisterTransient<IFreePollerLicenseFeatureFilter, FreePollerLicenseFeatureFilter>();
            container.RegisterTransient<IFeatureTextResourcesMapper, FeatureTextResourcesMapper>();
            container.RegisterTransient<ISuggestedProductsProvider, SuggestedProductsProvider>();
            // FeatureConditionEvaluator's constructor needs IFilteredCatalogPackagesProvider,
            // IInstallerConditionFactory and ILoggerFactory. None are registered here, so it
            // resolves only when other installers in the same container supply them.
            container.RegisterTransient<IFeatureConditionEvaluator, FeatureConditionEvaluator>();
            container.RegisterTransient<IProductDescriptionProvider, ProductDescriptionProvider>();
        }
    }
}
