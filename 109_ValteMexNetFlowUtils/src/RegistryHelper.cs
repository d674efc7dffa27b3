using System;
using Microsoft.Win32;
using ValteMex.Logging;

namespace ValteMex.Netflow.Utils
{
    /// <summary>
    /// Reads and writes values under HKEY_LOCAL_MACHINE; subKey is a path such as
    /// @"Software\Valtemex". The Delete methods report failure instead of throwing.
    /// </summary>
    public static class RegistryHelper
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Returns defaultValue when the key or the value is missing.
        /// </summary>
        public static object GetRegistryValue(string subKey, string name, object defaultValue = null)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(subKey))
            {
                return key == null ? defaultValue : key.GetValue(name, defaultValue);
            }
        }

        /// <summary>
        /// Creates the key when it is missing.
        /// </summary>
        public static void SetRegistryValue(string subKey, string name, object value)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(subKey))
            {
                key.SetValue(name, value);
            }
        }

        public static bool DoesRegistryKeyExist(string subKey)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(subKey))
            {
                return key != null;
            }
        }

        /// <summary>
        /// A missing key or value counts as deleted.
        /// </summary>
        public static bool DeleteRegistryValue(string subKey, string name)
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(subKey, true))
                {
                    key?.DeleteValue(name, false);
                    return true;
                }
            }
            catch (Exception ex)
            {
                log.Warn($"Unable to delete registry value {subKey}\\{name}", ex);
                return false;
            }
        }

        /// <summary>
        /// Deletes the key with all its subkeys; a missing key counts as deleted.
        /// </summary>
        public static bool DeleteRegistryKey(string subKey)
        {
            try
            {
                Registry.LocalMachine.DeleteSubKeyTree(subKey, false);
                return true;
            }
            catch (Exception ex)
            {
                log.Warn($"Unable to delete registry key {subKey}", ex);
                return false;
            }
        }
    }
}
