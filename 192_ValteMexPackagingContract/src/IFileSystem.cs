using System.Collections.Generic;
using System.IO;

namespace ValteMex.Packaging.Contract
{
	/// <summary>
	/// File operations the package deployment and post-actions run through.
	/// </summary>
	public interface IFileSystem
	{
		bool FileExists(string path);

		bool DirectoryExists(string path);

		void EnsureDirectoryExists(string path);

		IEnumerable<string> GetFilesInFolder(string folder, bool recursive);

		string GetFullPath(string path);

		Stream OpenFileForReading(string path);

		Stream OpenOrCreateFileForWriting(string path);

		void DeleteFile(string path);
	}
}
