/*
 * Estimates how much disk space the pending install chain needs on each drive and raises one error
 * issue for each drive whose free space falls short. GetDiskSpaceIssues drives the flow: it
 * filters the chain by conditions, drops items already installed, builds the location-to-folder
 * map, turns each item into per-drive DiskUsage records, keeps only the largest version per
 * product, sums by drive and compares each sum with the drive's free space. The locationMapping
 * field is rebuilt on every run and must be set before any usage is built, because GetDrive reads
 * it. All sizes are in MB.
 */
namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ValteMex.Administration.Common.Installer;
    using ValteMex.Administration.Common.Installer.Session;
    using ValteMex.Administration.Common.ObjectModel;
    using ValteMex.Administration.Common.Utils.Extensions;
    using ValteMex.Administration.Contract.Installer.i18n;
    using ValteMex.Administration.Contract.Utils;
    using ValteMex.Administration.Contract.Utils.Extensions;
    using Valtemex.Administration.ActiveDiagnosticsManager;
    using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
    using ValteMex.Orion.ActiveDiagnostics.Contract;
    using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
    using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;
    using SystemInterface.IO;
    using Path = System.IO.Path;
    using ProductModel = ValteMex.Administration.ProductCatalog.Model.ProductModel;

    public class DiskSpaceCheckSuite : DiagnosticSuiteBase
    {
        /// <summary>
        /// Serves both as the untranslated suite name and as the key passed to the translator for
        /// DisplayName.
        /// </summary>
        public const string SuiteName = "Not enough free disk space";

        private readonly IInstallerConditionEvaluator conditionEvaluator;
        private readonly ICurrentSetupInfo currentSetupInfo;
        private readonly IDiagnosticLog diagnosticLog;
        private readonly IExtendedEnvironment environmentUtil;
        /// <summary>
        /// Root of the folder installers are downloaded to; every download usage is charged to this
        /// drive.
        /// </summary>
        private readonly string installersLocationDrive;
        private readonly IPath pathUtil;
        /// <summary>
        /// Root of the Windows system directory; Windows Installer cache usage is charged to this
        /// drive.
        /// </summary>
        private readonly string systemDrive;
        private readonly ISystemInfoCollector systemInfoCollector;
        private readonly ITranslator translator;
        private readonly ValteMex.Administration.Common.Installer.Session.IInstallerVariablesStore variableStore;

        /// <summary>
        /// Maps each supported installation location to a folder path; filled by GetDiskSpaceIssues
        /// on each run, so it is null until the first check.
        /// </summary>
        private Dictionary<ValteMex.ReleaseManagement.Model.InstallationLocation, string> locationMapping;

        public DiskSpaceCheckSuite(IExtendedEnvironment environmentUtil, IPath pathUtil, IDiagnosticLog diagnosticLog,
            ITranslator translator, ISystemInfoCollector systemInfoCollector,
            ValteMex.Administration.Common.Installer.Session.IInstallerVariablesStore variableStore,
            IInstallerPathsProvider installerPathsProvider, IInstallerConditionEvaluator conditionEvaluator,
            ICurrentSetupInfo currentSetupInfo)
        {
            Require.NotNull(diagnosticLog, "diagnosticLog");
            Require.NotNull(environmentUtil, "environmentUtil");
            Require.NotNull(pathUtil, "pathUtil");
            Require.NotNull(translator, "translator");
            Require.NotNull(systemInfoCollector, "systemInfoCollector");
            Require.NotNull(variableStore, "variableStore");
            Require.NotNull(installerPathsProvider, "installerPathsProvider");
            Require.NotNull(conditionEvaluator, "conditionEvaluator");
            Require.NotNull(currentSetupInfo, "currentSetupInfo");
            Require.NotNull(translator, "translator");

            this.environmentUtil = environmentUtil;
            this.pathUtil = pathUtil;
            this.diagnosticLog = diagnosticLog;
            this.translator = translator;
            this.systemInfoCollector = systemInfoCollector;
            this.variableStore = variableStore;
            this.conditionEvaluator = conditionEvaluator;
            this.currentSetupInfo = currentSetupInfo;

            // Both roots are taken once here with System.IO.Path rather than pathUtil, so they
            // stay fixed for the lifetime of the instance; for example, a system directory of
            // C:\Windows\System32 gives "C:\".
            this.systemDrive = Path.GetPathRoot(Environment.SystemDirectory);
            this.installersLocationDrive = Path.GetPathRoot(installerPathsProvider.InstallersLocation);
        }

        public override string DisplayName
        {
            get { return this.translator.Translate(SuiteName); }
        }

        /// <summary>
        /// Not mandatory, and ExecutionScenario.All below lets it run in every scenario.
        /// </summary>
        public override bool IsMandatory
        {
            get { return false; }
        }

        public override ExecutionScenario ExecutionScenario
        {
            get { return ExecutionScenario.All; }
        }

        /// <summary>
        /// The base class invokes the returned delegate with the install chain to collect the
        /// issues.
        /// </summary>
        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return GetDiskSpaceIssues;
        }

        private ICustomerIssue[] GetDiskSpaceIssues(InstallChainModel chain)
        {
            // A null chain throws InvalidOperationException instead of producing an empty result.
            Require.Constraint<InvalidOperationException>(() => chain != null,
                "InstallChainModel missing, please make sure DiskSpaceCheckSuite has been initialized");
            IEnumerable<InstallChainItem> chainFiltered = this.conditionEvaluator.Filter(chain.InstallChain);
            // The filtered items are materialized here because both LogChain and the size
            // calculation enumerate them.
            var itemsToExecute = RemoveAlreadyInstalledItems(chainFiltered).ToArrayIfNeeded();
            LogChain(itemsToExecute);

            // This must run before the size calculation, since GetInstallationDiskUsage resolves
            // drives through this map.
            this.locationMapping = GetLocationMapping();

            Dictionary<string, long> requiredSizeByInstallationLocation = GetRequiredSizeByInstallationLocation(itemsToExecute);
            LogSpaceRequirements(requiredSizeByInstallationLocation);

            // Each drive yields at most one issue, so an empty array means every drive has enough
            // space.
            return GetSpaceIssuesByDrive(requiredSizeByInstallationLocation).ToArrayIfNeeded();
        }

        /// <summary>
        /// An item is kept only if no installed component and no installed product matches both its
        /// product id and version; an item whose product is installed at another version stays in
        /// the chain.
        /// </summary>
        private IEnumerable<InstallChainItem> RemoveAlreadyInstalledItems(IEnumerable<InstallChainItem> itemsToExecute)
        {
            return itemsToExecute.Where(item =>
                this.currentSetupInfo.Components.All(component =>
                    !component.IsEqual(item.ProductId, item.ProductVersion)) &&
                this.currentSetupInfo.Products.All(product => !product.IsEqual(item.ProductId, item.ProductVersion)));
        }

        /// <summary>
        /// Only these three locations are mapped, so GetDrive throws KeyNotFoundException for any
        /// other location; the installation folder is read from the variable store at check time,
        /// so it reflects the directory currently chosen.
        /// </summary>
        private Dictionary<ValteMex.ReleaseManagement.Model.InstallationLocation, string> GetLocationMapping()
        {
            return new Dictionary<ValteMex.ReleaseManagement.Model.InstallationLocation, string>
            {
                { ValteMex.ReleaseManagement.Model.InstallationLocation.CommonProgramFiles, this.environmentUtil.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) },
                { ValteMex.ReleaseManagement.Model.InstallationLocation.ProgramData, this.environmentUtil.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) },
                { ValteMex.ReleaseManagement.Model.InstallationLocation.InstallationFolder, this.variableStore.GetVariable(InstallationContextVariables.InstallDirVariableName) }
            };
        }

        /// <summary>
        /// Regroups the per-product usages by drive and sums each group; for example, usages C:\
        /// 100, D:\ 500 and C:\ 100 give C:\ 200 and D:\ 500.
        /// </summary>
        private Dictionary<string, long> GetRequiredSizeByInstallationLocation(IEnumerable<InstallChainItem> chain)
        {
            return GetDiskUsagesOfProducts(chain)
                .GroupBy(x => x.Drive)
                .ToDictionary(g => g.Key, GetTotalSize);
        }

        /// <summary>
        /// Usages are grouped by product id so that several versions of one product in the chain
        /// are not all counted.
        /// </summary>
        private IEnumerable<DiskUsage> GetDiskUsagesOfProducts(IEnumerable<InstallChainItem> chain)
        {
            return chain
                .SelectMany(GetDiskUsages)
                .GroupBy(x => x.ProductId)
                .SelectMany(GetLargestTotalSizeOfProductVersion);
        }

        /// <summary>
        /// Picks the version whose usages sum highest; for example, version 1 with 500 + 100 + 100
        /// = 700 MB beats an upgrade version 2 with 120 + 120 = 240 MB, so only version 1's records
        /// are kept.
        /// </summary>
        private static IEnumerable<DiskUsage> GetLargestTotalSizeOfProductVersion(IEnumerable<DiskUsage> productDiskUsages)
        {
            return productDiskUsages
                .GroupBy(x => x.ProductVersion)
                .MaxBy(GetTotalSize);
        }

        private static long GetTotalSize(IEnumerable<DiskUsage> diskUsages)
        {
            return diskUsages.Sum(x => x.Size);
        }

        /// <summary>
        /// Lazily yields one to three usages per item: installation space, download and, for MSI or
        /// MSP resources, the installer cache.
        /// </summary>
        private IEnumerable<DiskUsage> GetDiskUsages(InstallChainItem installChainItem)
        {
            // Upgrade items are charged no installation space, only download and cache space.
            if (!installChainItem.IsForUpgrade)
            {
                yield return GetInstallationDiskUsage(installChainItem);
            }

            // there's always full installer download (maybe even .exe download for Windows installers)
            yield return GetDownloadDiskUsage(installChainItem);

            // expanding the .msi/.msp into Windows Installer Cache
            if (IsWindowsInstaller(installChainItem))
            {
                yield return GetWindowsInstallerCacheDiskUsage(installChainItem);
            }
        }

        /// <summary>
        /// Only MSI and MSP resources count as Windows Installer packages here.
        /// </summary>
        private static bool IsWindowsInstaller(InstallChainItem installChainItem)
        {
            return installChainItem.ResourceType == ValteMex.ReleaseManagement.Model.ResourceType.Msi ||
                   installChainItem.ResourceType == ValteMex.ReleaseManagement.Model.ResourceType.Msp;
        }

        /// <summary>
        /// The cache copy is sized like the installer itself and is charged to the system drive.
        /// </summary>
        private DiskUsage GetWindowsInstallerCacheDiskUsage(InstallChainItem installChainItem)
        {
            return new DiskUsage(
                drive: this.systemDrive,
                size: installChainItem.InstallerSizeMbytes,
                productId: installChainItem.ProductId,
                productVersion: installChainItem.ProductVersion);
        }

        /// <summary>
        /// The downloaded installer is sized by InstallerSizeMbytes and charged to the installers
        /// drive.
        /// </summary>
        private DiskUsage GetDownloadDiskUsage(InstallChainItem installChainItem)
        {
            return new DiskUsage(
                drive: this.installersLocationDrive,
                size: installChainItem.InstallerSizeMbytes,
                productId: installChainItem.ProductId,
                productVersion: installChainItem.ProductVersion);
        }

        /// <summary>
        /// Installation space is charged to the root of the folder mapped for the item's
        /// installation location.
        /// </summary>
        private DiskUsage GetInstallationDiskUsage(InstallChainItem installChainItem)
        {
            return new DiskUsage(
                drive: this.GetDrive(installChainItem.InstallationLocation),
                size: installChainItem.RequiredInstallationSpaceMbytes,
                productId: installChainItem.ProductId,
                productVersion: installChainItem.ProductVersion);
        }

        /// <summary>
        /// Writes one debug line per drive with its summed requirement in MB.
        /// </summary>
        private void LogSpaceRequirements(Dictionary<string, long> requiredSizeByInstallationLocation)
        {
            foreach (var requiredSize in requiredSizeByInstallationLocation)
            {
                this.diagnosticLog.DebugFormat("Space required on drive {0}: {1} MB", requiredSize.Key,
                    requiredSize.Value);
            }
        }

        /// <summary>
        /// Writes the sizes and location of every item that will be executed, before any space is
        /// summed.
        /// </summary>
        private void LogChain(IEnumerable<InstallChainItem> chain)
        {
            foreach (var item in chain)
            {
                this.diagnosticLog.DebugFormat(
                    "{0} installer size: {1} MB; required installation space: {2} MB; installation location: {3}",
                    item.InstallerName,
                    item.InstallerSizeMbytes,
                    item.RequiredInstallationSpaceMbytes,
                    item.InstallationLocation);
            }
        }

        /// <summary>
        /// CheckDriveSpace returns null for drives with enough space; those nulls are dropped here,
        /// and the sequence stays lazy until the caller materializes it.
        /// </summary>
        private IEnumerable<ICustomerIssue> GetSpaceIssuesByDrive(
            Dictionary<string, long> requiredSizeByInstallationLocation)
        {
            // Each key is an uppercased drive root such as "C:\", which is wrapped in a Uri for
            // the free-space query.
            return requiredSizeByInstallationLocation.Select(item => CheckDriveSpace(new Uri(item.Key), item.Value))
                .Where(issue => issue != null);
        }

        private string GetDrive(ValteMex.ReleaseManagement.Model.InstallationLocation installationLocation)
        {
            return this.pathUtil.GetPathRoot(this.locationMapping[installationLocation]);
        }

        private ICustomerIssue CheckDriveSpace(Uri path, long requiredDiskSpaceMbytes)
        {
            // The collector's result is converted from bytes to MB so that it can be compared with
            // the MB requirement.
            var freeDiskSpace = this.systemInfoCollector.GetDiskFreeSpace(path).BytesToMbytes();
            this.diagnosticLog.DebugFormat("Free space on drive {0}: {1} MB", path.OriginalString,
                freeDiskSpace);
            // The requirement is converted to an unsigned value for the comparison, so a negative
            // requirement throws OverflowException.
            if (freeDiskSpace < Convert.ToUInt64(requiredDiskSpaceMbytes))
            {
                var drive = this.pathUtil.GetPathRoot(path.OriginalString);
                string description = this.translator.Translate(
                    "Drive {0} does not have enough free disk space to install the software. The installation requires at least {1} MB on drive {0}.",
                    drive, requiredDiskSpaceMbytes);
                // The amount to free is the shortfall; for example, 1200 MB required with 800 MB
                // free asks the user to free 400 MB.
                string resolution = this.translator.Translate("Free at least {0} MB on {1}.",
                    Convert.ToUInt64(requiredDiskSpaceMbytes) - freeDiskSpace, drive);
                // Marked as an error and as a known upgrade issue, stamped with the local time of
                // the check.
                return new CustomerIssue
                {
                    Name = this.DisplayName,
                    Description = description,
                    Resolution = resolution,
                    IsKnownUpgradeIssue = true,
                    IsError = true,
                    FinishTime = DateTime.Now
                };
            }

            return null;
        }
        
        /// <summary>
        /// One requirement record that ties a size in MB to a drive root and to the product id and
        /// version it came from.
        /// </summary>
        private class DiskUsage
        {
            public DiskUsage(string drive, long size, string productId, Version productVersion)
            {
                // Uppercasing the drive root lets roots that differ only in case fall into one
                // drive group.
                Drive = drive.ToUpperInvariant();
                Size = size;
                ProductId = productId;
                ProductVersion = productVersion;
            }

            public string Drive { get; }
            
            public long Size { get; }
            
            public string ProductId { get; }
            
            public Version ProductVersion { get; }
        }
    }
}
