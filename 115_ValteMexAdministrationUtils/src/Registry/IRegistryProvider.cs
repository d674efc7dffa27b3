/*
 * Abstracts Windows registry access: opening keys, reading typed values through Try methods,
 * listing values under subkeys whose names match a prefix, and writing or deleting values and
 * subtrees. Reads default to the local machine hive and the default view.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using SystemInterface.Microsoft.Win32;

namespace ValteMex.Administration.Utils.Registry
{
    public interface IRegistryProvider
    {
        /// <summary>
        /// GetKey takes the view first and the hive last, while the other methods put the hive
        /// before the view. Only the view is required, so named arguments help avoid mixing up the
        /// order.
        /// </summary>
        IRegistryKey GetKey(RegistryView registryView, string keyName = null,
            RegistryHive registryHive = RegistryHive.LocalMachine);

        List<string> GetAllValuesStartsFrom(string path, string subKeyNameStartsFrom, RegistryHive registryHive = RegistryHive.LocalMachine, RegistryView registryView = RegistryView.Default);

        /// <summary>
        /// All four typed Try readers share one parameter order: key, value name, out result, a
        /// logging flag that defaults to true, then hive and view.
        /// </summary>
        bool TryGetValueAsString(string keyName, string value, out string retval,
            bool writeToLog = true, RegistryHive registryHive = RegistryHive.LocalMachine,
            RegistryView registryView = RegistryView.Default);

        bool TryGetValueAsMultiString(string keyName, string value, out string[] retval,
            bool writeToLog = true, RegistryHive registryHive = RegistryHive.LocalMachine,
            RegistryView registryView = RegistryView.Default);

        bool TryGetValueAsByteArray(string keyName, string value, out byte[] retval,
            bool writeToLog = true, RegistryHive registryHive = RegistryHive.LocalMachine,
            RegistryView registryView = RegistryView.Default);

        bool TryGetValueAsInt32(string keyName, string value, out int retval, bool writeToLog = true,
            RegistryHive registryHive = RegistryHive.LocalMachine, RegistryView registryView = RegistryView.Default);

        /// <summary>
        /// Unlike the readers, the write and value-delete methods take no hive or view parameters,
        /// so the implementation decides which hive they target.
        /// </summary>
        void SetValue(string softwareSubKeyPath, string keyValue, object value,
            RegistryValueKind valueKind = RegistryValueKind.String);

        void DeleteValue(string softwareSubKeyPath, string keyValue);

        void DeleteAllValues(string softwareSubKeyPath, IEnumerable<string> excludes);

        void DeleteSubTree(string subKey, RegistryHive registryHive = RegistryHive.LocalMachine, RegistryView registryView = RegistryView.Default);
    }
}
