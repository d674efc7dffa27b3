/*
 * Wraps the injected IRegistry for reads, writes and deletes. Reads open the base key for the
 * requested hive and view, open the named subkey, fetch a value and cast it to the requested type.
 * They can also log the outcome at debug level. Writes and deletes work below the LocalMachine
 * Software key that SoftwareKey picks by operating-system bitness, and open subkeys with
 * read-write access.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using SystemInterface.Microsoft.Win32;

namespace ValteMex.Administration.Utils.Registry
{
    public class RegistryProvider : IRegistryProvider
    {
        protected readonly IRegistry registry;
        protected readonly ILogger logger;

        public RegistryProvider(IRegistry registry, Func<Type, ILogger> loggerFactory)
        {

            Require.NotNull(registry, nameof(registry));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.registry = registry;
            this.logger = loggerFactory(this.GetType());
        }

        /// <summary>
        /// Returns the base key itself when keyName is null or empty, otherwise the opened subkey,
        /// which is null if it does not exist. The caller receives the key and is responsible for
        /// disposing it.
        /// </summary>
        public IRegistryKey GetKey(RegistryView registryView, string keyName = null, RegistryHive registryHive = RegistryHive.LocalMachine)
        {
            IRegistryKey rootRegistryKey = GetRootRegistryKey(registryHive, registryView);

            if (!string.IsNullOrEmpty(keyName))
            {
                return rootRegistryKey.OpenSubKey(keyName);
            }

            return rootRegistryKey;
        }

        /// <summary>
        /// Lists the full paths of the direct subkeys of path whose names start with the prefix,
        /// ignoring case. For example, path Software\X with subkeys AppA, appB and Other and prefix
        /// "app" gives Software\X\AppA and Software\X\appB. A missing path gives an empty list, and
        /// a null prefix makes StartsWith throw.
        /// </summary>
        public List<string> GetAllValuesStartsFrom(string path, string subKeyNameStartsFrom, RegistryHive registryHive = RegistryHive.LocalMachine, RegistryView registryView = RegistryView.Default)
        {
            using (IRegistryKey rootKey = GetRootRegistryKey(registryHive, registryView))
            {
                IRegistryKey subKey;
                if (TryGetSubKey(rootKey, path, out subKey))
                {
                    using (subKey)
                    {
                        return subKey.GetSubKeyNames()
                            .Where(x => !string.IsNullOrEmpty(x) && x.StartsWith(subKeyNameStartsFrom, StringComparison.InvariantCultureIgnoreCase))
                            .Select(x => Path.Combine(path, x))
                            .ToList();
                    }
                }
            }

            return new List<string>();
        }

        /// <summary>
        /// Returns false and a null retval when the key or value is missing; the lookup is logged
        /// unless writeToLog is false.
        /// </summary>
        public bool TryGetValueAsString(string keyName, string value, out string retval, bool writeToLog = true, RegistryHive registryHive = RegistryHive.LocalMachine, RegistryView registryView = RegistryView.Default)
        {
            bool result = TryGetValue(keyName, value, out retval, registryHive, registryView);

            if (writeToLog)
            {
                Log(registryHive, registryView, keyName, value, retval, result);
            }

            return result;
        }

        public bool TryGetValueAsMultiString(string keyName, string value, out string[] retval, bool writeToLog = true, RegistryHive registryHive = RegistryHive.LocalMachine, RegistryView registryView = RegistryView.Default)
        {
            bool result = TryGetValue(keyName, value, out retval, registryHive, registryView);

            if (writeToLog)
            {
                // After a miss retval is null, so an empty array is joined in its place and the
                // log line shows no items; entries are separated by comma and space.
                Log(registryHive, registryView, keyName, value, string.Join(", ", retval ?? new string[0]), result);
            }

            return result;
        }

        public bool TryGetValueAsByteArray(string keyName, string value, out byte[] retval, bool writeToLog = true, RegistryHive registryHive = RegistryHive.LocalMachine, RegistryView registryView = RegistryView.Default)
        {
            bool result = TryGetValue(keyName, value, out retval, registryHive, registryView);

            if (writeToLog)
            {
                // Bytes are logged as decimal numbers, e.g. {1, 255} appears as "1, 255".
                Log(registryHive, registryView, keyName, value, string.Join(", ", retval ?? new byte[0]), result);
            }

            return result;
        }

        public bool TryGetValueAsInt32(string keyName, string value, out int retval, bool writeToLog = true, RegistryHive registryHive = RegistryHive.LocalMachine, RegistryView registryView = RegistryView.Default)
        {
            bool result = TryGetValue(keyName, value, out retval, registryHive, registryView);

            if (writeToLog)
            {
                // On a miss retval is 0, which is also what gets logged.
                Log(registryHive, registryView, keyName, value, retval, result);
            }

            return result;
        }

        /// <summary>
        /// Opens the subkey below SoftwareKey, creating it when missing, and writes the value with
        /// the given kind, a string by default. If CreateSubKey returns null, nothing is written.
        /// </summary>
        public void SetValue(string softwareSubKeyPath, string keyValue, object value, RegistryValueKind valueKind = RegistryValueKind.String)
        {
            IRegistryKey subKey;
            if (!TryGetSubKey(SoftwareKey, softwareSubKeyPath, out subKey))
            {
                subKey = SoftwareKey.CreateSubKey(softwareSubKeyPath);
            }

            using (subKey)
            {
                // This null check covers a failed CreateSubKey, since TryGetSubKey only succeeds
                // with a non-null key.
                if (subKey == null)
                {
                    return;
                }

                subKey.SetValue(keyValue, value, valueKind);
            }
        }

        /// <summary>
        /// A missing subkey is ignored, and passing false to DeleteValue keeps a missing value from
        /// throwing.
        /// </summary>
        public void DeleteValue(string softwareSubKeyPath, string keyValue)
        {
            IRegistryKey subKey;
            if (TryGetSubKey(SoftwareKey, softwareSubKeyPath, out subKey))
            {
                using (subKey)
                {
                    subKey.DeleteValue(keyValue, false);
                }
            }
        }

        public void DeleteAllValues(string softwareSubKeyPath, IEnumerable<string> excludes)
        {
            IRegistryKey subKey;
            if (TryGetSubKey(SoftwareKey, softwareSubKeyPath, out subKey))
            {
                using (subKey)
                {
                    // GetValueNames returns all names before any deletion, so removing values
                    // inside the loop does not disturb the enumeration. Except uses the default
                    // case-sensitive string comparer, so an exclude of "Foo" does not protect a
                    // value named "foo". A null excludes list deletes every value.
                    foreach (var key in subKey.GetValueNames().Except(excludes ?? Enumerable.Empty<string>()))
                    {
                        subKey.DeleteValue(key, false);
                    }
                }
            }
        }

        /// <summary>
        /// Removes subKey and all its descendants below the hive root; nothing happens when the key
        /// does not exist.
        /// </summary>
        public void DeleteSubTree(string subKey, RegistryHive registryHive = RegistryHive.LocalMachine, RegistryView registryView = RegistryView.Default)
        {
            using (IRegistryKey rootRegistryKey = GetRootRegistryKey(registryHive, registryView))
            {
                if (SubKeyExists(rootRegistryKey, subKey))
                {
                    rootRegistryKey.DeleteSubKeyTree(subKey, false);
                }
            }
        }

        /// <summary>
        /// On a 64-bit OS this is LocalMachine\Software\Wow6432Node, the folder Windows uses for
        /// 32-bit application keys; otherwise it is LocalMachine\Software. Each access opens a new
        /// key in the default view.
        /// </summary>
        private IRegistryKey SoftwareKey
        {
            get
            {
                if (!Environment.Is64BitOperatingSystem)
                {
                    return this.GetSubKey(GetRootRegistryKey(RegistryHive.LocalMachine), RegistryKeys.SoftwareRegistryKey);
                }

                return this.GetSubKey(GetRootRegistryKey(RegistryHive.LocalMachine), RegistryKeys.Software64BitRegistryKey);
            }
        }

        private IRegistryKey GetRootRegistryKey(RegistryHive registryHive, RegistryView registryView = RegistryView.Default)
        {
            // Every listed hive is opened through OpenBaseKey with the requested view; any other
            // RegistryHive value throws NotImplementedException.
            switch (registryHive)
            {
                case RegistryHive.ClassesRoot:
                case RegistryHive.CurrentConfig:
                case RegistryHive.CurrentUser:
                case RegistryHive.LocalMachine:
                case RegistryHive.PerformanceData:
                case RegistryHive.Users:
                    return registry.LocalMachine.OpenBaseKey(registryHive, registryView);
                default:
                    throw new NotImplementedException($"{registryHive.ToString()} registry key is not supported yet.");
            }
        }

        /// <summary>
        /// Both names must be non-null; this method is the single read path behind the four
        /// TryGetValueAs methods.
        /// </summary>
        private bool TryGetValue<T>(string keyName, string value, out T retval, RegistryHive registryHive = RegistryHive.LocalMachine, RegistryView registryView = RegistryView.Default)
        {
            Require.NotNull(keyName);
            Require.NotNull(value);

            // retval is set before any return, so a miss always leaves default(T), e.g. null for
            // string or 0 for int.
            retval = default(T);

            using (IRegistryKey rootKey = GetRootRegistryKey(registryHive, registryView))
            {
                using (IRegistryKey subKey = rootKey.OpenSubKey(keyName))
                {
                    if (subKey == null)
                    {
                        return false;
                    }

                    object objectValue = subKey.GetValue(value);
                    if (objectValue == null)
                    {
                        return false;
                    }

                    // This is a plain cast, so a value stored as another kind, such as a DWORD
                    // read through TryGetValueAsString, throws InvalidCastException instead of
                    // returning false.
                    retval = (T)objectValue;
                    return true;
                }
            }
        }

        /// <summary>
        /// Writes one debug line per lookup, e.g. "Reading key: (view Default)
        /// LocalMachine\Software\X\Name with result: 5" on success, or "Could not find registry key
        /// ..." on a miss.
        /// </summary>
        private void Log(RegistryHive registryHive, RegistryView registryView, string keyName, string value, object retval, bool result)
        {
            logger.Debug(result
                ? $"Reading key: (view {registryView}) {registryHive}\\{keyName}\\{value} with result: {retval}"
                : $"Could not find registry key (view {registryView}) {registryHive}\\{keyName}\\{value}");
        }

        /// <summary>
        /// Succeeds only when the child opens to a non-null key, which the caller then owns.
        /// </summary>
        private bool TryGetSubKey(IRegistryKey parent, string child, out IRegistryKey childKey)
        {
            childKey = this.GetSubKey(parent, child);

            return childKey != null;
        }

        private bool SubKeyExists(IRegistryKey parent, string child)
        {
            return GetSubKey(parent, child) != null;
        }

        private IRegistryKey GetSubKey(IRegistryKey parent, string child)
        {
            // The child is opened with ReadWriteSubTree access, so the returned key can be written
            // and deleted from; a missing child gives null.
            return parent.OpenSubKey(child, RegistryKeyPermissionCheck.ReadWriteSubTree);
        }

    }
}
