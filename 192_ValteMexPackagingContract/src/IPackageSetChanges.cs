using System;
using System.Collections.Generic;

namespace ValteMex.Packaging.Contract
{
	/// <summary>
	/// What a resolved package set changes against the installed one; upgrades and downgrades pair
	/// the installed package (Item1) with the one replacing it (Item2).
	/// </summary>
	public interface IPackageSetChanges
	{
		IEnumerable<IPackageIdentifier> WithoutChange { get; }

		IEnumerable<IPackageIdentifier> ToInstall { get; }

		IEnumerable<IPackageIdentifier> ToUninstall { get; }

		IEnumerable<Tuple<IPackageIdentifier, IPackageIdentifier>> ToUpgrade { get; }

		IEnumerable<Tuple<IPackageIdentifier, IPackageIdentifier>> ToDowngrade { get; }
	}
}
