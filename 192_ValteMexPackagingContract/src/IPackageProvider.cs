using System.Collections.Generic;

namespace ValteMex.Packaging.Contract
{
	/// <summary>
	/// Source of available packages (e.g. a repository folder), read without checking signatures.
	/// </summary>
	public interface IPackageProvider
	{
		Maybe<IPackage> GetUnverifiedPackage(IPackageIdentifier packageId);

		IEnumerable<IPackageInfo> GetAllUnverifiedPackages();
	}
}
