using System.IO;

namespace ValteMex.Packaging.Contract
{
	/// <summary>
	/// One file of a package and the path it is deployed to.
	/// </summary>
	public interface IPackageDataPack
	{
		string TargetPath { get; }

		Stream GetDataStream();
	}
}
