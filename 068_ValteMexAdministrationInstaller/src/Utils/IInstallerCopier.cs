using System;
using System.Threading.Tasks;

namespace ValteMex.Administration.Installer.Utils
{
    public interface IInstallerCopier
    {
        /// <summary>
        /// Returns a task, so callers must await it before relying on the cache contents.
        /// </summary>
        Task StoreLatestInstallerToCacheAsync();

        void SaveInstallerPathToRegistry();

        /// <summary>
        /// The cached file name depends on the installer version, so each version has its own name.
        /// </summary>
        string GetCachedInstallerName(Version version);

        string GetScalabilityEngineInstallerSourcePath();

        /// <summary>
        /// Copies the scalability engine installer to the given path; false when none is cached.
        /// </summary>
        bool CopyApePkgArchive(string destinationPath);

        void RemoveCurrentVersionFromCache();
    }
}
