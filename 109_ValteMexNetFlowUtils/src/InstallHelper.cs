/*
 * Reads and writes installer state kept under a few registry subkeys through RegistryHelper:
 * install directory, version and build number, preconfigured-connection flags, the chosen install
 * feature, an MSI-finished marker, a smart-bundle flag and several installed-component flags. Most
 * readers log a missing value and return null, false or None instead of throwing, so callers treat
 * "missing" the same as "not set". Each Delete method that cannot remove a value writes 0 instead,
 * so the matching reader later reports false. SetInstallFeature and GetInstallFeature round-trip
 * through a fixed upper-case text form. IsAnyBetaInstalled is the only member that looks at the
 * file system.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using ValteMex.Logging;

namespace ValteMex.Netflow.Utils
{
    public static class InstallHelper
    {
        /// <summary>
        /// Stored as text under the installer key; None is written for unknown values and is also
        /// what GetInstallFeature returns when the value is missing or unrecognised.
        /// </summary>
        public enum InstallFeature
        {
            None,
            Full,
            Receiver,
            Storage
        }

        private static readonly Log log = new Log();

        /// <summary>
        /// These paths are handed unchanged to RegistryHelper for every read, write and delete in
        /// this class.
        /// </summary>
        private const string npmSubkey = @"Software\Valtemex\Orion\NPM";
        private const string coreSubkey = @"Software\ValteMex\Orion\Core";
        private const string ntaSubkey = @"Software\ValteMex\Orion\NetFlow Traffic Analyzer";
        private const string udtSubkey = @"Software\ValteMex\Orion\UDT";
        private const string ncmSubkey = @"Software\ValteMex\Orion\NCM";
        /// <summary>
        /// Holds the per-install values (both preconfigured flags, InstallFeatures, IsSmartBundle)
        /// and is removed as a whole by DeleteNtaInstallerRegistryKeyIfNtaIsNotInstalled.
        /// </summary>
        private const string ntaInstallSubkey = @"Software\ValteMex\Orion\NetFlow Traffic Analyzer Installer";
        private const string sqlConnectionPreConfiguredRegistry = "SqlConnectionPreConfigured";
        private const string flowStorageConnectionPreConfiguredRegistry = "FlowStorageConnectionPreConfigured";
        private const string installFeatures = "InstallFeatures";
        private const string msiInstallFinished = "MsiInstallFinished";
        private const string buildNumber = "BuildNumber";
        private const string isDemoServer = "IsDemoServer";
        private const string isReceiverInstalled = "IsReceiverInstalled";
        /// <summary>
        /// Callers pass the subkey and the value name, but the text has only {0}; string.Format
        /// ignores the extra argument, so only the subkey appears in the log.
        /// </summary>
        private const string registerDoesNotExistMessage = "Register for product {0} does not exist.";

        /// <summary>
        /// Returns null when InstallDir is missing; IsAnyBetaInstalled uses this as its fallback
        /// path.
        /// </summary>
        public static string GetInstallDirectory()
        {
            object result = RegistryHelper.GetRegistryValue(ntaSubkey, "InstallDir");
            if (result == null)
            {
                log.ErrorFormat(registerDoesNotExistMessage, ntaSubkey, "InstallDir");
                return null;
            }

            return result.ToString();
        }

        public static bool IsSqlConnectionPreConfigured()
        {
            object result = RegistryHelper.GetRegistryValue(ntaInstallSubkey, sqlConnectionPreConfiguredRegistry);
            if (result == null)
            {
                log.ErrorFormat(registerDoesNotExistMessage, ntaInstallSubkey, sqlConnectionPreConfiguredRegistry);
                return false;
            }

            // Convert.ToBoolean maps a stored integer to true when nonzero and accepts
            // "True"/"False" strings; a string such as "1" throws FormatException, which is caught
            // here and reported as false.
            try
            {
                return Convert.ToBoolean(result);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unable to resolve value {0}. Error message: {1}", result, ex);
                return false;
            }
        }

        public static bool IsFlowStorageConnectionPreConfigured()
        {
            object result = RegistryHelper.GetRegistryValue(ntaInstallSubkey, flowStorageConnectionPreConfiguredRegistry);
            if (result == null)
            {
                // Logged at info level here, unlike the SQL flag above, which logs a missing value
                // as an error.
                log.InfoFormat(registerDoesNotExistMessage, ntaInstallSubkey, flowStorageConnectionPreConfiguredRegistry);
                return false;
            }

            try
            {
                return Convert.ToBoolean(result);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unable to resolve value {0}. Error message: {1}", result, ex);
                return false;
            }                
        }

        public static string GetInstalledNtaVersion()
        {
            object result = RegistryHelper.GetRegistryValue(ntaSubkey, "Version");
            if (result == null)
            {
                log.InfoFormat(registerDoesNotExistMessage, ntaSubkey, "Version");
                return null;
            }

            return result.ToString();
        }

        /// <summary>
        /// Any Products value outside the three cases throws ArgumentOutOfRangeException before the
        /// registry is read.
        /// </summary>
        public static Version GetInstalledProductVersion(Products product)
        {
            object result;
            switch (product)
            {
                case Products.NPM:
                    result = RegistryHelper.GetRegistryValue(npmSubkey, "Version");
                    break;
                case Products.NCM:
                    result = RegistryHelper.GetRegistryValue(ncmSubkey, "Version");
                    break;
                case Products.UDT:
                    result = RegistryHelper.GetRegistryValue(udtSubkey, "Version");
                    break;
                default:
                    throw new ArgumentOutOfRangeException("product");
            }

            if (result == null)
            {
                log.InfoFormat(registerDoesNotExistMessage, product.ToString("G"));
                return null;
            }

            // Version needs at least major.minor, so stored text "12" throws ArgumentException
            // while "12.5" parses.
            return new Version(result.ToString());
        }

        public static string GetInstalledNtaBuildNumber()
        {
            object result = RegistryHelper.GetRegistryValue(ntaSubkey, buildNumber);
            if (result == null)
            {
                log.WarnFormat(registerDoesNotExistMessage, ntaSubkey, buildNumber);
                return null;
            }

            return result.ToString();
        }

        public static void DeleteSqlConnectionPreConfiguredRegistry()
        {
            // Fallback value 0 makes IsSqlConnectionPreConfigured return false when it is read
            // back as an integer, so a failed delete still clears the flag.
            if (!RegistryHelper.DeleteRegistryValue(ntaInstallSubkey, sqlConnectionPreConfiguredRegistry))
            {
                // if we are unable to delete the registered value we will set it to 0
                log.WarnFormat("Unable to delete SqlConnectionPreConfigured register. Setting value to 0");
                RegistryHelper.SetRegistryValue(ntaInstallSubkey, sqlConnectionPreConfiguredRegistry, 0);
            }
        }

        public static void DeleteNtaInstallerRegistryKeyIfNtaIsNotInstalled()
        {
            // Main purpose of this is to clean up orphaned NTA Installer key in case of failed installations for internal testing. Should not happen on customer boxes
            if (RegistryHelper.DoesRegistryKeyExist(ntaInstallSubkey) && !RegistryHelper.DoesRegistryKeyExist(ntaSubkey))
            {
                log.Info("Detected orphaned registry installer key, deleting.");
                if (RegistryHelper.DeleteRegistryKey(ntaInstallSubkey))
                {
                    log.Info("Registry installer key deleted.");
                }
                else
                {
                    log.Error("Error while deleting registry installer key.");
                }
            }
        }

        public static void DeleteFlowStorageConnectionPreConfiguredRegistry()
        {
            // Same fallback as the SQL flag: 0 reads back as false in
            // IsFlowStorageConnectionPreConfigured.
            if (!RegistryHelper.DeleteRegistryValue(ntaInstallSubkey, flowStorageConnectionPreConfiguredRegistry))
            {
                // if we are unable to delete the registered value we will set it to 0
                log.WarnFormat("Unable to delete FlowStorageConnectionPreConfigured register. Setting value to 0");
                RegistryHelper.SetRegistryValue(ntaInstallSubkey, flowStorageConnectionPreConfiguredRegistry, 0);
            }            
        }

        public static void SetInstallFeature(InstallFeature feature)
        {
            // Stores the text form ("FULL", "RECEIVER", "STORAGE" or "NONE") that
            // ParseInstallFeature expects.
            RegistryHelper.SetRegistryValue(ntaInstallSubkey, installFeatures, GetInstallFeatureString(feature));
        }

        /// <summary>
        /// Reads registry value with the InstallFeature
        /// </summary>
        /// <returns>None, when registry doesn't exist (which is symptom of previous install), which will result in running a mis-configured setup. In that case full setup should be started</returns>
        public static InstallFeature GetInstallFeature()
        {
            object result = RegistryHelper.GetRegistryValue(ntaInstallSubkey, installFeatures);
            if (result == null)
            {
                log.InfoFormat(registerDoesNotExistMessage, ntaInstallSubkey, installFeatures);
                return InstallFeature.None;
            }

            // Parsing is case-sensitive, so a stored "full" comes back as None.
            return ParseInstallFeature(result.ToString());
        }

        public static bool IsMsiInstallFinished()
        {
            object result = RegistryHelper.GetRegistryValue(ntaSubkey, msiInstallFinished);
            if (result == null)
            {
                log.WarnFormat(registerDoesNotExistMessage, ntaSubkey, msiInstallFinished);
                return false;
            }

            // Comparing text means an integer 1 and a string "1" both count as finished; "True" or
            // any other value counts as not finished.
            return result.ToString() == "1";
        }

        public static void DeleteMsiInstallFinishedRegistry()
        {
            // When the delete fails, writing 0 gives "0", which IsMsiInstallFinished reports as
            // not finished.
            if (!RegistryHelper.DeleteRegistryValue(ntaSubkey, msiInstallFinished))
            {
                // if we are unable to delete the registered value we will set it to 0
                log.WarnFormat("Unable to delete MsiInstallFinished register. Setting value to 0");
                RegistryHelper.SetRegistryValue(ntaSubkey, msiInstallFinished, 0);
            }
        }

        private static string GetInstallFeatureString(InstallFeature feature)
        {
            switch (feature)
            {
                case InstallFeature.Full:
                    return "FULL";
                case InstallFeature.Receiver:
                    return "RECEIVER";
                case InstallFeature.Storage:
                    return "STORAGE";
                // Covers None and any undefined value cast to the enum; "NONE" parses back to
                // None.
                default:
                    return "NONE";
            }
        }

        private static InstallFeature ParseInstallFeature(string feature)
        {
            // Equals is ordinal and case-sensitive; feature must be non-null, which
            // GetInstallFeature ensures by checking for null before calling ToString.
            if (feature.Equals("FULL")) return InstallFeature.Full;
            if (feature.Equals("RECEIVER")) return InstallFeature.Receiver;
            if (feature.Equals("STORAGE")) return InstallFeature.Storage;
            return InstallFeature.None;
        }

        public static void SetSqlConnectionPreConfiguredRegistry(int value)
        {
            // Read back through Convert.ToBoolean, so 0 means not preconfigured and any other
            // integer means preconfigured.
            RegistryHelper.SetRegistryValue(ntaInstallSubkey, sqlConnectionPreConfiguredRegistry, value);
        }

        public static void SetFlowStorageConnectionPreConfiguredRegistry(int value)
        {
            RegistryHelper.SetRegistryValue(ntaInstallSubkey, flowStorageConnectionPreConfiguredRegistry, value);
        }

        /// <summary>
        /// Check if NPM version is available in the registry
        /// </summary>
        public static bool FindNpmVersion()
        {
            // Returns true only if the value exists and Version.TryParse accepts it: "12.5" gives
            // true, "12" gives false.
            object result = RegistryHelper.GetRegistryValue(npmSubkey, "Version");
            if (result == null)
            {
                log.WarnFormat(registerDoesNotExistMessage, npmSubkey, "Version");
                log.Warn("Unable to find NPM version registry key");
                return false;
            }

            Version parsedVersion;
            return Version.TryParse(result.ToString(), out parsedVersion);
        }

        public static string GetOrionInstallConfiguration()
        {
            // Null is returned when the value is missing; acting on the choice named in the log is
            // left to the caller.
            object result = RegistryHelper.GetRegistryValue(coreSubkey, "Configuration");
            if (result == null)
            {
                log.InfoFormat(registerDoesNotExistMessage, coreSubkey, "Configuration");
                log.Error("Configuration value is missing, choosing Main Poller installation");
                return null;
            }

            return result.ToString();
        }

        /// <summary>
        /// Checks value in registry if Flow Storage is installed in Current machine
        /// </summary>
        /// <returns>true if Flow Storage is installed</returns>
        public static bool IsFlowStorageInstalled()
        {
            object result = RegistryHelper.GetRegistryValue(ntaSubkey, "IsFlowStorageInstalled", 0);
            if (result == null)
            {
                log.InfoFormat(registerDoesNotExistMessage, ntaSubkey, "IsFlowStorageInstalled");
                log.Info("ValteMex NTA registry key is missing");

                return false;
            }

            log.InfoFormat("IsFlowStorageInstalled: {0}", result);

            // since we store the value as integer we need to derive the
            // boolean type from it
            var int_is_flow_storage_installed = (int)result;
            return int_is_flow_storage_installed == 1;
        }

        /// <summary>
        /// Checks if TCP Inbound and Netflow Receiver are installed in Current machine
        /// </summary>
        /// <returns>true if TCP Inbound and Netflow Receiver are installed</returns>
        public static bool IsReceiverInstalled()
        {
            // Same rule as IsFlowStorageInstalled: only an integer 1 reports true.
            object result = RegistryHelper.GetRegistryValue(ntaSubkey, isReceiverInstalled, 0);
            if (result == null)
            {
                log.InfoFormat(registerDoesNotExistMessage, ntaSubkey, isReceiverInstalled);
                log.Info("ValteMex NTA registry key is missing");

                return false;
            }

            log.InfoFormat("IsReceiverInstalled: {0}", result);

            // since we store the value as integer we need to derive the
            // boolean type from it
            var int_is_receiver_installed = (int)result;
            return int_is_receiver_installed == 1;
        }

        /// <summary>
        /// Checks value in registry if product was installed on demo server
        /// </summary>
        /// <returns>true if product was installed on demo server</returns>
        public static bool IsDemoServer()
        {
            // Read from the vendor root key rather than one of the product subkeys; only an
            // integer 1 reports true.
            object result = RegistryHelper.GetRegistryValue(@"Software\Valtemex", isDemoServer, 0);
            if (result == null)
            {
                log.InfoFormat(registerDoesNotExistMessage, @"Software\Valtemex", isDemoServer);
                log.Info("Valtemex IsDemoServer registry key is missing");

                return false;
            }

            log.InfoFormat("IsDemoServer: {0}", result);

            var int_is_demo_server = (int)result;
            return int_is_demo_server == 1;
        }

        public static bool IsAnyBetaInstalled()
        {
            // Prefers the core InstallPath and falls back to the product install directory when
            // that value is missing.
            object obj = RegistryHelper.GetRegistryValue(coreSubkey, "InstallPath") ?? GetInstallDirectory();

            if (obj != null)
            {
                string installPath = obj.ToString();

                if (!string.IsNullOrEmpty(installPath))
                {
                    // The path must exist, because Directory.GetDirectories throws
                    // DirectoryNotFoundException otherwise; only immediate subdirectories are
                    // checked.
                    string[] subDirectories = Directory.GetDirectories(installPath);

                    foreach (string subDir in subDirectories)
                    {
                        if (File.Exists(Path.Combine(subDir, "beta.txt")))
                        {
                            log.InfoFormat("Orion Beta already installed.");

                            // The first subdirectory holding beta.txt ends the scan.
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private static readonly string isSmartBundleRegistryKey = "IsSmartBundle";

        public static void SetIsSmartBundleInstallationRegistry(bool value)
        {
            // Read back by IsSmartBundleInstallation, which turns a missing or unconvertible value
            // into false.
            RegistryHelper.SetRegistryValue(ntaInstallSubkey, isSmartBundleRegistryKey, value);
        }

        public static bool IsSmartBundleInstallation()
        {
            object result = RegistryHelper.GetRegistryValue(ntaInstallSubkey, isSmartBundleRegistryKey);
            if (result == null)
            {
                log.ErrorFormat(registerDoesNotExistMessage, ntaInstallSubkey, isSmartBundleRegistryKey);
                return false;
            }

            try
            {
                return Convert.ToBoolean(result);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unable to resolve value {0}. Error message: {1}", result, ex);
                return false;
            }
        }
        /// <summary>
        /// Each member maps to its own subkey in GetInstalledProductVersion.
        /// </summary>
        public enum Products
        {
            NPM,
            UDT,
            NCM
        }
    }
}
