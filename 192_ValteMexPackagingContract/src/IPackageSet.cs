using System.Collections.Generic;

namespace ValteMex.Packaging.Contract
{
	/// <summary>
	/// A set of chosen package versions and the requirements between them.
	/// </summary>
	public interface IPackageSet
	{
		IEnumerable<IPackageIdentifier> GetPackages();

		IEnumerable<IPackageRelation> GetPackageRelations();
	}
}
