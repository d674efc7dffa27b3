using System;
using System.Collections.Generic;
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.Common.Installer
{
    public interface ISystemEnvironmentDetector
    {
        /// <summary>
        /// Checks disk space free for a given disk target folder.
        /// </summary>
        /// <param name="folderName">disk target folder name</param>
        /// <returns>Free space in bytes for given folder name. 0 if disk isn't found</returns>
        ulong GetDiskFreeSpace(Uri folderName);

        /// <summary>
        /// Returns the free space of every disk, where GetDiskFreeSpace covers a single folder.
        /// </summary>
        IEnumerable<DiskModel> GetAllDiskFreeSpace();

        /// <summary>
        /// Obtains amount of physical installed memory from system (Win32_PhysicalMemory)
        /// </summary>
        /// <returns>installed memory in bytes</returns>
        ulong GetInstalledMemoryInBytes();
    }
}
