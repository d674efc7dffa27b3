using System.Collections.Generic;
using ValteMex.Packaging.Contract.State;

namespace ValteMex.Packaging.Contract
{
	/// <summary>
	/// Splits a package set into groups of packages that depend on each other, each group in the
	/// order its packages are operated on.
	/// </summary>
	public interface IPackageSorter
	{
		IEnumerable<IPackageDependencyGroup> Sort(IPackageSet packageSet);
	}
}
