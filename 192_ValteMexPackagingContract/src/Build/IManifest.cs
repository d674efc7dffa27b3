using System.Collections.Generic;

namespace ValteMex.Packaging.Contract.Build
{
	/// <summary>
	/// A loaded package manifest: the package it describes and its sections.
	/// </summary>
	public interface IManifest
	{
		IPackageInfo PackageInfo { get; }

		IEnumerable<IManifestSection> ManifestSections { get; }
	}
}
