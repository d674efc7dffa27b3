/*
 * Manages installer executables in an installers folder under the common application data
 * directory, named "ValteMex.Installer-" plus a version plus ".exe". The constructor sets destFile
 * to the cached name for the host application version. Storing copies the installer from
 * options.OnlineExePath onto destFile, records the path through installerVersionStore and
 * registers a RunOnce command that deletes every other cached installer. The other members look
 * up, copy out or delete the cached file for a version. SaveInstallerPathToRegistry fills in the
 * registry record from the core registry version when the recorded path is missing or its file is
 * gone.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Helpers;
using ValteMex.Administration.Utils.Registry;
using SystemInterface.IO;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;

namespace ValteMex.Administration.Installer.Utils
{
    internal class InstallerCopier : IInstallerCopier
    {
        private const string InstallerNamePrefix = "ValteMex.Installer-";

        private readonly IOptions options;
        private readonly IFile file;
        private readonly IDirectory directory;
        private readonly ILogger logger;
        private readonly IHostConfiguration hostConfiguration;
        private readonly IRebootHelper rebootHelper;
        private readonly IInstallerVersionRegistryStore installerVersionStore;
        private readonly IFilesAttributeSetter filesAttributeSetter;
        private readonly IRegistryProvider registryProvider;
        /// <summary>
        /// Full path of the cache folder; GetCachedInstallerName and GetInstallersToDelete both
        /// build on it.
        /// </summary>
        private readonly string installersCache;
        /// <summary>
        /// Cached installer path for the host application version, or empty when building the name
        /// failed.
        /// </summary>
        private readonly string destFile;

        public InstallerCopier(IOptions options,
                               IFile file,
                               IDirectory directory,
                               IRebootHelper rebootHelper,
                               IHostConfiguration hostConfiguration,
                               IExtendedEnvironment extendedEnvironment,
                               IInstallerVersionRegistryStore installerVersionStore,
                               Func<Type, ILogger> loggerFactory,
                               IFilesAttributeSetter filesAttributeSetter,
                               IRegistryProvider registryProvider)
        {
            Require.NotNull(options, "options");
            Require.NotNull(filesAttributeSetter, "filesAttributeSetter");
            Require.NotNull(file, "file");
            Require.NotNull(directory, "directory");
            Require.NotNull(rebootHelper, "rebootHelper");
            Require.NotNull(hostConfiguration, "hostConfiguration");
            Require.NotNull(extendedEnvironment, "extendedEnvironment");
            Require.NotNull(installerVersionStore, "installerVersionStore");
            Require.NotNull(registryProvider, "registryProvider");

            this.options = options;
            this.file = file;
            this.directory = directory;
            this.rebootHelper = rebootHelper;
            this.installerVersionStore = installerVersionStore;
            this.hostConfiguration = hostConfiguration;
            this.filesAttributeSetter = filesAttributeSetter;
            logger = loggerFactory(GetType());
            installersCache = Path.Combine(extendedEnvironment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex\\Installers");
            // This line must stay after the assignments of logger and installersCache, because
            // GetCachedInstallerName uses both.
            destFile = GetCachedInstallerName(hostConfiguration.AppVersion);
            this.registryProvider = registryProvider;
        }

        /// <inheritdoc />
        public async System.Threading.Tasks.Task StoreLatestInstallerToCacheAsync()
        {
            // The method contains no await, so it runs synchronously on the caller's thread, and
            // an exception from copying or from the RunOnce step faults the returned task.
            if (string.IsNullOrEmpty(destFile))
            {
                logger.Error("Unable to retrieve destination file in cache. Installer will not be copied to cache.");
                return;
            }

            if (file.Exists(destFile))
            {
                logger.Info($"File '{destFile}' is already in installers cache. Installer will be replaced.");
            }

            // Overwrites any existing file of the same name. If OnlineExePath is blank or the copy
            // fails, the exception ends the method before the registry write and the RunOnce step.
            CopyToInstallerCache();

            installerVersionStore.WriteLatestInstallerInfo(destFile);

            // Runs after destFile is in place, so the cleanup command lists every other cached
            // installer but not this one.
            SetRunOnceToDeleteObsoleteInstallers();
            logger.Info($"Installer was successfully cached to '{destFile}'.");
        }

        public void SaveInstallerPathToRegistry()
        {
            try
            {
                logger.Info("Saving installer path to the registry");

                string fullInstallerPath;
                // Skips the work when the registry already points at a file that exists; the out
                // value is used only in the log message.
                if (!ShouldSaveInstallerPathToRegistry(out fullInstallerPath))
                {
                    logger.Info($"Path to installer {fullInstallerPath} already saved in registry");
                    return;
                }

                // Builds the path from the core version in the registry, not from destFile, so it
                // can name an installer for a version other than the host application's.
                string installerPath = GetInstallerPathFromInstallersFolder();

                if (string.IsNullOrEmpty(installerPath))
                {
                    logger.Warn("Cannot get ValteMex.Installer path from Installers folder");
                    return;
                }

                if (file.Exists(installerPath))
                {
                    installerVersionStore.WriteLatestInstallerInfo(installerPath);
                    logger.Info($"Installer path {installerPath} successfully saved to registry");
                }
                else
                {
                    logger.Warn($"File {installerPath} does not exists, skipping saving it's path to registry");
                }

            }
            catch (Exception ex)
            {
                // Any exception here is logged by its message only and swallowed, so callers never
                // see it.
                logger.Error("Failed to save latest installer path to registry. " + ex.Message);
            }
        }

        public string GetCachedInstallerName(Version version)
        {
            try
            {
                string installerName = $"{InstallerNamePrefix}{version}.exe";
                return Path.Combine(installersCache, installerName);
            }
            catch (Exception ex)
            {
                logger.Error($"Error while retrieving cached installer name. Ex={ex}");
                return string.Empty;
            }
        }

        public string GetScalabilityEngineInstallerSourcePath()
        {
            var versionedInstallerName = GetCachedInstallerName(hostConfiguration.AppVersion);

            // Returns the empty string instead of a path when no installer for the host version is
            // cached; CopyApePkgArchive checks for that.
            return file.Exists(versionedInstallerName) ? versionedInstallerName : string.Empty;
        }

        public bool CopyApePkgArchive(string destinationPath)
        {
            var sourcePath = GetScalabilityEngineInstallerSourcePath();
            if (string.IsNullOrEmpty(sourcePath))
            {
                logger.Error($"No cached scalability engine installer to copy to {destinationPath}");
                return false;
            }

            // destinationPath is a file path: CopyInstaller creates its parent folder and
            // overwrites any file already there.
            CopyInstaller(sourcePath, destinationPath, overwrite: true);
            return true;
        }

        public void RemoveCurrentVersionFromCache()
        {
            if (file.Exists(destFile))
            {
                logger.Info($"Deleting file: {destFile}");
                file.Delete(destFile);
            }
        }

        private string GetInstallerPathFromInstallersFolder()
        {
            string registryValue;
            // Reads the "Version" value of the core registry key from the local machine hive; if
            // the value is missing, the result is null.
            var coreInstallDir = registryProvider.TryGetValueAsString(RegistryKeys.CoreReg64Path, "Version", out registryValue, true, RegistryHive.LocalMachine, RegistryView.Default) ? registryValue : null;
            Version coreVersion;

            // A value that Version.TryParse rejects also yields null, which the caller logs as a
            // warning.
            if (coreInstallDir == null || !Version.TryParse(coreInstallDir, out coreVersion))
            {
                return null;
            }

            return GetCachedInstallerName(coreVersion.EnsureTrailingZeros());
        }

        private bool ShouldSaveInstallerPathToRegistry(out string installerPathFromRegistry)
        {
            installerPathFromRegistry = installerVersionStore.GetLatestInstallerPath();
            // True when no path is recorded or the recorded file no longer exists.
            return string.IsNullOrEmpty(installerPathFromRegistry) || !file.Exists(installerPathFromRegistry);
        }

        private void CopyToInstallerCache()
        {
            // A blank OnlineExePath raises CopyToInstallerCacheException, which
            // StoreLatestInstallerToCacheAsync does not catch.
            if (!string.IsNullOrWhiteSpace(options.OnlineExePath))
            {
                CopyInstaller(sourcePath: options.OnlineExePath, destinationFile: destFile, overwrite: true);
            }
            else
            {
                logger.Error($"OnlineExePath is null or white space. Copy to installer cache will fail");
                throw new CopyToInstallerCacheException($"OnlineExePath is null or white space. Copy to installer cache will fail");
            }
        }

        private void CopyInstaller(string sourcePath, string destinationFile, bool overwrite = false)
        {
            try
            {
                directory.CreateDirectory(Path.GetDirectoryName(destinationFile));
                file.Copy(sourcePath, destinationFile, overwrite);
                // File.Copy carries over the source file's attributes, so clearing read-only keeps
                // a later overwrite or delete of this cache file from being refused.
                filesAttributeSetter.RemoveReadOnlyAttribute(destinationFile);
                logger.Debug($"Installer exe was successfully copied to {destinationFile}");
            }
            catch (Exception ex)
            {
                logger.Error($"Error while copying {sourcePath} to {destinationFile}. Ex={ex}");
                // Rethrows after logging, so callers stop instead of recording a file that was not
                // copied.
                throw;
            }
        }

        private void SetRunOnceToDeleteObsoleteInstallers()
        {
            var runOnceKeyName = "OrionInstaller-Delete";
            var installersToDelete = GetInstallersToDelete();
            try
            {
                // When no other cached installers exist, the joined string is empty and no RunOnce
                // entry is added.
                if (!string.IsNullOrEmpty(installersToDelete.Trim()))
                {
                    // For two obsolete files the command reads cmd /c "DEL "first.exe"
                    // "second.exe"", with each full path quoted so that spaces in it survive.
                    rebootHelper.AddRunOnceKeyCommand(runOnceKeyName, $"cmd /c \"DEL {installersToDelete}\"");
                    logger.Debug($"RunOnce registry to delete obsolete installers is set. InstallersToDelete: {installersToDelete}");
                }
                else
                {
                    logger.Debug("No obsolete installers in cache. Not setting runonce key to delete obsolete installers");
                }
            }
            catch (Exception ex)
            {
                logger.Error($"Error while creating RunOnce to delete obsolete installers from cache. Ex={ex}");
                throw;
            }
        }

        private string GetInstallersToDelete()
        {
            // Lists every file in the cache whose name starts with the installer prefix, except
            // destFile itself, each wrapped in double quotes and separated by spaces.
            return string.Join(" ", directory.GetFiles(installersCache, $"{InstallerNamePrefix}*").Where(i => !i.Equals(destFile)).Select(i => $"\"{i}\""));
        }
    }
}
