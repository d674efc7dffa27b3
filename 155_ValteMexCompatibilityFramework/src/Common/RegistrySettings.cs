using System;
using Microsoft.Win32;

namespace ValteMex.Compatibility.Framework.Common
{
    /// <summary>
    /// The product family and server role that the installed Orion core records in the registry;
    /// Unspecified when nothing is installed.
    /// </summary>
    internal static class RegistrySettings
    {
        internal const string OrionRegistryPath = @"SOFTWARE\ValteMex\Orion";

        public static ProductFamily GetInstalledProductFamily()
        {
            return ReadEnum(@"Core", "ProductFamily", ProductFamily.Unspecified);
        }

        public static ServerRole GetInstalledServerRole()
        {
            return ReadEnum(@"Core", "ServerRole", ServerRole.Unspecified);
        }

        internal static string ReadValue(string subKey, string name)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(OrionRegistryPath + "\\" + subKey))
            {
                return key == null ? null : key.GetValue(name) as string;
            }
        }

        private static T ReadEnum<T>(string subKey, string name, T defaultValue) where T : struct
        {
            T result;
            return Enum.TryParse(ReadValue(subKey, name), true, out result) ? result : defaultValue;
        }
    }
}
