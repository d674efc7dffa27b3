using System;
using System.IO;
using Microsoft.Win32;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Static reads of the installation's registry settings: the core values under
    /// HKLM\SOFTWARE\ValteMex\Orion\Core (through OrionConfiguration), module keys beside it and
    /// the high-availability key. RegistryReader in ValteMex.Orion.Core.Common.Configuration is the
    /// instance face of the same calls. Absent values give the defaults named on each member.
    /// </summary>
    public static class RegistrySettings
    {
        private const string OrionKey = @"SOFTWARE\ValteMex\Orion";
        private const string HighAvailabilityKey = OrionKey + @"\HighAvailability";
        private const string AdditionalPollerRunType = "AdditionalPoller";

        /// <summary>
        /// The install folder, always ending with a directory separator, since callers append
        /// folder names (e.g. "Schemas") to it directly.
        /// </summary>
        public static string GetInstallLocation()
        {
            var path = OrionConfiguration.InstallPath;
            return path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// True when the installed product family (core setting "ProductFamily") is the Unified IT
        /// Manager; absent, it is not.
        /// </summary>
        public static bool IsUnifiedITManager()
        {
            return string.Equals(OrionConfiguration.GetCoreSetting("ProductFamily") as string, "UnifiedITManager", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Core setting "PackageType"; Full when absent or unknown.</summary>
        public static PackageType OrionPackageType()
        {
            PackageType value;
            return Enum.TryParse(Convert.ToString(OrionConfiguration.GetCoreSetting("PackageType")), true, out value) ? value : PackageType.Full;
        }

        public static void SetConfiguration(PackageType value)
        {
            OrionConfiguration.SetCoreSetting("PackageType", value.ToString());
        }

        public static bool IsFullOrion() => OrionPackageType() == PackageType.Full;

        public static bool IsAdditionalPoller() => OrionPackageType() == PackageType.AdditionalPoller;

        public static bool IsWebOnly() => OrionPackageType() == PackageType.WebOnly;

        public static bool IsHABackup() => OrionPackageType() == PackageType.HotStandby;

        public static bool IsMainPoller() => IsFullOrion();

        public static bool IsAnyPoller() => IsFullOrion() || IsAdditionalPoller() || IsHABackup();

        /// <summary>A hot standby of the main poller: the run type names no additional poller.</summary>
        public static bool IsMainPollerStandby() => IsHABackup() && !string.Equals(GetRunTypeValue(), AdditionalPollerRunType, StringComparison.OrdinalIgnoreCase);

        public static bool IsAdditionalPollerStandby() => IsHABackup() && string.Equals(GetRunTypeValue(), AdditionalPollerRunType, StringComparison.OrdinalIgnoreCase);

        /// <summary>A main poller that is in no high-availability pool (no HighAvailability key).</summary>
        public static bool IsStandaloneFullOrion()
        {
            if (!IsFullOrion())
                return false;

            using (var key = GetHighAvailabilitySettingKey())
                return key == null;
        }

        public static bool IsSocInstalled() => GetCoreFlag("SocInstalled");

        public static bool IsEncryptSNMP() => GetCoreFlag("EncryptSNMP");

        public static bool AllowSecureDataOnWeb() => GetCoreFlag("AllowSecureDataOnWeb");

        /// <summary>Core setting "Version"; empty when absent.</summary>
        public static string GetCoreVersion() => Convert.ToString(OrionConfiguration.GetCoreSetting("Version"));

        /// <summary>Core setting "VersionDisplayString", else the core version.</summary>
        public static string GetVersionDisplayString() => OrionConfiguration.GetCoreSetting("VersionDisplayString") as string ?? GetCoreVersion();

        /// <summary>Core setting "RunType"; null when absent.</summary>
        public static string GetRunTypeValue() => OrionConfiguration.GetCoreSetting("RunType") as string;

        /// <summary>Core setting "InstalledLicensedProducts", a multi-string or a comma-separated list.</summary>
        public static string[] GetInstalledLicensedProducts()
        {
            var value = OrionConfiguration.GetCoreSetting("InstalledLicensedProducts");
            var list = value as string[];
            if (list != null)
                return list;

            var text = value as string;
            return string.IsNullOrWhiteSpace(text)
                ? new string[0]
                : Array.ConvertAll(text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries), s => s.Trim());
        }

        /// <summary>
        /// The brand the installation runs under (core setting "BrandingVersion"); older
        /// installations lack it, which throws so that callers fall back to their web setting.
        /// </summary>
        public static string GetBrandingVersion()
        {
            return OrionConfiguration.GetCoreSetting("BrandingVersion") as string
                ?? throw new InvalidOperationException("The BrandingVersion core setting is not set.");
        }

        /// <summary>
        /// HKLM\SOFTWARE\ValteMex\Orion\HighAvailability; null when absent and not writeable. The
        /// caller disposes the key.
        /// </summary>
        public static RegistryKey GetHighAvailabilitySettingKey(bool writeable = false)
        {
            return writeable
                ? Registry.LocalMachine.CreateSubKey(HighAvailabilityKey)
                : Registry.LocalMachine.OpenSubKey(HighAvailabilityKey);
        }

        /// <summary>
        /// HKLM\SOFTWARE\ValteMex\Orion\&lt;moduleSubKey&gt;, created when asked for; otherwise null
        /// when absent. The caller disposes the key.
        /// </summary>
        public static RegistryKey GetModuleSettingKey(string moduleSubKey, bool writeable = false, bool create = false)
        {
            var path = OrionKey + @"\" + moduleSubKey;
            return create
                ? Registry.LocalMachine.CreateSubKey(path)
                : Registry.LocalMachine.OpenSubKey(path, writeable);
        }

        public static string GetModuleSetting(string moduleSubKey, string key) => GetModuleSetting(moduleSubKey, key, null);

        public static string GetModuleSetting(string moduleSubKey, string key, string defaultValue)
        {
            using (var settings = GetModuleSettingKey(moduleSubKey))
                return settings?.GetValue(key) is object value ? Convert.ToString(value) : defaultValue;
        }

        /// <summary>Runs the action on the module's key; false when the key is absent.</summary>
        public static bool ReadModuleSettingKey(string moduleSubKey, Action<RegistryKey> readAction)
        {
            using (var settings = GetModuleSettingKey(moduleSubKey))
            {
                if (settings == null)
                    return false;
                readAction(settings);
                return true;
            }
        }

        /// <summary>HKLM\SOFTWARE\ValteMex\&lt;appName&gt;\&lt;section&gt;, value &lt;key&gt;.</summary>
        public static string GetSetting(string appName, string section, string key, string defaultValue)
        {
            return GetRegistrySetting(@"SOFTWARE\ValteMex", appName, section, key, defaultValue);
        }

        public static string GetRegistrySetting(string rootPath, string appName, string section, string key, string defaultValue)
        {
            return GetRegistrySetting(rootPath, appName, section, key, defaultValue, RegistryView.Default);
        }

        /// <summary>HKLM\&lt;rootPath&gt;\&lt;appName&gt;\&lt;section&gt;, value &lt;key&gt;, in the given view.</summary>
        public static string GetRegistrySetting(string rootPath, string appName, string section, string key, string defaultValue, RegistryView registryView)
        {
            using (var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView))
            using (var settings = hklm.OpenSubKey(string.Join(@"\", rootPath, appName, section)))
                return settings?.GetValue(key) is object value ? Convert.ToString(value) : defaultValue;
        }

        private static bool GetCoreFlag(string name)
        {
            bool enabled;
            return bool.TryParse(Convert.ToString(OrionConfiguration.GetCoreSetting(name)), out enabled) && enabled;
        }
    }
}
