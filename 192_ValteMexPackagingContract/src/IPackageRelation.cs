namespace ValteMex.Packaging.Contract
{
	/// <summary>
	/// Package Parent requires package Child.
	/// </summary>
	public interface IPackageRelation
	{
		IPackageIdentifier Parent { get; }

		IPackageIdentifier Child { get; }
	}
}
