// Stands in for the SystemWrapper/SystemInterface library's Microsoft.Win32 registry wrappers:
// each call goes to Microsoft.Win32.Registry / RegistryKey.
using System;
using Microsoft.Win32;

namespace SystemInterface.Microsoft.Win32
{
    public interface IRegistry
    {
        IRegistryKey LocalMachine { get; }

        IRegistryKey CurrentUser { get; }

        object GetValue(string keyName, string valueName, object defaultValue);

        void SetValue(string keyName, string valueName, object value);
    }

    public interface IRegistryKey : IDisposable
    {
        IRegistryKey OpenBaseKey(RegistryHive hKey, RegistryView view);

        IRegistryKey OpenSubKey(string name);

        IRegistryKey OpenSubKey(string name, bool writable);

        IRegistryKey OpenSubKey(string name, RegistryKeyPermissionCheck permissionCheck);

        IRegistryKey CreateSubKey(string subkey);

        object GetValue(string name);

        void SetValue(string name, object value, RegistryValueKind valueKind);

        void DeleteValue(string name);

        void DeleteValue(string name, bool throwOnMissingValue);

        void DeleteSubKeyTree(string subkey, bool throwOnMissingSubKey);

        string[] GetValueNames();

        string[] GetSubKeyNames();
    }
}

namespace SystemWrapper.Microsoft.Win32
{
    using SystemInterface.Microsoft.Win32;

    public class RegistryWrap : IRegistry
    {
        public IRegistryKey LocalMachine => new RegistryKeyWrap(Registry.LocalMachine);

        public IRegistryKey CurrentUser => new RegistryKeyWrap(Registry.CurrentUser);

        public object GetValue(string keyName, string valueName, object defaultValue) => Registry.GetValue(keyName, valueName, defaultValue);

        public void SetValue(string keyName, string valueName, object value) => Registry.SetValue(keyName, valueName, value);
    }

    public class RegistryKeyWrap : IRegistryKey
    {
        private readonly RegistryKey registryKey;

        public RegistryKeyWrap(RegistryKey registryKey)
        {
            this.registryKey = registryKey;
        }

        private static IRegistryKey Wrap(RegistryKey key) => key == null ? null : new RegistryKeyWrap(key);

        public IRegistryKey OpenBaseKey(RegistryHive hKey, RegistryView view) => Wrap(RegistryKey.OpenBaseKey(hKey, view));

        public IRegistryKey OpenSubKey(string name) => Wrap(registryKey.OpenSubKey(name));

        public IRegistryKey OpenSubKey(string name, bool writable) => Wrap(registryKey.OpenSubKey(name, writable));

        public IRegistryKey OpenSubKey(string name, RegistryKeyPermissionCheck permissionCheck) => Wrap(registryKey.OpenSubKey(name, permissionCheck));

        public IRegistryKey CreateSubKey(string subkey) => Wrap(registryKey.CreateSubKey(subkey));

        public object GetValue(string name) => registryKey.GetValue(name);

        public void SetValue(string name, object value, RegistryValueKind valueKind) => registryKey.SetValue(name, value, valueKind);

        public void DeleteValue(string name) => registryKey.DeleteValue(name);

        public void DeleteValue(string name, bool throwOnMissingValue) => registryKey.DeleteValue(name, throwOnMissingValue);

        public void DeleteSubKeyTree(string subkey, bool throwOnMissingSubKey) => registryKey.DeleteSubKeyTree(subkey, throwOnMissingSubKey);

        public string[] GetValueNames() => registryKey.GetValueNames();

        public string[] GetSubKeyNames() => registryKey.GetSubKeyNames();

        public void Dispose() => registryKey.Dispose();
    }
}
