/*
 * Saves installation data before a change and puts it back afterwards, using two stores: files
 * under the common application data folder and registry values. Backup methods copy a file to a
 * backup location or copy a registry value to an installer key. The file restores move the backup
 * back and delete it, and RestoreWpmAgentId writes the saved id into the registry and then deletes
 * its file. BackupAllRequiredData runs the six backup steps in a fixed order. Errors inside the
 * copy and registry calls are logged as warnings and not rethrown.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Web.Administration;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Administration.Utils.Registry;

namespace ValteMex.Administration.DataProviders.Recovery
{
    public class ConfigurationBackupHandler : IConfigurationBackupHandler
    {
        /// <summary>
        /// The same file name is used at the install path and at the backup location, so backup and
        /// restore copy between matching names.
        /// </summary>
        private const string SWNetPerfMonFileName = "SWNetPerfMon.DB";

        /// <summary>
        /// The live copy of this file sits in the settings folder's Data subfolder, and its backup
        /// sits one level above it.
        /// </summary>
        private const string WpmAgentSettingsFileName = "AgentSettings.dat";

        private readonly ICurrentOrionConfiguration orionConfiguration;
        private readonly SystemInterface.IO.IFile file;
        private readonly SystemInterface.IEnvironment environment;
        private readonly ILogger log;
        private readonly IWebSiteManager webSiteManager;
        private readonly IRegistryProvider registryProvider;

        /// <summary>
        /// These paths are fixed once in the constructor, so every backup and restore on one
        /// instance uses the same locations.
        /// </summary>
        private readonly string swNetPerfMonBackupPath;
        private readonly string wpmSettingsPath;
        private readonly string wpmAgentIdBackupFilePath;

        public ConfigurationBackupHandler(ICurrentOrionConfiguration orionConfiguration,
                                          SystemInterface.IO.IFile file,
                                          SystemInterface.IEnvironment environment,
                                          IWebSiteManager webSiteManager, IRegistryProvider registryProvider,
                                          Func<Type, ILogger> logFactory)
        {
            Require.NotNull(orionConfiguration, nameof(orionConfiguration));
            Require.NotNull(file, nameof(file));
            Require.NotNull(environment, nameof(environment));
            Require.NotNull(webSiteManager, nameof(webSiteManager));
            Require.NotNull(registryProvider, nameof(registryProvider));
            Require.NotNull(logFactory, nameof(logFactory));

            this.orionConfiguration = orionConfiguration;
            this.file = file;
            this.environment = environment;
            this.webSiteManager = webSiteManager;
            this.registryProvider = registryProvider;
            log = logFactory(GetType());

            var commonAppData = environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            var swNetPerfMonPath = Path.Combine(commonAppData, "ValteMex\\CredentialStorage");
            swNetPerfMonBackupPath = Path.Combine(swNetPerfMonPath, SWNetPerfMonFileName);

            // The agent id backup file sits directly in the settings folder, next to the backed-up
            // settings file.
            wpmSettingsPath = Path.Combine(environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "ValteMex\\SEUM");
            wpmAgentIdBackupFilePath = Path.Combine(wpmSettingsPath, "BackupAgentId.txt");
        }

        public void BackupConnectionString()
        {
            // With no install path there is nothing to copy from, so the method returns without
            // touching the backup file and any earlier backup stays.
            if (string.IsNullOrEmpty(orionConfiguration.InstallPath))
            {
                log.Warn("Could not find installation path. Skip backup of db connection string");
                return;
            }

            var source = Path.Combine(orionConfiguration.InstallPath, SWNetPerfMonFileName);

            // Overwrites any earlier backup and leaves the original in place.
            CopyFile(source, swNetPerfMonBackupPath);

            log.Info("Backup of db connection string successfully finished");
        }

        public void RestoreConnectionString()
        {
            // Refresh is called before InstallPath is read, which the backup does not do, so the
            // path is re-read at restore time.
            orionConfiguration.Refresh();
            if (string.IsNullOrEmpty(orionConfiguration.InstallPath))
            {
                log.Warn("Could not find installation path. Skip restore of db connection string");
                return;
            }

            var target = Path.Combine(orionConfiguration.InstallPath, SWNetPerfMonFileName);

            // deleteSource is true, so a successful restore uses up the backup; a second restore
            // then finds no source and only logs a warning.
            CopyFile(swNetPerfMonBackupPath, target, true);

            log.Info("Db connection string successfully restored");
        }

        public void BackupWpmAgentId()
        {
            try
            {
                log.Info("Storing WPM Agent id in file if available.");

                // If the value is absent, nothing is written and any earlier backup file is left
                // as it is.
                if (registryProvider.TryGetValueAsString(RegistryKeys.WpmPlayerReg64Path, "AgentId", out var value))
                {
                    file.WriteAllText(wpmAgentIdBackupFilePath, value);
                    log.Info($"WPM Agent id: '{value}' successfully stored in file '{wpmAgentIdBackupFilePath}'.");
                }
            }
            catch (Exception ex)
            {
                log.Warn("Error occurred during saving WPM Agent id to file. " + ex.Message);
            }
        }

        public void RestoreWpmAgentId()
        {
            if (!file.Exists(wpmAgentIdBackupFilePath))
            {
                log.Info("Restore of WPM Agent id from file skipped as file does not exist.");
                return;
            }

            try
            {
                var value = file.ReadAllText(wpmAgentIdBackupFilePath);
                log.Info("Restoring WPM Agent id '" + value + $"' from file '{wpmAgentIdBackupFilePath}'"
                        + " into registryProvider.");
                // The file is deleted only after SetValue returns; if the registry write throws,
                // the catch skips the delete and the file stays for a later restore.
                registryProvider.SetValue(@"ValteMex\Orion\SEUM\Player", "AgentId", value);
                file.Delete(wpmAgentIdBackupFilePath);
            }
            catch (Exception ex)
            {
                log.Warn("Error occurred during restoring WPM Agent id to registry. " + ex.Message);
            }
        }

        public void BackupWpmAgentSettings()
        {
            // The copy goes from the Data subfolder up into the settings folder itself, where
            // RestoreWpmAgentSettings looks for it.
            var sourceAgentSettingsPath = Path.Combine(wpmSettingsPath, "Data", WpmAgentSettingsFileName);
            var targetAgentSettingsPath = Path.Combine(wpmSettingsPath, WpmAgentSettingsFileName);

            CopyFile(sourceAgentSettingsPath, targetAgentSettingsPath);
        }

        public void RestoreWpmAgentSettings()
        {
            var sourceAgentSettingsPath = Path.Combine(wpmSettingsPath, WpmAgentSettingsFileName);
            var targetAgentSettingsPath = Path.Combine(wpmSettingsPath, "Data", WpmAgentSettingsFileName);

            CopyFile(sourceAgentSettingsPath, targetAgentSettingsPath, true);
            log.Info("WPM Agent settings successfully restored");
        }

        public void SaveWebsiteSettings()
        {
            // FindSite is called outside any try block, so an exception from it reaches the caller
            // and, from BackupAllRequiredData, ends the remaining steps.
            Site website = webSiteManager.FindSite(Constants.WebsiteName);

            if (website == null)
            {
                log.Debug($"Website {Constants.WebsiteName} doesn't exist. Skip saving settings to registry");
                return;
            }

            // Only the first binding whose protocol equals https, ignoring case, is used, and any
            // later https bindings are ignored.
            var binding = website.Bindings.FirstOrDefault(b => b.Protocol.EqualsIgnoreCase("https"));

            // Covers three cases: no https binding, a binding with a null hash, and an empty hash
            // array.
            if (binding?.CertificateHash == null || binding.CertificateHash.Length == 0)
            {
                log.Debug($"Website {Constants.WebsiteName} doesn't use 'https' or SSL certificate isn't selected. " +
                          $"Skip saving settings to registry");
                return;
            }

            // Turns the hash bytes into uppercase hex with no separators: bytes 0xAB and 0x01 give
            // AB-01 from BitConverter, then AB01.
            var certificateHash = BitConverter.ToString(binding.CertificateHash).Replace("-", string.Empty);

            try
            {
                registryProvider.SetValue(@"ValteMex.Net\SWNetPerfMon\Wizard", "Certificate Hash", certificateHash);
            }
            catch (Exception e)
            {
                log.Warn("Error occurred during saving certificate hash to registry." + e.Message);
            }
        }

        public void BackupCoreVersion()
        {
            try
            {
                // A missing value yields null, and the fallback key is then left untouched.
                var coreVersion = registryProvider.TryGetValueAsString(RegistryKeys.CoreReg64Path, "Version", out var value)
                    ? value
                    : null;
                if (coreVersion != null)
                {
                    registryProvider.SetValue(@"ValteMex\Installer", "InstalledCoreVersion",
                        coreVersion);
                    log.Info($"Core version : {coreVersion} successfully stored to fallback registry path");
                }
            }
            catch (Exception e)
            {
                log.Warn("Error occurred during saving core version to registry." + e.Message);
            }
        }

        /// <summary>
        /// Runs the steps in sequence with no overall try. Most steps catch their own errors, so
        /// one failed step usually doesn't stop the rest, but an exception that escapes a step ends
        /// the sequence.
        /// </summary>
        public void BackupAllRequiredData()
        {
            BackupInstallPath();
            BackupConnectionString();
            SaveWebsiteSettings();
            BackupCoreVersion();
            BackupWpmAgentId();
            BackupWpmAgentSettings();
        }

        /// <summary>
        /// Copies with overwrite. When deleteSource is set, the source is deleted only after Copy
        /// returns, so a failed copy never loses the source. A missing source or an exception
        /// becomes a warning, and the caller isn't told whether the copy happened.
        /// </summary>
        private void CopyFile(string source, string target, bool deleteSource = false)
        {
            if (!file.Exists(source))
            {
                log.Warn($"{source} doesn't exist. Skip copying file to {target}");
                return;
            }

            try
            {
                file.Copy(source, target, true);
                if (deleteSource)
                {
                    file.Delete(source);
                }
            }
            catch (Exception e)
            {
                log.Warn($"Error occurred during copying {source} to {target}." + e.Message);
            }
        }

        /// <summary>
        /// Works like BackupCoreVersion for the InstallPath value: it is read from the core key and
        /// written under the installer key only when present.
        /// </summary>
        private void BackupInstallPath()
        {
            try
            {
                string installLocationPath = registryProvider.TryGetValueAsString(RegistryKeys.CoreReg64Path,
                    "InstallPath", out var value)
                    ? value
                    : null;

                if (installLocationPath != null)
                {
                    registryProvider.SetValue(@"ValteMex\Installer", "InstallPath",
                        installLocationPath);
                    log.Info($"Install path : {installLocationPath} successfully stored to fallback registry path");
                }
            }
            catch (Exception e)
            {
                log.Warn("Error occurred during saving install path to registry." + e.Message);
            }
        }
    }
}
