/*
 * Registers the update path resolver's services with a Windsor container. Install maps each
 * interface to its implementation, calls RegisterPathCalculationConditions to add the condition
 * types and their factory, and keeps no state of its own. Three services go through
 * RegisterSingleton and the logger through SafeRegisterTransient; the rest use RegisterTransient.
 * The container must have this installer applied before any of these services are resolved from
 * it.
 */
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.UpdatePathResolver.Conditions;
using ValteMex.Administration.UpdatePathResolver.Conditions.Factory;
using ValteMex.Administration.Utils.Logger;

namespace ValteMex.Administration.UpdatePathResolver
{
	public class UpdatePathResolverInstaller : IWindsorInstaller
	{
		/// <summary>
		/// The configuration store parameter is never read, so every registration here is made in
		/// code.
		/// </summary>
		public void Install(IWindsorContainer container, global::Castle.MicroKernel.SubSystems.Configuration.IConfigurationStore store)
		{
			container.RegisterTransient<IInstallChainCreator, InstallChainCreator>();
			container.RegisterTransient<IUpdatePathResolver, UpdatePathResolver>();
			container.RegisterTransient<IUninstallPathResolver, UninstallPathResolver>();
			container.RegisterTransient<IInstallerRepositoriesProvider, InstallerRepositoriesProvider>();
			container.RegisterTransient<INewestRequirementProvider, NewestRequirementProvider>();
			container.RegisterTransient<IMultiStepUpdateChecker, MultiStepUpdateChecker>();
			container.RegisterTransient<IProductUpdatePathProvider, ProductUpgradePathProvider>();
			container.RegisterTransient<IInstallChainItemProvider, InstallChainItemProvider>();
			container.RegisterTransient<IUpgradePathResolverDiagnosticConfig, UpgradePathResolverDiagnosticConfig>();
			container.RegisterTransient<IFalconInstallChainItemProvider, FalconInstallChainItemProvider>();
			// UpdateModeStore, DatabaseProductCatalogProvider and ProductsCompatibilityChecker
			// (below) are the only services registered through RegisterSingleton. Any state they
			// hold is therefore shared by every component that receives them.
			container.RegisterSingleton<IUpdateModeStore, UpdateModeStore>();
			container.RegisterSingleton<IDatabaseProductCatalogProvider, DatabaseProductCatalogProvider>();
			container.RegisterTransient<IProductInstallerProvider, ProductInstallerProvider>();
			container.RegisterSingleton<IProductsCompatibilityChecker, ProductsCompatibilityChecker>();
			// Fully qualified names bind the interface and class from the Conditions namespace,
			// whatever else the using directives bring into scope.
			container.RegisterTransient<global::ValteMex.Administration.UpdatePathResolver.Conditions.IIncompatibleProductModelProvider,
				global::ValteMex.Administration.UpdatePathResolver.Conditions.IncompatibleProductModelProvider>();
			container.RegisterTransient<IInstallChainEnvironmentCompatibilityChecker, InstallChainEnvironmentCompatibilityChecker>();
			container.RegisterTransient<IRequirementsProvider, RequirementsProvider>();
			container.RegisterTransient<IDisplayVersionFormatter, DisplayVersionFormatter>();
			// The logger adapter is the one registration made through SafeRegisterTransient rather
			// than RegisterTransient.
			container.SafeRegisterTransient<Contract.Logger.ILogger, ValteMexLogAdapter>();
			RegisterPathCalculationConditions(container);
		}

		/// <summary>
		/// Six condition classes are registered against the same IPathCalculationCondition service,
		/// so the container holds several components for that one interface. The factory is
		/// registered in the same method, after them.
		/// </summary>
		private void RegisterPathCalculationConditions(IWindsorContainer container)
		{
			container.RegisterTransient<IPathCalculationCondition, DowngradePathCalculationCondition>();
			container.RegisterTransient<IPathCalculationCondition, SourceEnvironmentDependentProductMissingPathCalculationCondition>();
			container.RegisterTransient<IPathCalculationCondition, SourceEnvironmentIncompatiblePathCalculationCondition>();
			container.RegisterTransient<IPathCalculationCondition, SourceVersionPathCalculationCondition>();
			container.RegisterTransient<IPathCalculationCondition, TargetEnvironmentIncompatiblePathCalculationCondition>();
			container.RegisterTransient<IPathCalculationCondition, TargetVersionPathCalculationCondition>();
			container.RegisterTransient<IPathCalculationConditionFactory, PathCalculationConditionFactory>();
		}
	}
}
