using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.ObjectModel
{
    /// <summary>
    /// The installed products together with what was detected about this machine.
    /// </summary>
    public class CurrentSetupModel
    {
        public CurrentSetupModel(ICurrentSetupInfo currentSetupInfo)
        {
            Products = currentSetupInfo.Products;
            Components = currentSetupInfo.Components;
            OsVersion = currentSetupInfo.OsVersion;
            DbVersion = currentSetupInfo.DbVersion;
        }

        public IReadOnlyList<ProductModel> Products { get; }

        public IReadOnlyList<ProductModel> Components { get; }

        public OsVersions OsVersion { get; set; }

        public OsEditionType OsEdition { get; set; }

        public VersionSupportState OsVersionSupportState { get; set; }

        public DbVersions DbVersion { get; set; }

        public VersionSupportState DbVersionSupportState { get; set; }

        public Platform Cpu { get; set; }

        public int CpuCount { get; set; }

        public uint CpuFrequency { get; set; }

        public ulong InstalledMemory { get; set; }

        public IEnumerable<DiskModel> DiskSpace { get; set; } = Enumerable.Empty<DiskModel>();

        public bool IsBetaInstalled { get; set; }
    }

    /// <summary>
    /// The free space of one disk.
    /// </summary>
    public class DiskModel
    {
        public string Name { get; set; }

        public ulong FreeSpace { get; set; }
    }
}
