using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Contract.State;
using ValteMex.Packaging.Core.Features;
using ValteMex.Packaging.Core.Plugins;
using ValteMex.Packaging.Core.Repositories;
using ValteMex.Packaging.Core.State;
using ValteMex.Packaging.Contract.Plugins;
using System.Xml.Serialization;

namespace ValteMex.Packaging.Core
{
	/// <summary>
	/// Class encapsulating whole context needed for upgrade,
	/// including roots, conflicts and relevant objects
	/// </summary>
	public sealed class UpdateSystemContext
	{
		/// <summary>
		/// Same as the full overload with no features enabled, so only specs that pass the filter
		/// with an empty feature list remain.
		/// </summary>
		public static UpdateSystemContext CreateDefault(string currentStateFile, IEnumerable<IPackageSpec> roots, IEnumerable<IPackageSpec> conflicts, IDictionary<string, string> variables, string packageRepositoryPath)
		{
			return CreateDefault(currentStateFile, roots, conflicts, variables, packageRepositoryPath, Enumerable.Empty<FeatureName>());
		}

		public static UpdateSystemContext CreateDefault(string currentStateFile, IEnumerable<IPackageSpec> roots, IEnumerable<IPackageSpec> conflicts, IDictionary<string, string> variables, string packageRepositoryPath, IEnumerable<FeatureName> enabledFeatures)
		{ 
			// Filtering and materializing happen here so the lazy feature filter is not run again
			// on each enumeration.
			roots = roots.WhereEnabledFeature(enabledFeatures).ToArray();
			conflicts = conflicts.WhereEnabledFeature(enabledFeatures).ToArray();

			var currentStateManager = new CurrentStateManager(currentStateFile);
			var pluginManager = PluginManager<DataPackProviderAttribute, IDataPackProvider>.CreateFromCurrentAssemblies();
			var sorter = new PackageSorter();
			var variableProvider = new VariableProvider(variables);
            
			// The same provider is passed twice because it serves as both the variable source and
			// the text replacement in the package provider context.
			var packageProvider = new SingleDirectoryPackageProvider(new PackageProviderContext(pluginManager.Plugins, variableProvider, variableProvider), packageRepositoryPath);

			Maybe<string> repairModeStr = variableProvider.GetVariableValue(PackagingVariables.Packaging.Internal.RepairMode);
			// Repair mode comes from either the RepairMode variable ("true", case ignored) or the
			// registry setting. The non-short-circuit | means the registry is always read, even
			// when the variable already says true.
			var forceContentRedeploy = (repairModeStr.HasValue && repairModeStr.Value.Equals("true", StringComparison.OrdinalIgnoreCase))
				| Registry3264.GetRepairAllPackagesConfiguration();

			var packageDataPacksDeployer = new PackageDataPacksDeployer(forceContentRedeploy);
			var fileSystem = new DiskFileSystem();

			return new UpdateSystemContext(currentStateManager, roots, conflicts, sorter, pluginManager.Plugins, packageProvider, packageDataPacksDeployer, fileSystem, variableProvider, enabledFeatures);
		}

		/// <summary>
		/// Manager providing information about packages currently installed
		/// </summary>
		public ICurrentStateManager StateManager { get; private set; }

		/// <summary>
		/// Specified packages that should be installed. 
		/// Other dependencies are loaded from repository.
		/// </summary>
		public IEnumerable<IPackageSpec> Roots { get; private set; }

		/// <summary>
		/// Packages that should not be installed
		/// </summary>
		public IEnumerable<IPackageSpec> Conflicts { get; private set; }

		/// <summary>
		/// Sorter used to sort packages and create operation order
		/// </summary>
		public IPackageSorter PackageSorter { get; private set; }

		/// <summary>
		/// Plugin-based information about registered <see cref="IDataPackProvider"/>.
		/// </summary>
		public IEnumerable<IDataPackProvider> PacksProviders { get; private set; }

		/// <summary>
		/// Object providing information about available packages
		/// </summary>
		public IPackageProvider PackageProvider { get; private set; }

		/// <summary>
		/// Object responsible for deploying and undeploying data packs
		/// </summary>
		public IPackageDataPacksDeployer PacksDeployer { get; private set; }

		/// <summary>
		/// Object responsible for filesystem access
		/// </summary>
		public IFileSystem FileSystem { get; private set; }

		/// <summary>
		/// Object providing variables and replacing them in texts
		/// </summary>
		public IVariableProvider VariableProvider { get; private set; }

		/// <summary>
		/// Features that were enabled when the roots and conflicts were filtered.
		/// </summary>
		public IEnumerable<FeatureName> EnabledFeatures { get; private set; }

		/// <summary>
		/// Creates new instance of UpdateSystemContext
		/// </summary>
		/// <param name="stateManager">Manager providing information about packages currently installed</param>
		/// <param name="roots">Specified packages that should be installed. Other dependencies are loaded from repository.</param>
		/// <param name="conflicts">Packages that should not be installed</param>
		/// <param name="packageSorter">Sorter used to sort packages and create operation order</param>
		/// <param name="packsProviders"> Plugin-based information about registered <see cref="IDataPackProvider"/>.</param>
		/// <param name="packageProvider">Object providing information about available packages</param>
		/// <param name="packsDeployer">Object responsible for deploying and undeploying data packs</param>
		/// <param name="fileSystem">Object responsible for filesystem access</param>
		/// <param name="variableProvider">Object providing variables and replacing them in texts</param>
		public UpdateSystemContext(ICurrentStateManager stateManager, IEnumerable<IPackageSpec> roots, IEnumerable<IPackageSpec> conflicts, IPackageSorter packageSorter, IEnumerable<IDataPackProvider> packsProviders, IPackageProvider packageProvider, IPackageDataPacksDeployer packsDeployer, IFileSystem fileSystem, IVariableProvider variableProvider, IEnumerable<FeatureName> enabledFeatures)
		{
			ParameterCheck.IsNotNull(stateManager, "stateManager");
			ParameterCheck.IsNotNull(roots, "roots");
			ParameterCheck.IsNotNull(conflicts, "conflicts");
			ParameterCheck.IsNotNull(packageSorter, "packageSorter");
			ParameterCheck.IsNotNull(packsProviders, "packsProviders");
			ParameterCheck.IsNotNull(packsDeployer, "packsDeployer");
			ParameterCheck.IsNotNull(fileSystem, "fileSystem");
			ParameterCheck.IsNotNull(variableProvider, "variableProvider");
			ParameterCheck.IsNotNull(enabledFeatures, "enabledFeatures");

			StateManager = stateManager;
			// Inputs are copied to arrays so later changes to the caller's collections, or lazy
			// re-enumeration, do not affect the context.
			Roots = roots.ToArray();
			Conflicts = conflicts.ToArray();
			PackageSorter = packageSorter;
			PacksProviders = packsProviders.ToArray();
			// Unlike the other dependencies, packageProvider is not checked and may be null.
			PackageProvider = packageProvider;
			PacksDeployer = packsDeployer;
			FileSystem = fileSystem;
			VariableProvider = variableProvider;
			EnabledFeatures = enabledFeatures.ToArray();
		}
	}
}
