using System.Collections.Generic;

namespace ValteMex.Packaging.Contract.Plugins
{
	/// <summary>
	/// Plug-in that reads the data packs of one kind from a loaded package, with their target paths
	/// filled from the variables.
	/// </summary>
	public interface IDataPackProvider
	{
		IEnumerable<IPackageDataPack> GetDataPacks(PackageMedium medium, IVariableReplacement variableReplacement);
	}
}
