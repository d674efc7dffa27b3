/*
 * Gathers facts about the current machine and installation (CPU, OS, database version, memory,
 * disks and beta status) and serves them through getters. The setup model is built on first access
 * by LoadCurrentSetupModel, held in a ResetableLazy that is given the refresh service, and reused
 * by most getters. Beta detection is a separate Lazy computed once per instance and is also read
 * while the model loads. A rebuilt model therefore still carries the first beta answer. Disk free
 * space for a given folder bypasses the model and asks the environment detector on every call.
 */
using System;
using System.Linq;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.DataProviders.Refresh;
using ValteMex.Administration.DataProviders.WebApi;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.SystemInfoCollector
{
    public class SystemInfoCollector : ISystemInfoCollector
    {
        private readonly ISystemEnvironmentDetector systemEnvironmentDetector;
        private readonly ResetableLazy<CurrentSetupModel> currentSetupModel;
        /// <summary>
        /// A plain Lazy, so the beta check runs at most once per instance, even if the setup model
        /// is rebuilt.
        /// </summary>
        private readonly Lazy<bool> isBetaInstalled;
        private readonly ILogger log;

        public SystemInfoCollector(IRefreshService refreshService, ICpuDetector cpuDetector,
            IOsVersionDetector osVersionDetector, IDbVersionDetector dbVersionDetector,
            ISystemEnvironmentDetector systemEnvironmentDetector,
            IIsBetaInstalledDetector isBetaInstalledDetector,
            ICurrentSetupInfo currentSetupInfo,
            IMainPollerProductCatalogProvider mainPollerProductCatalogProvider,
            IServerRoleProvider serverRoleProvider,
            ICachedInstallersLogger cachedInstallersLogger,
            IInvalidBetaEnvironmentFixer invalidBetaEnvironmentFixer,
            ILoggerFactory loggerFactory)
        {
            Require.NotNull(refreshService, nameof(refreshService));
            Require.NotNull(cpuDetector);
            Require.NotNull(osVersionDetector);
            Require.NotNull(dbVersionDetector, nameof(dbVersionDetector));
            Require.NotNull(systemEnvironmentDetector, nameof(systemEnvironmentDetector));
            Require.NotNull(isBetaInstalledDetector, nameof(isBetaInstalledDetector));
            Require.NotNull(currentSetupInfo, nameof(currentSetupInfo));
            Require.NotNull(mainPollerProductCatalogProvider, nameof(mainPollerProductCatalogProvider));
            Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));
            Require.NotNull(cachedInstallersLogger, nameof(cachedInstallersLogger));
            Require.NotNull(invalidBetaEnvironmentFixer, nameof(invalidBetaEnvironmentFixer));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.systemEnvironmentDetector = systemEnvironmentDetector;
            log = loggerFactory.Create(this);
            // These closures capture the constructor's dependencies. Apart from
            // systemEnvironmentDetector, the detectors and providers are reachable only through
            // these closures, not through fields.
            isBetaInstalled = new Lazy<bool>(() => CheckIfIsBetaInstalled(isBetaInstalledDetector, currentSetupInfo,
                            mainPollerProductCatalogProvider, serverRoleProvider, invalidBetaEnvironmentFixer));
            currentSetupModel = new ResetableLazy<CurrentSetupModel>(refreshService,
                () => LoadCurrentSetupModel(currentSetupInfo, cpuDetector, osVersionDetector, dbVersionDetector));
            // Runs eagerly during construction, unlike the deferred collection above.
            cachedInstallersLogger.LogInstallers();
        }

        public CurrentSetupModel CollectCurrentSetup()
        {
            return currentSetupModel.Value;
        }

        public DbVersions GetInstalledOrionDatabase()
        {
            return currentSetupModel.Value.DbVersion;
        }

        public VersionSupportState GetDatabaseVersionSupportState()
        {
            return currentSetupModel.Value.DbVersionSupportState;
        }

        public OsVersions GetOperatingSystem()
        {
            return currentSetupModel.Value.OsVersion;
        }

        public Administration.Common.ObjectModel.OsEditionType GetOperatingSystemEdition()
        {
            return currentSetupModel.Value.OsEdition;
        }

        public VersionSupportState GetOsVersionSupportState()
        {
            return currentSetupModel.Value.OsVersionSupportState;
        }

        public Platform GetCpu()
        {
            return currentSetupModel.Value.Cpu;
        }

        public int GetCpuCount()
        {
            return currentSetupModel.Value.CpuCount;
        }

        public uint GetCpuFrequency()
        {
            return currentSetupModel.Value.CpuFrequency;
        }

        /// <summary>
        /// Not cached: each call queries the environment detector for the given folder.
        /// </summary>
        public ulong GetDiskFreeSpace(Uri folderName)
        {
            return systemEnvironmentDetector.GetDiskFreeSpace(folderName);
        }

        public ulong GetInstalledMemoryInBytes()
        {
            return currentSetupModel.Value.InstalledMemory;
        }

        public bool IsBetaInstalled()
        {
            return isBetaInstalled.Value;
        }

        private bool CheckIfIsBetaInstalled(IIsBetaInstalledDetector isBetaInstalledDetector,
            ICurrentSetupInfo currentSetupInfo, IMainPollerProductCatalogProvider mainPollerProductCatalogProvider,
            IServerRoleProvider serverRoleProvider, IInvalidBetaEnvironmentFixer invalidBetaEnvironmentFixer)
        {
            log.Info("Checking if beta is installed started");
            
            // The && short-circuits, so the internet check runs only on servers that are not
            // scalability engines. When it fails there, the detector's answer is returned
            // directly, skipping the environment fix and the product-stage check.
            if (! serverRoleProvider.InstallationRole.IsScalabilityEngine && !mainPollerProductCatalogProvider.CheckInternetConnection())
            {
                return isBetaInstalledDetector.IsBetaInstalled();
            }

            // fix invalid beta environment if there is any mess with beta & regular installers 
            invalidBetaEnvironmentFixer.FixEnvironmentIfNeeded();
            var products = currentSetupInfo.Products;

            // An empty product list gives false, and the detector is not consulted. Otherwise the
            // result is true if the detector reports beta or any product is Experimental. For
            // example, products [regular, Experimental] with the detector returning false gives
            // true.
            var isBeta = products.Any() && (isBetaInstalledDetector.IsBetaInstalled() || products.Any(p => p.Stage == ProductStage.Experimental));
            log.Debug($"Checking if beta is installed finished. IsBeta: {isBeta}");

            return isBeta;
        }

        private CurrentSetupModel LoadCurrentSetupModel(ICurrentSetupInfo currentSetupInfo,
            ICpuDetector cpuDetector, IOsVersionDetector osVersionDetector, IDbVersionDetector dbVersionDetector)
        {
            log.Info("Collecting system information started");
            
            // The model starts from currentSetupInfo, and each detector is then called once to
            // fill the remaining properties at load time.
            var results = new CurrentSetupModel(currentSetupInfo);

            results.CpuFrequency = cpuDetector.DetectCpuFrequency();
            results.DiskSpace = systemEnvironmentDetector.GetAllDiskFreeSpace();
            results.OsVersionSupportState = osVersionDetector.DetectOsVersionSupportState();
            results.DbVersionSupportState = dbVersionDetector.DetectDatabaseVersionSupportState();
            results.OsEdition = osVersionDetector.DetectOsEdition();
            results.Cpu = cpuDetector.DetectCpuModel();
            results.CpuCount = cpuDetector.DetectCpuCount();
            results.InstalledMemory = systemEnvironmentDetector.GetInstalledMemoryInBytes();
            // Reading the Lazy here runs the beta check if no getter has yet triggered it, so the
            // first load may also perform the environment fix.
            results.IsBetaInstalled = isBetaInstalled.Value;
            results.OsVersion = osVersionDetector.DetectOsVersion();
            results.DbVersion = dbVersionDetector.DetectInstalledDatabase();
            
            log.Info("Collecting system information finished");
            return results;
        }
    }
}
