namespace ValteMex.Packaging.Contract.State
{
	/// <summary>
	/// What a data pack deployment works on: the installed packages, the changes to apply, where
	/// new packages come from, which files an uninstall keeps, and the file system to write to.
	/// </summary>
	public class PackageDataPacksDeployContext
	{
		public PackageDataPacksDeployContext(IInstalledPackageProvider installedPackagesProvider, IPackageSetChanges packageSet,
			IPackageProvider packageProvider, IUninstallStrategyProvider uninstallStrategy, IFileSystem fileSystem)
		{
			InstalledPackagesProvider = installedPackagesProvider;
			PackageSet = packageSet;
			PackageProvider = packageProvider;
			UninstallStrategy = uninstallStrategy;
			FileSystem = fileSystem;
		}

		public IInstalledPackageProvider InstalledPackagesProvider { get; }

		public IPackageSetChanges PackageSet { get; }

		public IPackageProvider PackageProvider { get; }

		public IUninstallStrategyProvider UninstallStrategy { get; }

		public IFileSystem FileSystem { get; }
	}
}
