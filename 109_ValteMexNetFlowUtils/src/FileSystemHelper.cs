/*
 * Lists files with an exact-length extension filter and deletes a list of files, both through
 * IDirectoryWrapper, and logs each failed delete instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValteMex.Logging;

namespace ValteMex.Netflow.Utils
{
	public class FileSystemHelper
	{
		private const int ThreeCharactersExtensionLength = 4;

		private static readonly Log Log = new Log();

		/// <summary>
		/// A pattern with a three-letter extension such as *.txt can also match longer extensions
		/// in Directory.EnumerateFiles. Results are therefore narrowed to extensions of exactly
		/// four characters including the dot, and any other pattern passes through unchanged.
		/// </summary>
		public static IEnumerable<string> EnumerateExactExtensionFiles(IDirectoryWrapper directoryWrapper, string folder, string searchPattern)
		{
			IEnumerable<string> source = directoryWrapper.EnumerateFiles(folder, searchPattern);
			if (Path.GetExtension(searchPattern).Length == 4)
			{
				return source.Where((string file) => Path.GetExtension(file).Length == 4);
			}
			return source;
		}

		/// <summary>
		/// Returns how many deletions succeeded; a file that fails is logged at debug level and
		/// skipped.
		/// </summary>
		public static int DeleteFiles(IDirectoryWrapper directoryWrapper, IEnumerable<string> filesToDelete)
		{
			int num = 0;
			foreach (string item in filesToDelete)
			{
				try
				{
					directoryWrapper.DeleteFile(item);
					num++;
				}
				catch (Exception ex)
				{
					Log.DebugFormat("Could not delete file '{0}'. Exception: {1}", item, ex.Message);
				}
			}
			return num;
		}
	}
}
