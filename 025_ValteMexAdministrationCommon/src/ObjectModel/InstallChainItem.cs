using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.ObjectModel
{
    /// <summary>
    /// One step of an install chain: a catalog product together with one of its installers.
    /// </summary>
    [Serializable]
    public class InstallChainItem
    {
        public InstallChainItem()
        {
        }

        /// <summary>
        /// An item for a product alone, without an installer (a virtual product).
        /// </summary>
        public InstallChainItem(ProductModel product, string displayVersion)
        {
            Model = product;
            Id = product.Id;
            ProductId = product.Id;
            ProductName = product.Name;
            ProductVersion = product.Version;
            ProductDisplayVersion = displayVersion;
            Type = product.Type;
            LicenseName = product.LicenseName;
            Stage = product.Stage;
            IsAutomaticUpdateAvailable = product.IsAutomaticUpdateAvailable;
            OsVersions = product.SystemRequirements?.SupportedOS ?? Enumerable.Empty<OsVersions>();
            DbVersions = product.SystemRequirements?.SupportedDatabases ?? Enumerable.Empty<DbVersions>();
            CpuSpecification = product.SystemRequirements?.CpuSpecification;
        }

        public InstallChainItem(ProductModel product, InstallerModel installer, string displayVersion, bool isForUpgrade = false)
            : this(product, displayVersion)
        {
            IsForUpgrade = isForUpgrade;
            InstallerName = installer.Name;
            InstallerDisplayName = installer.DisplayName;
            Platform = installer.Cpu;
            InstallerRepository = installer.Repository;
            InstallerChecksum = installer.Checksum;
            InstallerVersion = installer.Version;
            InstallerProductCode = installer.ProductCode;
            InstallerUpgradeCode = installer.UpgradeCode;
            InstallerConditions = installer.Conditions ?? Enumerable.Empty<ConditionBase>();
            InstallerSizeMbytes = installer.Size / (1024 * 1024);
            ResourceType = installer.InstallType;
            RequiredInstallationSpaceMbytes = installer.RequiredInstallationSpaceMbytes;
            RequiredMemoryMbytes = installer.RequiredMemoryInMbytes;
            InstallationLocation = installer.InstallationLocation;
            CommandLine = installer.CommandLine;
            SkipFilesInUseDialog = installer.SkipFilesInUseDialog;
        }

        public string Id { get; set; }

        public string ProductId { get; set; }

        public string ProductName { get; set; }

        public Version ProductVersion { get; set; }

        public string ProductDisplayVersion { get; set; }

        public PackageType Type { get; set; }

        public string LicenseName { get; set; }

        public bool IsForUpgrade { get; set; }

        public bool IsInstalled { get; set; }

        public bool IsVirtual { get; set; }

        public bool IsAutomaticUpdateAvailable { get; set; }

        public bool IsRequiredByProductDependencies { get; set; }

        public string InstallerName { get; set; }

        public string InstallerDisplayName { get; set; }

        public Platform Platform { get; set; }

        public ProductModel Model { get; set; }

        public CpuSpecification CpuSpecification { get; set; }

        public Uri InstallerRepository { get; set; }

        public string InstallerChecksum { get; set; }

        public Version InstallerVersion { get; set; }

        public string InstallerProductCode { get; set; }

        public string InstallerUpgradeCode { get; set; }

        public InstallerSource InstallerSource { get; set; }

        public ResourceType ResourceType { get; set; }

        public long InstallerSizeMbytes { get; set; }

        public int RequiredInstallationSpaceMbytes { get; set; }

        public int RequiredMemoryMbytes { get; set; }

        public InstallationLocation InstallationLocation { get; set; }

        public ProductStage Stage { get; set; }

        public string CommandLine { get; set; }

        public bool SkipFilesInUseDialog { get; set; }

        public IEnumerable<ConditionBase> InstallerConditions { get; set; } = Enumerable.Empty<ConditionBase>();

        public IEnumerable<OsVersions> OsVersions { get; set; } = Enumerable.Empty<OsVersions>();

        public IEnumerable<DbVersions> DbVersions { get; set; } = Enumerable.Empty<DbVersions>();

        /// <summary>
        /// Marks the item as a virtual product: there is no installer to download or run.
        /// </summary>
        public InstallChainItem TransformToVirtualChainItem()
        {
            IsVirtual = true;
            InstallerName = null;
            InstallerRepository = null;
            InstallerChecksum = null;
            return this;
        }

        public override string ToString()
        {
            return $"{ProductId} {ProductVersion} {InstallerName}";
        }
    }
}
