namespace ValteMex.Packaging.Contract
{
	/// <summary>
	/// Decides, by the uninstall rules, whether a deployed file stays when its package is removed.
	/// </summary>
	public interface IUninstallStrategyProvider
	{
		bool KeepInstalledFile(IPackageIdentifier installedPackage, string filePath);
	}
}
