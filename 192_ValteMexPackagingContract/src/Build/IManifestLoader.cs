using System.Xml.Linq;

namespace ValteMex.Packaging.Contract.Build
{
	/// <summary>
	/// Validates a manifest document and loads its sections.
	/// </summary>
	public interface IManifestLoader
	{
		IManifest LoadFromXml(XDocument xmlDocument);
	}
}
