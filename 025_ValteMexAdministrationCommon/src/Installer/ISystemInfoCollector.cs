using ValteMex.Administration.Common.ObjectModel;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.Installer
{
    /// <summary>
    ///     Collects information about system and products installed
    /// </summary>
    public interface ISystemInfoCollector
    {
        /// <summary>
        /// Gathers the installed products into one current setup model.
        /// </summary>
        CurrentSetupModel CollectCurrentSetup();
        DbVersions GetInstalledOrionDatabase();
        VersionSupportState GetDatabaseVersionSupportState();
        OsVersions GetOperatingSystem();
        OsEditionType GetOperatingSystemEdition();
        VersionSupportState GetOsVersionSupportState();
        /// <summary>
        /// Returns the CPU as a Platform value.
        /// </summary>
        Platform GetCpu();
        /// <summary>
        /// Checks disk space free for a given disk target folder.
        /// </summary>
        /// <param name="folderName">disk target folder name</param>
        /// <returns>Free space in bytes for given folder name. 0 if disk isn't found</returns>
        ulong GetDiskFreeSpace(System.Uri folderName);

        /// <summary>
        /// Obtains amount of physical installed memory from system (Win32_PhysicalMemory)
        /// </summary>
        /// <returns>installed memory in bytes</returns>
        ulong GetInstalledMemoryInBytes();
        /// <summary>
        /// Checks whether a beta version is installed.
        /// </summary>
        bool IsBetaInstalled();

        /// <summary>
        /// Gets the number of CPUs of the system
        /// </summary>
        /// <returns>CPU count</returns>
        int GetCpuCount();

        /// <summary>
        /// Gets the frequency of one primary CPU in MHz
        /// </summary>
        uint GetCpuFrequency();
    }
}
