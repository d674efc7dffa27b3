using System;
using System.Collections.Generic;

namespace ValteMex.Packaging.Contract
{
	/// <summary>
	/// What a resolved package set changes against the installed one; upgrades and downgrades pair
	/// the package replacing (Item1) with the installed one (Item2).
	/// </summary>
	public interface IPackageSetChanges
	{
		/// <summary>
		/// The resolved package set the changes lead to.
		/// </summary>
		IPackageSet PackageSet { get; }

		IEnumerable<IPackageIdentifier> WithoutChange { get; }

		IEnumerable<IPackageIdentifier> ToInstall { get; }

		IEnumerable<IPackageIdentifier> ToUninstall { get; }

		IEnumerable<Tuple<IPackageIdentifier, IPackageIdentifier>> ToUpgrade { get; }

		IEnumerable<Tuple<IPackageIdentifier, IPackageIdentifier>> ToDowngrade { get; }
	}
}
