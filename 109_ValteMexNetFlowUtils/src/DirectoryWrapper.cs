/*
 * Implements IDirectoryWrapper by passing each call straight to the static Directory and File
 * methods, so callers that take the interface can be given another implementation.
 */
using System.Collections.Generic;
using System.IO;

namespace ValteMex.Netflow.Utils
{
	public class DirectoryWrapper : IDirectoryWrapper
	{
		public IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern, SearchOption searchOption)
		{
			return Directory.EnumerateFileSystemEntries(path, searchPattern, searchOption);
		}

		public IEnumerable<string> EnumerateFiles(string path, string searchPattern)
		{
			return Directory.EnumerateFiles(path, searchPattern);
		}

		/// <summary>
		/// Reads the path's attributes, so a missing path throws instead of returning false;
		/// DoesDirectoryExist tests existence without throwing.
		/// </summary>
		public bool IsDirectory(string path)
		{
			return (File.GetAttributes(path) & FileAttributes.Directory) == FileAttributes.Directory;
		}

		public bool DoesDirectoryExist(string path)
		{
			return Directory.Exists(path);
		}

		public DirectoryInfo CreateDirectory(string path)
		{
			return Directory.CreateDirectory(path);
		}

		public void DeleteFile(string path)
		{
			File.Delete(path);
		}
	}
}
