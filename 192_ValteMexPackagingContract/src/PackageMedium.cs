using System.IO.Packaging;

namespace ValteMex.Packaging.Contract
{
	/// <summary>
	/// The open package file (OPC) with its manifest part, where data packs are written and read.
	/// </summary>
	public class PackageMedium
	{
		public PackageMedium(Package package, PackagePart manifestPart)
		{
			Package = package;
			ManifestPart = manifestPart;
		}

		public Package Package { get; }

		public PackagePart ManifestPart { get; }
	}
}
