using System.Collections.Generic;

namespace ValteMex.Packaging.Contract
{
	/// <summary>
	/// A package with the constraints it puts on other packages.
	/// </summary>
	public interface IPackageInfo : IPackageIdentifier
	{
		IEnumerable<IConstraints> Constraints { get; }
	}
}
