/*
 * Static helpers for diagnostics that read the local machine's registry, query the product's SQL
 * database and SWIS, and map SWIS custom-property entities to database tables. The registry
 * readers differ in how they fail. GetInstallPath throws, the feature and SHA checks log and
 * return null, and the uninstall lookups return false. The helpers share no state beyond the
 * logger and the entity-to-table map.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using Microsoft.Win32;
using ValteMex.InformationService.InformationServiceClient;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.ActiveDiagnostics.Core
{
    internal static class OrionHelper
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// Keys are matched exactly and case-sensitively by GetSwisTargetEntityTable. The field is
        /// public and not read-only, so a change made by any caller affects every later lookup.
        /// </summary>
        public static Dictionary<string, string> SwisEntityTargets = new Dictionary<string, string>
        {
            {"Orion.NodesCustomProperties", "NodesCustomProperties"},
            {"Orion.NPM.InterfacesCustomProperties", "Interfaces"},
            {"Orion.GroupCustomProperties", "ContainerCustomProperties"},
            {"Orion.AlertConfigurationsCustomProperties", "AlertConfigurationsCustomProperties"},
            {"Orion.ReportsCustomProperties", "ReportDefinitions"},
            {"Orion.VolumesCustomProperties", "Volumes"}
        };

        private const string CoreModuleName = "Core";
        private const string SHARegistrySubKey = @"SYSTEM\CurrentControlSet\Control\SecurityProviders\SCHANNEL\Hashes\SHA";

        public static string GetInstallPath()
        {
            using (RegistryKey hklmWithRootKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                // Read through the 32-bit registry view.
                using(RegistryKey k = hklmWithRootKey.OpenSubKey(@"SOFTWARE\ValteMex\Orion\Core"))
                {
                    var installPath = k?.GetValue("InstallPath") as string;
                    // A missing key, a missing or non-string value, a blank path and a path whose
                    // directory does not exist all end in InvalidDataException.
                    if (string.IsNullOrWhiteSpace(installPath) || !Directory.Exists(installPath))
                    {
                        throw new InvalidDataException("Orion is not installed on local macnhine.");
                    }

                    return installPath;
                }
            }
        }

        /// <summary>
        /// Returns one of three states: true or false from the Enabled value, or null when the key
        /// is absent or reading fails. Example: Enabled=1 gives true, and a missing Enabled value
        /// defaults to 0 and gives false.
        /// </summary>
        public static bool? CheckIfFeatureEnabled(string regPath)
        {
            try
            {
                using (RegistryKey loggingKey = Registry.LocalMachine.OpenSubKey(regPath))
                {
                    if (loggingKey != null)
                    {
                        object v = loggingKey.GetValue("Enabled", 0);
                        // The unboxing cast accepts only a DWORD value; any other value type
                        // throws InvalidCastException, which is caught, logged and turned into
                        // null.
                        return ((int) v) != 0;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error($"Exception occurred during getting registry value for {regPath}", ex);
            }

            // Reached after a caught exception as well as when the key is missing, so a failure
            // logs both an error and this warning.
            Log.Warn($"Registry value for {regPath} not found!");
            return null;
        }

        public static bool? CheckIfFeatureDisabledByDefault(string regPath)
        {
            try
            {
                using (RegistryKey loggingKey = Registry.LocalMachine.OpenSubKey(regPath))
                {
                    if (loggingKey != null)
                    {
                        // Unlike CheckIfFeatureEnabled, no default is given here. A missing value
                        // comes back as null and unboxing it throws, so a key without
                        // DisabledByDefault yields null rather than false.
                        object v = loggingKey.GetValue("DisabledByDefault");
                        return ((int)v) != 0;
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
        /// Returns -1 when there is no row or on any failure. A NULL result from the function also
        /// gives -1, because GetInt32 throws on it and the catch handles that.
        /// </summary>
        public static int GetCoreVersion()
        {
            try
            {
                using (SqlConnection conn = DatabaseFunctions.CreateConnection())
                using (SqlCommand cmd = new SqlCommand("SELECT dbo.GetCoreDBVersion()", conn))
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        return reader.GetInt32(0);
                    }

                    return -1;
                }
            }
            catch (Exception e)
            {
                Log.Error("GetCoreVersion failed.", e);
                return -1;
            }
        }

        public static ModuleInfo GetCoreModuleInfoFromSuiteContext(ISuiteExecutionContext context)
        {
            // A null context or module list gives null, as does the absence of a module named Core
            // in any letter case.
            return context?.TargetModuleInfo?.FirstOrDefault(m => CoreModuleName.Equals(m.ModuleName, StringComparison.InvariantCultureIgnoreCase));
        }

        public static bool? CheckIfSHAEnabled()
        {
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(SHARegistrySubKey))
                {
                    if (key != null)
                    {
                        // Follows the same three-state pattern: a missing Enabled value throws on
                        // unboxing and ends as null.
                        return (int) key.GetValue("Enabled") != 0;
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
            // An unknown name yields the default pair, whose Value is null.
            return SwisEntityTargets.FirstOrDefault(p => p.Key == s).Value;
        }

        /// <summary>
        /// The caller owns the connection, must keep it open and must dispose it; only the command
        /// and the adapter are disposed here.
        /// </summary>
        public static DataTable ExecuteSwisQuery(InformationServiceConnection connection, string query)
        {
            DataTable dataTable;
            using (var command = new InformationServiceCommand(query, connection))
            using (var adapter = new InformationServiceDataAdapter(command))
            {
                dataTable = new DataTable();

                adapter.Fill(dataTable);
            }
            return dataTable;
        }

        public static RegistryKey GetHklmRegistryKey(RegistryView registryView, string registryKey)
        {
            using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView))
            {
                // The returned subkey, or null when it is absent, belongs to the caller to
                // dispose.
                return key.OpenSubKey(registryKey);
            }
        }

        public static bool IsApplicationInstalled(string applicationName)
        {
            var registryPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            // Three uninstall locations are searched in order: current user, local machine, then
            // the Wow6432Node branch. The first match returns true.
            if (ExistsInSubKey(Registry.CurrentUser, registryPath, "DisplayName", applicationName))
                return true;

            registryPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            if (ExistsInSubKey(Registry.LocalMachine, registryPath, "DisplayName", applicationName))
                return true;

            registryPath = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
            if (ExistsInSubKey(Registry.LocalMachine, registryPath, "DisplayName", applicationName))
                return true;

            return false;
        }

        public static bool ExistsInSubKey(RegistryKey root, string subKeyName, string attributeName, string applicationName)
        {
            using (RegistryKey key = root.OpenSubKey(subKeyName))
            {
                if (key != null)
                {
                    foreach (string kn in key.GetSubKeyNames())
                    {
                        using (RegistryKey subkey = key.OpenSubKey(kn))
                        {
                            string displayName = subkey.GetValue(attributeName) as string;
                            // The comparison ignores case. A DisplayName that is missing or not a
                            // string reads as null and never matches. applicationName must not be
                            // null, because Equals is called on it.
                            if (applicationName.Equals(displayName, StringComparison.OrdinalIgnoreCase))
                                return true;
                        }
                    }
                }
            }

            return false;
        }

        public static bool ShouldSkipDotNetUpgrade()
        {
            // Opened under the 32-bit view, with the Wow6432Node path appended beneath it.
            RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            RegistryKey orionInstallerKey = key.OpenSubKey(@"SOFTWARE\Wow6432Node\ValteMex\Orion\Installer");
            if (orionInstallerKey == null)
                return false;

            // SkipDotNetUpgrade defaults to 0, which gives false, when absent. A non-DWORD value
            // makes the cast throw, and nothing in this method catches it.
            return ((int)orionInstallerKey.GetValue("SkipDotNetUpgrade", 0)) != 0;
        }
    }
}
