/*
 * Records the latest installer's path, catalog version and product stage as three values under one
 * HKLM registry key. Callers can undo one change. WriteLatestInstallerInfo snapshots the current
 * values into the previous fields before overwriting or deleting them, and
 * RestorePreviousInstallerInfo writes that snapshot back. InvalidateLatestInstallerInfo deletes
 * all three values but only when InstallerPath is present.
 */
using System;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using SystemInterface.Microsoft.Win32;

namespace ValteMex.Administration.DataProviders
{
    public class InstallerVersionRegistryStore : IInstallerVersionRegistryStore
    {
        private readonly IRegistry registry;
        private readonly ILogger logger;
        private readonly IOptions options;
        private readonly IProductCatalogProvider productCatalogProvider;

        /// <summary>
        /// The subkey form is needed for LocalMachine.OpenSubKey when deleting values. The
        /// full-path form below is used for GetValue and SetValue.
        /// </summary>
        private const string RegistrySubKey = @"Software\Wow6432Node\ValteMex\Orion\Installer";
        private const string RegistryKey = @"HKEY_LOCAL_MACHINE\" + RegistrySubKey;

        /// <summary>
        /// These three fields stay null until a write actually changes something. Restoring before
        /// that writes nulls, which deletes the values.
        /// </summary>
        private string previousInstallerPath;
        private string previousInstallerProductStage;
        private int? previousInstallerVersion;

        /// <summary>
        /// Registry store for installer details.
        /// </summary>
        /// <param name="registry">registry instance</param>
        /// <param name="loggerFactory">logger instance</param>
        /// <param name="options">options including productStage and productStageNumberOverride</param>
        /// <param name="productCatalogProvider">single source of product and its version</param>
        public InstallerVersionRegistryStore(IRegistry registry, Func<Type, ILogger> loggerFactory, IOptions options, IProductCatalogProvider productCatalogProvider)
        {
            Require.NotNull(registry, nameof(registry));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            this.registry = registry;
            this.options = options;
            this.productCatalogProvider = productCatalogProvider;
            this.logger = loggerFactory(this.GetType());
        }

        public string GetLatestInstallerPath()
        {
            return registry.GetValue(RegistryKey, "InstallerPath", null) as string;
        }

        public string GetLatestInstallerProductStage()
        {
            return registry.GetValue(RegistryKey, "ProductStage", null) as string;
        }

        public int? GetLatestInstallerVersion()
        {
            // Convert.ToInt32 accepts the stored value whether it is held as a number or as
            // numeric text.
            object versionInt = registry.GetValue(RegistryKey, "Version", null);
            if (versionInt != null)
            {
                return Convert.ToInt32(versionInt);
            }
            return null;
        }

        public void WriteLatestInstallerInfo(string installerPath)
        {
            try
            {
                var currentInstallerPath = this.GetLatestInstallerPath();
                int? currentInstallerVersion = this.GetLatestInstallerVersion();
                string currentInstallerProductStage = this.GetLatestInstallerProductStage();
                // && binds tighter than ||. The write is skipped when path, catalog version and
                // stage all match, or when both the new and stored paths are empty. For example,
                // null and "" are treated as equal here.
                if (installerPath == currentInstallerPath 
                    && productCatalogProvider.GetVersion() == currentInstallerVersion
                    && GetProductStageStringFromOptions() == currentInstallerProductStage
                    || string.IsNullOrEmpty(installerPath) && string.IsNullOrEmpty(currentInstallerPath))
                {
                    logger.Debug($"Latest installer info exists with the same value: {currentInstallerPath} {currentInstallerVersion} {currentInstallerProductStage}");
                    return;
                }

                // The snapshot is taken only when a change follows, so a skipped write keeps the
                // earlier snapshot.
                this.previousInstallerPath = currentInstallerPath;
                this.previousInstallerVersion = currentInstallerVersion;
                this.previousInstallerProductStage = currentInstallerProductStage;

                // An empty new path means removing the recorded installer instead of writing empty
                // values.
                if (string.IsNullOrEmpty(installerPath))
                {
                    this.InvalidateLatestInstallerInfo();
                }
                else
                {
                    // The catalog version comes from productCatalogProvider, so this line can
                    // throw if the catalog cannot be loaded. The catch below then logs and
                    // rethrows.
                    registry.SetValue(RegistryKey, "Version", productCatalogProvider.GetVersion());
                    registry.SetValue(RegistryKey, "ProductStage", GetProductStageStringFromOptions());
                    registry.SetValue(RegistryKey, "InstallerPath", installerPath);

                    logger.Debug($"Registry key {RegistryKey} was created. Value name: InstallerPath. Value: '{installerPath}'");
                }
            }
            catch (Exception ex)
            {
                this.logger.Error($"Error while creating registry. Ex={ex}");
                throw;
            }
        }

        public void RestorePreviousInstallerInfo()
        {
            logger.Debug($"Restoring previous installer path: {previousInstallerPath ?? string.Empty}.");
            // Each restore writes the snapshot value and returns the value it replaced, which
            // becomes the new snapshot. For example, with previous path P and current path C, the
            // registry gets P and the snapshot becomes C, so a second call switches back.
            previousInstallerVersion = RestoreRegistryValue("Version", previousInstallerVersion);
            previousInstallerProductStage = RestoreRegistryValue("ProductStage", previousInstallerProductStage);
            previousInstallerPath = RestoreRegistryValue("InstallerPath", previousInstallerPath);
        }

        public void InvalidateLatestInstallerInfo()
        {
            try
            {
                // Only InstallerPath is checked. If it is absent, Version and ProductStage are
                // left untouched even if they exist.
                if (string.IsNullOrEmpty(this.GetLatestInstallerPath()))
                {
                    // assume that registry value was already deleted
                    logger.Debug($@"Registry key {RegistryKey}\InstallerPath does not exist.");
                    return;
                }

                // If the subkey cannot be opened, the null-conditional calls delete nothing and
                // the success message is still logged.
                IRegistryKey subKey = registry.LocalMachine.OpenSubKey(RegistrySubKey, true);
                subKey?.DeleteValue("InstallerPath");
                subKey?.DeleteValue("Version");
                subKey?.DeleteValue("ProductStage");

                logger.Debug($@"Registry key {RegistryKey}\InstallerPath was deleted.");
            }
            catch (Exception ex)
            {
                this.logger.Error($"Error while deleting registry. Ex={ex}");
                throw;
            }
        }

        private int? RestoreRegistryValue(string key, int? value)
        {
            // The number goes through its string form. The value returned from the registry is
            // parsed back, and non-numeric text throws FormatException.
            string oldValue = this.RestoreRegistryValue(key, value.HasValue ? value.ToString() : null);
            if (oldValue != null)
            {
                return Convert.ToInt32(oldValue);
            }
            return null;
        }

        private string RestoreRegistryValue(string key, string value)
        {
            // Values are read with `as string`, so a stored value that is not a string comes back
            // as null.
            string beforeValue = registry.GetValue(RegistryKey, key, null) as string;
            // A null snapshot value means the entry did not exist, so it is deleted rather than
            // written.
            if (value != null)
            {
                registry.SetValue(RegistryKey, key, value);
            }
            else
            {
                var subKey = registry.LocalMachine.OpenSubKey(RegistrySubKey, true);
                subKey?.DeleteValue(key);
            }
            return beforeValue;
        }

        private string GetProductStageStringFromOptions()
        {
            // The stage and number override are joined with a space. For example, stage RC with
            // override 2 gives "RC 2", and an empty override leaves a trailing space.
            return $"{options.ProductStage} {options.ProductStageNumberOverride}";
        }
    }
}
