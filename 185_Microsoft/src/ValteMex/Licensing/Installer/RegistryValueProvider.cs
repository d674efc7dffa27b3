using System;
using Microsoft.Win32;

namespace ValteMex.Licensing.Installer
{
    internal class RegistryValueProvider : IRegistryValueProvider
    {
        public string GetValue(string registryPath, string key)
        {
            string value = null;
            // HKLM, read-only. A missing key gives null.
            using (var registry = Registry.LocalMachine.OpenSubKey(Fix64KeyTo32(registryPath), false))
            {
                if (registry != null)
                {
                    value = registry.GetValue(key) as string;
                    registry.Close();
                }
            }
            return value;
        }

        private string Fix64KeyTo32(string key)
        {
            if (IntPtr.Size == 8)
            {
                // A 64-bit process is redirected to the 32-bit view. For example,
                // "Software\ValteMex\…" becomes "Software\Wow6432Node\ValteMex\…". The 9 is the
                // length of "SOFTWARE\". Upper-casing makes the search case-insensitive.
                var pos = key.ToUpper().IndexOf(@"SOFTWARE\");
                if (pos >= 0)
                {
                    return key.Insert(pos + 9, @"Wow6432Node\");
                }
            }
            return key;
        }
    }
}
