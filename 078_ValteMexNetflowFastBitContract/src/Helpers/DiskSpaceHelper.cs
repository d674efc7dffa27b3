using System;
using System.Globalization;
using System.IO;

namespace ValteMex.Netflow.FastBit.Contract.Helpers
{
	/// <summary>
	/// Checks and reports free space on the drive that holds a given path; an empty or null path
	/// falls back to the current directory.
	/// </summary>
	public static class DiskSpaceHelper
	{
		private const long FastBitFlowSizeRatio = 2;

		public static bool CheckEnoughDiskSpace(string path, long flows,out long size, out long missing)
		{
			if (String.IsNullOrEmpty(path))
			{
				path = Environment.CurrentDirectory;
			}

			// Only the first character of the path picks the drive, so UNC and relative paths do
			// not resolve to their real volume.
			var driveInfo = new DriveInfo(path[0].ToString(CultureInfo.InvariantCulture));
			var freeSpace = driveInfo.TotalFreeSpace;

			// Estimated storage is two bytes per flow, e.g. 1,000,000 flows need 2,000,000 bytes.
			size = flows* FastBitFlowSizeRatio;
			// Negative when there is room to spare, e.g. 2,000 needed with 5,000 free gives
			// -3,000.
			missing = (size) - freeSpace;

			return freeSpace >= size;
		}

		public static void GetDiskSpace(string path, out long totalSize, out long totalFreeSpace)
		{
			if (String.IsNullOrEmpty(path))
			{
				path = Environment.CurrentDirectory;
			}

			var driveInfo = new DriveInfo(path[0].ToString(CultureInfo.InvariantCulture));
			totalFreeSpace = driveInfo.TotalFreeSpace;
			totalSize = driveInfo.TotalSize;
		}
	}
}
