namespace ValteMex.Packaging.Contract.Build
{
	/// <summary>
	/// One top-level section of a package manifest, named after its element.
	/// </summary>
	public interface IManifestSection
	{
		string Name { get; }
	}
}
