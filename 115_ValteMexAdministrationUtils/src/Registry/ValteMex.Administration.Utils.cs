using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using Microsoft.Win32;
using SystemInterface;
using SystemInterface.Microsoft.Win32;
using SystemWrapper.Microsoft.Win32;

internal static class GlobalConstants
{
    /// <summary>
    /// Set to the largest possible date, so no real date ever falls after it.
    /// </summary>
    public static readonly DateTime DropDeadDate = DateTime.MaxValue;
}
namespace ValteMex.Administration.Utils.Registry
{
    /// <summary>
    ///     Allows writing various kind of values to the registry.
    /// </summary>
    public class RegistryWriter : IRegistryWriter
    {
        private readonly IRegistry registry;
        private readonly ILogger logger;
        private readonly IRegistryKeyNamesProvider registryKeyNamesProvider;

        /// <summary>
        ///     Initializes new instance of the <see cref="RegistryWriter" /> class.
        /// </summary>
        /// <param name="registry"> Registry object. Cannot be null. </param>
        /// <param name="loggerFactory"> Logger factory. Cannot be null. </param>
        /// <param name="registryKeyNamesProvider"> Register key provider. Cannot not be null. </param>
        public RegistryWriter(IRegistry registry, Func<Type, ILogger> loggerFactory,
            IRegistryKeyNamesProvider registryKeyNamesProvider)
        {
            Require.NotNull(registry, "registry");
            Require.NotNull(loggerFactory, "loggerFactory");
            Require.NotNull(registryKeyNamesProvider, "registryKeyNamesProvider");

            this.registryKeyNamesProvider = registryKeyNamesProvider;
            this.registry = registry;
            // The logger is requested for the runtime type, so subclasses log under their own
            // name.
            logger = loggerFactory(GetType());
        }

        /// <summary>
        ///     Writes ValteMex String value to the registry.
        /// </summary>
        /// <param name="subKey"> Key inside the ValteMex. </param>
        /// <param name="variableName"> Name of the variable. </param>
        /// <param name="value"> A value to be set. </param>
        public void WriteValteMexStringValue(string subKey, string variableName, string value)
        {
            // Opening the root and the key inside it happens per call. The root is disposed when
            // the write finishes.
            using (var registry = this.registryKeyNamesProvider.LocalMachineSoftware32RegistryKey)
            {
                // The key is opened writable, and created with the same path only when it is
                // absent.
                var key = registry.OpenSubKey(RegistryConstants.ValteMexSubKey + "\\" + subKey, true);
                if (key == null)
                {
                    key = registry.CreateSubKey(RegistryConstants.ValteMexSubKey + "\\" + subKey);
                }

                key?.SetValue(variableName, value, RegistryValueKind.String);

                // The written value appears in clear text in the info log.
                logger.Info(
                    $"Registry write. Key: {subKey}, Variable: {variableName}, Value: {value}, ValueKind: {RegistryValueKind.String}");
            }
        }
    }
}
namespace ValteMex.Administration.Utils.Registry
{
    /// <summary>
    ///     Holds constant values related to Windows Registry.
    /// </summary>
    public static class RegistryConstants
    {
        /// <summary>
        ///     String value of key for HKML registry.
        /// </summary>
        public const string Hklm = @"HKEY_LOCAL_MACHINE";

        /// <summary>
        ///     String value of the base path to ValteMex Root path in registry under 64bit Windows
        /// </summary>        
        public const string SoftwareValtemex64BitRegistryKey = @"Software\Wow6432Node\ValteMex\";

        /// <summary>
        ///     String value of the base path of ValteMex.Net Root path in registry under 64bit Windows
        /// </summary>
        public const string SoftwareValtemexNet64BitRegistryKey = @"Software\Wow6432Node\ValteMex.Net\";

        /// <summary>
        ///     String value of the base path to ValteMex Root path in registry
        /// </summary>
        public const string SoftwareValtemexRegistryKey = @"Software\ValteMex\";

        /// <summary>
        ///     ValteMex\\Orion\\ folder in registry.
        /// </summary>
        public const string OrionRegistryKey = @"ValteMex\Orion\";

        public const string OipOptIn = "OptIn";
        public const string OipSetByUser = "OipSetByUser";
        public const string OIPAutoOptIn = "OIPAutoOptIn";
        public const string OipEndpointBaseUrlVariableName = "OipEndpointBaseUrl";
        public const string OIPImprovementKeyName = "Improvement";
        public const string VersionVariableName = "Version";
        public const string InstalledKeyName = "Installed";
        public const string SwaAuthenticationKeyName = "SWA\\Authentication";
        public const string SwaDisableVariableName = "Disable";
        public const string ProductStageVariableName = "ProductStage";
        public const string RegForm = "RegForm";

        public static string InstallerSubKey { get; } = "Installer";
        public static string CatalogStageEntry { get; } = "CatalogStage";
        public static string CoreKeyName { get; } = @"ValteMex\Orion\Core";
        public static string HaKeyName { get; } = @"ValteMex\HighAvailability";
        public static string InstallerKeyName { get; } = @"ValteMex\Installer";
        public static string InstallerNumber { get; } = @"ValteMex\InstallerNumber";
        public static string NtaWithSqlServer2016ConfirmationKeyName { get; } = "NtaWithSqlServer2016Confirmation";
        public static string ConfigWizardSubKey { get; } = @"ValteMex.Net\ConfigurationWizard";
        public static string ConfigWizardManualRunRequiredKeyName { get; } = "ManualRunRequired";

        /// <summary>
        ///     Name of registry variable holding a value identifying the language of the main Orion locale/database. Applicable only in Orion Main install.
        /// </summary>
        public static string PrimaryLocaleRegistryValueName { get; } = "LocalePrimary";

        /// <summary>
        ///     Name of backup variable holding the Orion locale/database identifier so that installer can restore the primary value if needed. Applicable only in
        ///     Orion Main install.
        /// </summary>
        public static string PrimaryLocaleBackupRegistryValueName { get; } = "LocalePrimaryReserved";

        /// <summary>
        ///     Key name of ValteMex registry.
        /// </summary>
        public static string ValteMexSubKey { get; } = "ValteMex";

        /// <summary>
        ///     String value of the base path to ValteMex Root path in Software registry.
        /// </summary>
        public static string SoftwareRegistryKey { get; } = @"Software\";

        /// <summary>
        ///     String value of the base path to ValteMex Root path in SYSTEM registry.
        /// </summary>
        public static string SystemRegistryKey { get; } = @"SYSTEM\";

        /// <summary>
        /// The path is relative to HKLM and ends with a backslash, so names can be appended without
        /// a separator.
        /// </summary>
        public static string Software64BitRegistryKey { get; } = @"Software\Wow6432Node\";

        public static string FipsEnabledKeyName { get; } =
            @"System\CurrentControlSet\Control\Lsa\FIPSAlgorithmPolicy";

        public static string FipsEnabledValue { get; } = "Enabled";

        /// <summary>
        ///     The ValteMex.Net 2002 name of Web Root Directory Path Registry key in 64 bits machine
        /// </summary>
        public static readonly string WebSiteRootDirectoryPath =
            @"Software\Wow6432Node\ValteMex.Net\ValteMex 2002\Orion";

        public static readonly string WebSiteRootDirectoryKey = "Web Root Dir";

        public static readonly string InstalledFeaturesName = "InstalledFeatures";
        public static readonly string SendEvaluationInformationKey = "SendEvaluationInformation";
        /// <summary>
        /// Fixed to the Wow6432Node path, so on a 32-bit OS this key is not found.
        /// </summary>
        public static readonly string OrionSqlAddressPath = @"SOFTWARE\WOW6432Node\ValteMex.Net\SWNetPerfMon\Wizard";
        public static readonly string OrionSqlAddressKey = "SQL Server Name";
    }

    /// <summary>
    /// Writes, deletes and lists registry entries. Values are written under the 32-bit software
    /// root from the provider, while deletes and listing use a whole hive.
    /// </summary>
    public class RegistryKey2 : IRegistryKey2
    {
        private readonly IRegistryKeyNamesProvider registryKeyNamesProvider;

        /// <summary>
        ///     Initializes new instance of the <see cref="RegistryKey2" /> class.
        /// </summary>
        /// <param name="registryKeyNamesProvider"> Register key provider. Cannot not be null. </param>
        public RegistryKey2(IRegistryKeyNamesProvider registryKeyNamesProvider)
        {
            Require.NotNull(registryKeyNamesProvider, "registryKeyNamesProvider");

            this.registryKeyNamesProvider = registryKeyNamesProvider;
        }

        public void SetValue(string keyPath, string keyValue, object value,
            RegistryValueKind valueKind = RegistryValueKind.String)
        {
            var key = registryKeyNamesProvider.LocalMachineSoftware32RegistryKey;
            // Opens the path under the 32-bit software root with write access, or creates it when
            // absent. On a 64-bit OS, keyPath "ValteMex\Core" ends up at
            // HKLM\Software\Wow6432Node\ValteMex\Core.
            key = key.OpenSubKey(keyPath, RegistryKeyPermissionCheck.ReadWriteSubTree) ?? key.CreateSubKey(keyPath);
            // Every value kind goes through this call, so value must match valueKind. The default
            // is a plain string.
            key?.SetValue(keyValue, value, valueKind);
        }

        public void DeleteValue(string keyPath, string keyValue)
        {
            var key = registryKeyNamesProvider.LocalMachineSoftware32RegistryKey;
            // The key path is created if it is missing, so deleting a value can leave an empty key
            // behind.
            key = key.OpenSubKey(keyPath, RegistryKeyPermissionCheck.ReadWriteSubTree) ?? key.CreateSubKey(keyPath);
            // Passing false means a missing value is ignored instead of throwing.
            key?.DeleteValue(keyValue, false);
        }

        public void DeleteSubTree(RootRegistryKeyType rootRegistryKeyType, string subKey)
        {
            // Any value other than CurrentUser resolves to LocalMachine here. Keys are not
            // redirected through the provider, so subKey is a full path under the hive.
            var key = GetRootRegistryKeyByType(rootRegistryKeyType);

            // The subtree is removed only when it can be opened with write access. The false flag
            // on the delete also tolerates a key that vanished in between.
            if (key.OpenSubKey(subKey, RegistryKeyPermissionCheck.ReadWriteSubTree) != null)
            {
                key.DeleteSubKeyTree(subKey, false);
            }
        }

        public List<string> GetAllValuesStartsFrom(RootRegistryKeyType rootRegistryKeyType, string path, string subKeyNameStartsFrom)
        {
            var key = GetRootRegistryKeyByType(rootRegistryKeyType);

            // When path does not exist, the method returns an empty list, never null.
            var subKey = key.OpenSubKey(path, RegistryKeyPermissionCheck.ReadWriteSubTree);
            if (subKey != null)
            {
                // Subkey names are matched against the prefix without regard to case or culture,
                // and each match is joined to path with a backslash. For path "Software\A", names
                // "ProdX", "prodY" and "Other", and prefix "prod", the result is
                // "Software\A\ProdX" and "Software\A\prodY". An empty prefix matches every
                // non-empty name.
                return subKey.GetSubKeyNames()
                    .Where(x => !string.IsNullOrEmpty(x) &&
                                x.StartsWith(subKeyNameStartsFrom, StringComparison.InvariantCultureIgnoreCase))
                    .Select(x => Path.Combine(path, x)).ToList();
            }

            return new List<string>();
        }

        private RegistryKey GetRootRegistryKeyByType(RootRegistryKeyType rootRegistryKeyType)
        {
            // Unlike the reader, unknown enum values do not throw. Everything except CurrentUser
            // maps to LocalMachine.
            if (rootRegistryKeyType == RootRegistryKeyType.CurrentUser)
            {
                return Microsoft.Win32.Registry.CurrentUser;
            }

            return Microsoft.Win32.Registry.LocalMachine;
        }
    }

    /// <summary>
    /// Chooses between HKLM\Software and its Wow6432Node mirror, depending on whether the OS is
    /// 64-bit. Shared settings therefore always land in the 32-bit view.
    /// </summary>
    public class RegistryKeyNamesProvider : IRegistryKeyNamesProvider
    {
        private readonly IEnvironment environment;

        /// <summary>
        ///     Initializes new instance of the <see cref="RegistryKeyNamesProvider" /> class.
        /// </summary>
        /// <param name="environment"> Environment object. Cannot be null. </param>
        public RegistryKeyNamesProvider(IEnvironment environment)
        {
            Require.NotNull(environment, "environment");

            this.environment = environment;
        }

        /// <summary>
        ///     Gets registry key value name to store information in LOCAL MACHINE SOFTWARE WOW or HKLM\SOFTWARE.
        /// </summary>
        public string LocalMachineSoftware32
        {
            get
            {
                // On a 64-bit OS the 32-bit view lives under Wow6432Node. The returned path ends
                // with a backslash, so key names can be appended directly.
                if (environment.Is64BitOperatingSystem)
                {
                    return RegistryConstants.Software64BitRegistryKey;
                }

                return RegistryConstants.SoftwareRegistryKey;
            }
        }

        /// <summary>
        ///     Obtains registry key facilitating read and write operations onto LOCAL MACHINE SOFTWARE WOW or HKLM\SOFTWARE.
        /// </summary>
        public RegistryKey LocalMachineSoftware32RegistryKey
        {
            get
            {
                // Each call opens a new writable key, which the caller owns and must dispose. It
                // can be null when the key cannot be opened.
                if (environment.Is64BitOperatingSystem)
                {
                    return
                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RegistryConstants.Software64BitRegistryKey,
                            RegistryKeyPermissionCheck.ReadWriteSubTree);
                }

                return
                    Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RegistryConstants.SoftwareRegistryKey,
                        RegistryKeyPermissionCheck.ReadWriteSubTree);
            }
        }
    }

    /// <summary>
    ///     Allows reading various kind of values from the registry.
    /// </summary>
    public class RegistryReader : IRegistryReader
    {
        private readonly IRegistry registry;
        private readonly ILogger logger;
        private readonly IRegistryKeyNamesProvider registryKeyNamesProvider;

        /// <summary>
        ///     Initializes new instance of the <see cref="RegistryReader" /> class.
        /// </summary>
        /// <param name="registry"> Registry object. Cannot be null. </param>
        /// <param name="loggerFactory"> Logger factory. Cannot be null. </param>
        /// <param name="registryKeyNamesProvider"> Register key provider. Cannot not be null. </param>
        public RegistryReader(IRegistry registry, Func<Type, ILogger> loggerFactory,
            IRegistryKeyNamesProvider registryKeyNamesProvider)
        {
            Require.NotNull(registry, "registry");
            Require.NotNull(loggerFactory, "loggerFactory");
            Require.NotNull(registryKeyNamesProvider, "registryKeyNamesProvider");

            this.registryKeyNamesProvider = registryKeyNamesProvider;
            this.registry = registry;
            logger = loggerFactory(GetType());
        }

        /// <summary>
        ///     Reads registry value as a string
        /// </summary>
        /// <param name="keyName">
        ///     Name of store key e.g. ValteMex\Orion. Passed as an empty string (e.g. "") it will just open
        ///     specified root registry key.
        /// </param>
        /// <param name="value"> value to be read. Can be empty as well, but not null. </param>
        /// <param name="retval"> Returns value if method found value or empty string if not. </param>
        /// <remarks> Key root registry used is LocalMachine, it cannot be changed by parameter. </remarks>
        /// <returns> If it returns false it means that registry key does not exist, true otherwise. </returns>
        public bool TryGetOrionValueAsString(string keyName, string value, out string retval)
        {
            Require.NotNull(keyName);

            // The Orion key already ends with a backslash, so no separator is added. On a 64-bit
            // OS, keyName "Core" gives "Software\Wow6432Node\ValteMex\Orion\Core". An empty
            // keyName reads ValteMex\Orion itself.
            var registryKey = this.registryKeyNamesProvider.LocalMachineSoftware32 +
                              RegistryConstants.OrionRegistryKey;
            if (keyName.Length > 0)
            {
                registryKey += keyName;
            }

            return TryGetValueAsString(RootRegistryKeyType.LocalMachine, registryKey, value, out retval);
        }

        /// <summary>
        ///     Reads single key registry value as a string.
        /// </summary>
        /// <param name="rootRegistryKey"> Root key of the Registry tree. </param>
        /// <param name="keyName">
        ///     Name of store key e.g. ValteMex\Orion. Passed as an empty string (e.g. "") it will just open
        ///     specified root registry key.
        /// </param>
        /// <param name="value"> value to be read. Can be empty as well, but not null. </param>
        /// <param name="retval"> Returns value if method found value or empty string if not. </param>
        /// <param name="writeToLog"> Write to log? </param>
        /// <returns> If it returns false it means that registry key does not exist, true otherwise. </returns>
        public bool TryGetValueAsString(RootRegistryKeyType rootRegistryKey, string keyName, string value,
            out string retval, bool writeToLog = true)
        {
            Require.NotNull(keyName);

            // Assigned first so the out value is set on every path. It becomes null again when the
            // named value does not exist.
            retval = "";

            // Disposing the opened subkey here leaves the root key from IRegistry open.
            using (var registryKey = GetRegistryKey(rootRegistryKey).OpenSubKey(keyName))
            {
                if (registryKey != null)
                {
                    // A value stored as a non-string kind, such as a DWORD, makes this cast throw
                    // instead of returning false.
                    retval = (string) registryKey.GetValue(value);
                }

                // False covers both a missing key and a missing value under an existing key.
                var result = registryKey != null && retval != null;
                if (writeToLog)
                {
                    Log(rootRegistryKey, keyName, value, retval, result);
                }

                return result;
            }
        }

        /// <summary>
        ///     Reads single key registry value as a string.
        /// </summary>
        /// <param name="rootRegistryKey"> Root key of the Registry tree. </param>
        /// <param name="keyName">
        ///     Name of store key e.g. ValteMex\Orion. Passed as an empty string (e.g. "") it will just open
        ///     specified root registry key.
        /// </param>
        /// <param name="value"> value to be read. Can be empty as well, but not null. </param>
        /// <param name="retval"> Returns value if method found value or empty string if not. </param>
        /// <param name="writeToLog"> Write to log? </param>
        /// <returns> If it returns false it means that registry key does not exist, true otherwise. </returns>
        public bool TryGetValueAsMultiString(RootRegistryKeyType rootRegistryKey, string keyName, string value,
            out string[] retval, bool writeToLog = true)
        {
            Require.NotNull(keyName);

            // Starts as an empty array so callers get a non-null array when the key is missing.
            retval = new string[0];

            using (var registryKey = GetRegistryKey(rootRegistryKey).OpenSubKey(keyName))
            {
                if (registryKey != null)
                {
                    // Only multi-string values cast cleanly. Other kinds throw, and a missing
                    // value yields null.
                    retval = (string[]) registryKey.GetValue(value);
                }

                var result = registryKey != null && retval != null;
                if (writeToLog)
                {
                    // Null is replaced for logging only, so the caller still receives null when
                    // the value is missing.
                    Log(rootRegistryKey, keyName, value, string.Join(", ", retval ?? new string[0]), result);
                }

                return result;
            }
        }

        /// <summary>
        ///     Reads registry value as an Int32
        /// </summary>
        /// <param name="rootRegistryKey"> Root key of the Registry tree. </param>
        /// <param name="keyName">
        ///     Name of store key e.g. ValteMex\Orion. Passed as an empty string (e.g. "") it will just open
        ///     specified root registry key.
        /// </param>
        /// <param name="value"> value to be read. Can be empty as well, but not null. </param>
        /// <param name="retval"> Returns value if method found value or empty string if not. </param>
        /// <returns> If it returns false it means that registry key does not exist, true otherwise. </returns>
        public bool TryGetValueAsInt32(RootRegistryKeyType rootRegistryKey, string keyName, string value, out int retval)
        {
            Require.NotNull(keyName);

            retval = 0;

            using (var registryKey = GetRegistryKey(rootRegistryKey).OpenSubKey(keyName))
            {
                var result = false;
                if (registryKey != null)
                {
                    var registryKeyValueObject = registryKey.GetValue(value);
                    // Returning early here skips the log entry, and retval stays 0.
                    if (registryKeyValueObject == null)
                    {
                        return false;
                    }

                    // Unboxing needs a boxed int, so only DWORD values work. A QWORD or string
                    // value throws.
                    retval = (int) registryKeyValueObject;
                    result = true;
                }

                // Logged at debug level even on success. Unlike the string readers, this method
                // has no option to suppress logging.
                Log(rootRegistryKey, keyName, value, retval, result);
                return result;
            }
        }

        public IRegistryKey GetKey(RootRegistryKeyType rootRegistryKey, RegistryView registryView, string keyName)
        {
            // Values other than CurrentUser fall back to LocalMachine, so only two hives can be
            // reached here.
            var hive = rootRegistryKey == RootRegistryKeyType.CurrentUser
                ? RegistryHive.CurrentUser
                : RegistryHive.LocalMachine;

            // The view is supplied by the caller rather than the provider, which gives explicit
            // access to either the 32-bit or the 64-bit registry.
            return OpenBaseKey(hive, registryView).OpenSubKey(keyName);
        }

        public IRegistryKey OpenBaseKey(RegistryHive hive, RegistryView view)
        {
            // This goes straight to the real registry rather than the injected IRegistry wrapper.
            return new RegistryKeyWrap(RegistryKey.OpenBaseKey(hive, view));
        }

        private void Log(RootRegistryKeyType rootRegistryKey, string keyName, string value, object retval, bool result)
        {
            logger.Debug(
                result
                    ? $"Reading key: {rootRegistryKey}\\{keyName}\\{value} with result: {retval}"
                    : $"Could not find registry key {rootRegistryKey}\\{keyName}\\{value}");
        }

        /// <summary>
        ///     Obtains required root registry key.
        /// </summary>
        /// <param name="rootRegistryKey">
        ///     Required registry key type.The only two possible values are:
        ///     <see cref="RootRegistryKeyType.CurrentUser" /> and <see cref="RootRegistryKeyType.LocalMachine" />.
        /// </param>
        /// <returns> Required registry key. </returns>
        private IRegistryKey GetRegistryKey(RootRegistryKeyType rootRegistryKey)
        {
            // Reads go through the injected IRegistry, so they can be substituted. Any enum value
            // other than the two listed throws.
            switch (rootRegistryKey)
            {
                case RootRegistryKeyType.LocalMachine:
                    return registry.LocalMachine;
                case RootRegistryKeyType.CurrentUser:
                    return registry.CurrentUser;
                default:
                    throw new NotImplementedException($"{rootRegistryKey.ToString()} registry key is not supported yet.");
            }
        }
    }

    /// <summary>
    ///     Root registry keys that can be queried or modified by Reader or Writer object.
    /// </summary>
    public enum RootRegistryKeyType
    {
        /// <summary>
        ///     <see cref="Microsoft.Win32.Registry.LocalMachine" />.
        /// </summary>
        LocalMachine = 0,

        /// <summary>
        ///     <see cref="Microsoft.Win32.Registry.CurrentUser" />.
        /// </summary>
        CurrentUser = 1
    }

    /// <summary>
    /// Registry operations that take full key paths and do not depend on the bitness.
    /// </summary>
    public interface IRegistryKey2
    {
        void SetValue(string keyPath, string keyValue, object value,
            RegistryValueKind valueKind = RegistryValueKind.String);

        void DeleteValue(string keyPath, string keyValue);
        void DeleteSubTree(RootRegistryKeyType rootRegistryKeyType, string subKey);

        List<string> GetAllValuesStartsFrom(RootRegistryKeyType rootRegistryKeyType, string path,
            string subKeyNameStartsFrom);
    }

    public interface IRegistryKeyNamesProvider
    {
        /// <summary>
        ///     Gets registry key value name to store information in LOCAL MACHINE SOFTWARE WOW or HKLM\SOFTWARE.
        /// </summary>
        string LocalMachineSoftware32 { get; }

        /// <summary>
        ///     Obtains registry key facilitating read and write operations onto LOCAL MACHINE SOFTWARE WOW or HKLM\SOFTWARE.
        /// </summary>
        RegistryKey LocalMachineSoftware32RegistryKey { get; }
    }

    /// <summary>
    ///     Allows reading various kind of values from the registry.
    /// </summary>
    public interface IRegistryReader
    {
        /// <summary>
        ///     Reads single key registry value as a string.
        /// </summary>
        /// <param name="rootRegistryKey"> Root key of the Registry tree. </param>
        /// <param name="keyName">
        ///     Name of store key e.g. ValteMex\Orion. Passed as an empty string (e.g. "") it will just open
        ///     specified root registry key.
        /// </param>
        /// <param name="value"> value to be read. Can be empty as well, but not null. </param>
        /// <param name="retval"> Returns value if method found value or empty string if not. </param>
        /// <param name="writeToLog"> Indicates whether to write registry operation to log. </param>
        /// <returns> If it returns false it means that registry key does not exist, true otherwise. </returns>
        bool TryGetValueAsString(RootRegistryKeyType rootRegistryKey, string keyName, string value, out string retval,
            bool writeToLog = true);


        /// <summary>
        ///     Reads single key registry value as a string.
        /// </summary>
        /// <param name="rootRegistryKey"> Root key of the Registry tree. </param>
        /// <param name="keyName">
        ///     Name of store key e.g. ValteMex\Orion. Passed as an empty string (e.g. "") it will just open
        ///     specified root registry key.
        /// </param>
        /// <param name="value"> value to be read. Can be empty as well, but not null. </param>
        /// <param name="retval"> Returns value if method found value or empty string if not. </param>
        /// <param name="writeToLog"> Indicates whether to write registry operation to log. </param>
        /// <returns> If it returns false it means that registry key does not exist, true otherwise. </returns>
        bool TryGetValueAsMultiString(RootRegistryKeyType rootRegistryKey, string keyName, string value,
            out string[] retval, bool writeToLog = true);

        /// <summary>
        ///     Reads registry value as a string
        /// </summary>
        /// <param name="keyName">
        ///     Name of store key e.g. ValteMex\Orion. Passed as an empty string (e.g. "") it will just open
        ///     specified root registry key.
        /// </param>
        /// <param name="value"> value to be read. Can be empty as well, but not null. </param>
        /// <param name="retval"> Returns value if method found value or empty string if not. </param>
        /// <remarks> Key root registry used is LocalMachine, it cannot be changed by parameter. </remarks>
        /// <returns> If it returns false it means that registry key does not exist, true otherwise. </returns>
        bool TryGetOrionValueAsString(string keyName, string value, out string retval);

        /// <summary>
        ///     Reads registry value as an Int32
        /// </summary>
        /// <param name="rootRegistryKey"> Registry key. </param>
        /// <param name="keyName"> keyName. </param>
        /// <param name="value"> value. </param>
        /// <param name="retval"> retval. </param>
        /// <returns> If it returns false it means that registry key does not exist, true otherwise. </returns>
        bool TryGetValueAsInt32(RootRegistryKeyType rootRegistryKey, string keyName, string value, out int retval);

        /// <summary>
        /// Opens new IRegistryKey of specified base key.
        /// </summary>
        /// <param name="registryHive">Registry hive to use (e.g. Registry.LocalMachine)</param>
        /// <param name="registryView">Hint for 32/64 bit depending whether the app is running on 64-bit env or not.</param>
        IRegistryKey OpenBaseKey(RegistryHive registryHive, RegistryView registryView);

        IRegistryKey GetKey(RootRegistryKeyType rootRegistryKey, RegistryView registryView, string keyName);
    }

    /// <summary>
    ///     Allows writing various kind of values to the registry.
    /// </summary>
    public interface IRegistryWriter
    {
        /// <summary>
        ///     Writes ValteMex String value to the registry.
        /// </summary>
        /// <param name="keyPath"> Key inside the ValteMex. </param>
        /// <param name="variableName"> Name of the variable. </param>
        /// <param name="value"> A value to be set. </param>
        void WriteValteMexStringValue(string keyPath, string variableName, string value);
    }
}
