/*
 * Reads the total and free bytes of the volume holding a path through the Win32 GetDiskFreeSpaceEx
 * call, and estimates whether a number of flows fits there. A null or empty path means the current
 * directory.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace ValteMex.Netflow.FastBit.Contract.Helpers
{
	public static class DiskSpaceHelper
	{
		/// <summary>
		/// Bytes that CheckEnoughDiskSpace estimates for each flow.
		/// </summary>
		private const long FastBitFlowSizeRatio = 2;

		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool GetDiskFreeSpaceEx(string lpDirectoryName, out ulong lpFreeBytesAvailable, out ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes);

		private static void QueryVolume(string path, out long totalSize, out long totalFreeSpace)
		{
			var root = Path.GetPathRoot(Path.GetFullPath(path));
			// The call is always given a root that ends with a separator; for example, a UNC share
			// root that lacks a trailing backslash gets one appended.
			if (!root.EndsWith(Path.DirectorySeparatorChar.ToString(CultureInfo.InvariantCulture), StringComparison.Ordinal))
			{
				root += Path.DirectorySeparatorChar;
			}

			ulong available, total, free;
			if (!GetDiskFreeSpaceEx(root, out available, out total, out free))
			{
				// On failure, the last Win32 error becomes an exception instead of zeros being
				// returned.
				Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
			}

			totalSize = (long)total;
			totalFreeSpace = (long)free;
		}

		public static bool CheckEnoughDiskSpace(string path, long flows,out long size, out long missing)
		{
			if (String.IsNullOrEmpty(path))
			{
				path = Environment.CurrentDirectory;
			}

			// The full path's root picks the volume, so UNC and relative paths resolve to their
			// real volume.
			long totalSize, freeSpace;
			QueryVolume(path, out totalSize, out freeSpace);

			// For example, 1,000,000 flows need 2,000,000 bytes; with 1,500,000 bytes free,
			// missing is 500,000 and the result is false. When there is enough space, missing is
			// zero or negative.
			size = flows* FastBitFlowSizeRatio;
			missing = (size) - freeSpace;

			return freeSpace >= size;
		}

		public static void GetDiskSpace(string path, out long totalSize, out long totalFreeSpace)
		{
			if (String.IsNullOrEmpty(path))
			{
				path = Environment.CurrentDirectory;
			}

			QueryVolume(path, out totalSize, out totalFreeSpace);
		}
	}
}
