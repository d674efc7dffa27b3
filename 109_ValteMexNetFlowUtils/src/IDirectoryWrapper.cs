using System.Collections.Generic;
using System.IO;

namespace ValteMex.Netflow.Utils
{
	/// <summary>
	/// File system access used by FileSystemHelper, so it can be replaced in tests; implemented by
	/// DirectoryWrapper.
	/// </summary>
	public interface IDirectoryWrapper
	{
		IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern, SearchOption searchOption);

		IEnumerable<string> EnumerateFiles(string path, string searchPattern);

		bool IsDirectory(string path);

		bool DoesDirectoryExist(string path);

		DirectoryInfo CreateDirectory(string path);

		void DeleteFile(string path);
	}
}
