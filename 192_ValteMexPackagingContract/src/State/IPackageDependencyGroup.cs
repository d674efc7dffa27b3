/*
 * Group of package identifiers, each one paired with an integer.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Packaging.Contract.State
{
	public interface IPackageDependencyGroup
	{
		IEnumerable<Tuple<int, IPackageIdentifier>> Packages { get; }
	}
}
