namespace ValteMex.Packaging.Contract
{
	/// <summary>
	/// Source of package information that a dependency resolution is handed (the installed
	/// packages); the resolution strategies in this tree read none of it.
	/// </summary>
	public interface IPackageInfoProvider
	{
	}
}
