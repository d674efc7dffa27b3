/*
 * Holds registry path strings. Some are built at type initialization with the SubKey extension,
 * and the rest are compile-time constants, joined with + where one builds on another. A few
 * constants end in a backslash so a name can be appended directly.
 */
using System;
using Microsoft.Win32;

namespace ValteMex.Administration.Utils.Registry
{
    public static class RegistryKeys
    {
        /// <summary>
        /// These are static readonly rather than const because they come from method calls; this
        /// one yields Software\Wow6432Node\Agent.
        /// </summary>
        public static readonly string AgentReg64Path = "Software".SubKey("Wow6432Node").SubKey("Agent");
        public static readonly string CoreRegPath = "Software".SubKey("ValteMex").SubKey("Orion").SubKey("Core");
        public static readonly string CoreReg64Path = "Software".SubKey("Wow6432Node").SubKey("ValteMex").SubKey("Orion").SubKey("Core");
        public static readonly string InstallerRegPath = "Software".SubKey("ValteMex").SubKey("Installer");
        public static readonly string InstallerReg64Path = "Software".SubKey("Wow6432Node").SubKey("ValteMex").SubKey("Installer");
        public static readonly string OipImprovementRegPath = "Software".SubKey("ValteMex").SubKey("Orion").SubKey("Improvement");
        /// <summary>
        /// The trailing backslash in the last part is kept, giving
        /// Software\Wow6432Node\ValteMex\Orion\ with a final separator.
        /// </summary>
        public static readonly string OrionReg64Path = "Software".SubKey("Wow6432Node").SubKey("ValteMex").SubKey(@"Orion\");
        public static readonly string UninstallRegPath = $"SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
        public static readonly string WpmPlayerReg64Path = "Software".SubKey("Wow6432Node").SubKey("ValteMex").SubKey("Orion").SubKey("SEUM").SubKey("Player");
        public static readonly string NtmReg64Path = "Software".SubKey("Wow6432Node").SubKey("ValteMex").SubKey("Network Topology Mapper").SubKey("InstallRoot");
        
        /// <summary>
        /// Joins key and subKey with one backslash and then collapses each doubled backslash, so
        /// "Software\" with "ValteMex" gives Software\ValteMex. A null key counts as empty, so null
        /// with "Core" gives \Core. A null subKey leaves a trailing separator. Each pass collapses
        /// pairs only, so three backslashes in a row become two.
        /// </summary>
        public static string SubKey(this string key, string subKey)
        {
            const string separator = @"\";
            var originKey = key ?? string.Empty;  

            return string.Join(separator, originKey, subKey).Replace(@"\\", separator);
        }

        //registry paths
        public const string Hklm = @"HKEY_LOCAL_MACHINE\";
        /// <summary>
        /// The Software roots end in a backslash so key names can be appended with +, as
        /// EOCSettingsKey and NTAKey do.
        /// </summary>
        public const string SoftwareRegistryKey = @"Software\";
        /// <summary>
        /// RegistryProvider.SoftwareKey uses this root on a 64-bit operating system instead of
        /// SoftwareRegistryKey.
        /// </summary>
        public const string Software64BitRegistryKey = @"Software\Wow6432Node\";
        public const string SystemRegistryKey = @"SYSTEM\";

        //registry keys
        public const string ConfigurationWizardKey = @"ValteMex.Net\SWNetPerfMon\Wizard";
        /// <summary>
        /// Keys in this group without a Software or System prefix start below a Software root.
        /// CurrentVersionKey, EOCSettingsKey, FipsKey, NTAKey, OrionSqlAddressKey and
        /// WebSiteRootDirKey already start at the top of a hive.
        /// </summary>
        public const string CoreKey = @"ValteMex\Orion\Core";
        public const string CurrentVersionKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\";
        public const string EOCKey = @"ValteMex\Orion\EOC";
        /// <summary>
        /// Resolves at compile time to Software\ValteMex\EOC.
        /// </summary>
        public const string EOCSettingsKey = SoftwareRegistryKey + @"ValteMex\EOC";
        /// <summary>
        /// EnvironmentSettingsProvider reads the Enabled value under this key from LocalMachine.
        /// </summary>
        public const string FipsKey = @"System\CurrentControlSet\Control\Lsa\FIPSAlgorithmPolicy";
        public const string HaKey = @"ValteMex\HighAvailability";
        public const string InstallerKey = @"ValteMex\Installer";
        public const string InstallerNumberKey = @"ValteMex\InstallerNumber";
        public const string NTAKey = SoftwareRegistryKey + @"ValteMex\Orion\NetFlow Traffic Analyzer";
        public const string OrionInstallerKey = @"Orion\Installer";
        public const string OrionRegistryKey = @"ValteMex\Orion\";
        /// <summary>
        /// Resolves to Software\Wow6432Node\ValteMex.Net\SWNetPerfMon\Wizard.
        /// </summary>
        public const string OrionSqlAddressKey = Software64BitRegistryKey + @"ValteMex.Net\SWNetPerfMon\Wizard";
        public const string OipImprovementRegistryKey = @"ValteMex\Orion\Improvement";
        public const string SoftwareValtemexRegistryKey = @"Software\ValteMex\";
        public const string SoftwareValtemex64BitRegistryKey = @"Software\Wow6432Node\ValteMex\";
        public const string SoftwareValtemexNetRegistryKey = @"Software\ValteMex.Net\";
        public const string SoftwareValtemexNet64BitRegistryKey = @"Software\Wow6432Node\ValteMex.Net\";
        public const string SwServicesKey = @"ValteMex.Net\ConfigurationWizard\ServicesName";
        public const string SwaAuthenticationKey = @"SWA\Authentication";
        /// <summary>
        /// Resolves to Software\Wow6432Node\ValteMex.Net\ValteMex 2002\Orion.
        /// </summary>
        public const string WebSiteRootDirKey = Software64BitRegistryKey + @"ValteMex.Net\ValteMex 2002\Orion";
        public const string WpmPlayerKey = @"ValteMex\Orion\SEUM\Player";
        public const string NtmKey = @"ValteMex\Network Topology Mapper\InstallRoot";

        //registry sub keys
        public const string AgentSubKey = "Agent";
        public const string CoreSubKey = "Core";
        public const string InstalledSubKey = "Installed";
        public const string InstallerSubKey = "Installer";
        public const string NTAInstallerSubKey = "NetFlow Traffic Analyzer Installer";
        public const string OipImprovementSubKey = "Improvement";
        public const string UninstallSubKey = "Uninstall";
        public const string SEUMSubKey = "SEUM";
        /// <summary>
        /// Unlike the other sub keys here, this one ends in a backslash.
        /// </summary>
        public const string ValteMexSubKey = @"ValteMex\";
        
        //registry values
        public const string SocRegistryKey = "IsSOC";
        
        //paths
        public const string EasterLanguageRegPath = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Nls\Language Groups";
    }
}
