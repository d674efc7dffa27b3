using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.SystemInfoCollector.Detectors
{
    /// <summary>
    /// Free disk space from the drives the system reports, installed memory from WMI
    /// (Win32_PhysicalMemory).
    /// </summary>
    public class SystemEnvironmentDetector : ISystemEnvironmentDetector
    {
        /// <summary>
        /// The drive holding the folder is the ready drive with the longest root that the folder
        /// path starts with; 0 when there is none.
        /// </summary>
        public ulong GetDiskFreeSpace(Uri folderName)
        {
            Require.NotNull(folderName, nameof(folderName));

            string path = folderName.IsAbsoluteUri ? folderName.LocalPath : folderName.OriginalString;
            DriveInfo drive = DriveInfo.GetDrives()
                .Where(d => d.IsReady && path.StartsWith(d.RootDirectory.FullName, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(d => d.RootDirectory.FullName.Length)
                .FirstOrDefault();

            return drive == null ? 0 : (ulong)drive.AvailableFreeSpace;
        }

        public IEnumerable<DiskModel> GetAllDiskFreeSpace()
        {
            return DriveInfo.GetDrives()
                .Where(d => d.IsReady && d.DriveType == DriveType.Fixed)
                .Select(d => new DiskModel { Name = d.Name, FreeSpace = (ulong)d.AvailableFreeSpace })
                .ToList();
        }

        public ulong GetInstalledMemoryInBytes()
        {
            using (var searcher = new System.Management.ManagementObjectSearcher("select Capacity from Win32_PhysicalMemory"))
            {
                return searcher.Get()
                    .Cast<System.Management.ManagementBaseObject>()
                    .Aggregate(0UL, (sum, item) => sum + Convert.ToUInt64(item["Capacity"]));
            }
        }
    }
}
