/*
 * Static helpers for diagnostics that read machine state from the registry, the SQL database and
 * the information service. Registry feature checks return a nullable bool, using null for a
 * missing key or a read failure and logging it. The database version lookup falls back to -1.
 * Other members locate the install directory, pick the core module from a suite context, map
 * entity names to tables, run information-service queries into a DataTable and search uninstall
 * keys for an application by display name.
 */
using Microsoft.Win32;
using ValteMex.InformationService.InformationServiceClient;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Data.SQL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    public static class OrionHelper
    {
        private static readonly Log Log = new Log();
        /// <summary>
        /// Both substrings are matched against lowercased module names to find the core module, and
        /// either one is enough.
        /// </summary>
        private const string CoreModuleName = "observability";
        private const string CoreModuleNameOnSE = "core";
        private const string SHARegistrySubKey = @"SYSTEM\CurrentControlSet\Control\SecurityProviders\SCHANNEL\Hashes\SHA";

        /// <summary>
        /// Maps information-service custom-property entity names to table names; lookups use the
        /// exact, case-sensitive key.
        /// </summary>
        public static Dictionary<string, string> SwisEntityTargets = new Dictionary<string, string>
        {
            {"Orion.NodesCustomProperties", "NodesCustomProperties"},
            {"Orion.NPM.InterfacesCustomProperties", "Interfaces"},
            { "Orion.GroupCustomProperties", "ContainerCustomProperties" },
            {"Orion.AlertConfigurationsCustomProperties", "AlertConfigurationsCustomProperties"},
            {"Orion.ReportsCustomProperties", "ReportDefinitions"},
            {"Orion.VolumesCustomProperties", "Volumes"}
        };

        public static string GetInstallPath()
        {
            // Opens the 32-bit registry view explicitly, so on a 64-bit system the value comes
            // from the WOW64 redirected branch rather than the native one.
            using (var local = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                using (var orionCatalogue = local.OpenSubKey($"SOFTWARE\\ValteMex\\Orion\\Core"))
                {
                    var installPath = orionCatalogue?.GetValue("InstallPath") as string;
                    // Throws InvalidDataException when the key or value is missing or blank, or
                    // names a directory that does not exist; callers never receive null.
                    if (string.IsNullOrWhiteSpace(installPath) || !Directory.Exists(installPath))
                    {
                        throw new InvalidDataException("Orion is not installed on local macnhine.");
                    }

                    return installPath;
                }
            }
        }

        public static bool? CheckIfFeatureEnabled(string regPath)
        {
            try
            {
                using (var subKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(regPath))
                {
                    if (subKey != null)
                    {
                        // A missing Enabled value counts as 0, so an existing key without it
                        // yields false. Null comes only from an absent key or a read failure; for
                        // example, a non-DWORD value makes the int cast throw, which is logged.
                        return (int)subKey.GetValue("Enabled", 0) != 0;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error($"Exception occurred during getting registry value for {regPath}", ex);
            }

            Log.Warn($"Registry value for {regPath} not found!");
            return null;
        }

        public static bool? CheckIfFeatureDisabledByDefault(string regPath)
        {
            try
            {
                using (var subKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(regPath))
                {
                    if (subKey != null)
                    {
                        // No default is given here, so an absent DisabledByDefault value makes the
                        // cast fail on null. That failure is logged and yields null rather than
                        // false, unlike CheckIfFeatureEnabled.
                        return (int)subKey.GetValue("DisabledByDefault") != 0;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error($"Exception occurred during getting registry value for {regPath}", ex);
            }

            Log.Warn($"Registry value for {regPath} not found!");
            return null;
        }

        /// <summary>
        /// Returns the result of the database's GetCoreDBVersion function, or -1 when no row comes
        /// back or anything throws. Callers comparing against a threshold therefore treat a failure
        /// as a lower version.
        /// </summary>
        public static int GetCoreVersion()
        {
            try
            {
                using (var connection = DatabaseFunctions.CreateConnection())
                using (var command = new SqlCommand("SELECT dbo.GetCoreDBVersion()", connection))
                using (var reader = command.ExecuteReader())
                    return reader.Read() ? reader.GetInt32(0) : -1;
            }
            catch (Exception ex)
            {
                Log.Error("GetCoreVersion failed.", ex);
                return -1;
            }
        }

        public static ModuleInfo GetCoreModuleInfoFromSuiteContext(ISuiteExecutionContext context)
        {
            if (context == null || context.TargetModuleInfo == null)
            {
                return null;
            }

            // The first module whose lowercased name contains either substring wins, so list order
            // decides when several match; a module with a null name makes this throw.
            return context.TargetModuleInfo.FirstOrDefault(m => m.ModuleName.ToLower().Contains(CoreModuleName) || m.ModuleName.ToLower().Contains(CoreModuleNameOnSE));
        }

        /// <summary>
        /// Null when the key is missing, the value is absent or it is not a DWORD. Otherwise true
        /// unless Enabled equals 0.
        /// </summary>
        public static bool? CheckIfSHAEnabled()
        {
            try
            {
                using (var subKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(SHARegistrySubKey))
                {
                    if (subKey != null)
                    {
                        return (int)subKey.GetValue("Enabled") != 0;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error($"Exception occurred during getting registry value for {SHARegistrySubKey}", ex);
            }

            Log.Warn($"Registry value for {SHARegistrySubKey} not found!");
            return null;
        }

        public static string GetSwisTargetEntityTable(string s)
        {
            // Scans the pairs instead of indexing, so an unknown name returns null (the default
            // pair's Value) rather than throwing KeyNotFoundException.
            return SwisEntityTargets.FirstOrDefault(p => p.Key == s).Value;
        }

        /// <summary>
        /// Fills a new table through the adapter using the caller's connection, which this method
        /// does not dispose; the command and adapter are disposed before the filled table is
        /// returned.
        /// </summary>
        public static DataTable ExecuteSwisQuery(InformationServiceConnection connection, string query)
        {
            using (var command = new InformationServiceCommand(query, connection))
            using (var adapter = new InformationServiceDataAdapter(command))
            {
                var swisResult = new DataTable();
                adapter.Fill(swisResult);
                return swisResult;
            }
        }

        /// <summary>
        /// The base hive is disposed on return while the opened subkey is handed back. The caller
        /// owns that key and must dispose it; it is null when the subkey does not exist.
        /// </summary>
        public static RegistryKey GetHklmRegistryKey(RegistryView registryView, string registryKey)
        {
            using (var hive = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView))
            {
                return hive.OpenSubKey(registryKey);
            }
        }

        #region Installed Applications

        /// <summary>
        /// Checks the per-user uninstall list, then the machine list, then the 32-bit machine list
        /// under Wow6432Node, stopping at the first case-insensitive DisplayName match.
        /// </summary>
        public static bool IsApplicationInstalled(string applicationName)
        {
            string uninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            if (ExistsInSubKey(Microsoft.Win32.Registry.CurrentUser, uninstallKey, "DisplayName", applicationName))
            {
                return true;
            }

            uninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            if (ExistsInSubKey(Microsoft.Win32.Registry.LocalMachine, uninstallKey, "DisplayName", applicationName))
            {
                return true;
            }

            uninstallKey = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
            if (ExistsInSubKey(Microsoft.Win32.Registry.LocalMachine, uninstallKey, "DisplayName", applicationName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Opens each child key and compares its attributeName string value with applicationName,
        /// ignoring case. A missing root subkey or no match gives false, a non-string value never
        /// matches, and applicationName must be non-null because Equals is called on it.
        /// </summary>
        public static bool ExistsInSubKey(RegistryKey root, string subKeyName, string attributeName, string applicationName)
        {
            using (var uninstallSubKey = root.OpenSubKey(subKeyName))
            {
                if (uninstallSubKey != null)
                {
                    foreach (string subkeyName in uninstallSubKey.GetSubKeyNames())
                    {
                        using (var key = uninstallSubKey.OpenSubKey(subkeyName))
                        {
                            string displayName = key.GetValue(attributeName) as string;
                            if (applicationName.Equals(displayName, StringComparison.OrdinalIgnoreCase))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        #endregion
        /// <summary>
        /// Reads SkipDotNetUpgrade from the installer key, treating a missing key or value as
        /// false; any nonzero DWORD means the upgrade is skipped.
        /// </summary>
        public static bool ShouldSkipDotNetUpgrade()
        {
            var key = RegistryKey.OpenBaseKey(
                RegistryHive.LocalMachine,
                RegistryView.Registry32).OpenSubKey(@"SOFTWARE\Wow6432Node\ValteMex\Orion\Installer");

            if (key == null)
            {
                return false;
            }

            return (int)key.GetValue("SkipDotNetUpgrade", 0) != 0;
        }
    }
}
