using System.Collections.Generic;

namespace ValteMex.Packaging.Contract
{
	/// <summary>
	/// A loaded package: its description and the data packs it deploys.
	/// </summary>
	public interface IPackage
	{
		IPackageInfo PackageInfo { get; }

		IEnumerable<IPackageDataPack> GetDataPacks();
	}
}
