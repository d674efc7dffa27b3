/*
 * Reads the "Version" value of a key under the LocalMachineSoftware32 registry root and returns
 * null when the key or the value is missing.
 */
namespace ValteMex.Orion.LogMgmt.Common.Utility
{
    using Microsoft.Win32;
    using ValteMex.Common.Utility;

    public class RegistryHelper : IRegistryHelper
    {
        public string GetSoftwareVersion(string registryKey)
        {
            using (var software = ValteMex.Common.Utility.RegistryHelper.LocalMachineSoftware32)
            using (var key = software.OpenSubKey(registryKey, writable: false))
            {
                return key?.GetValue("Version")?.ToString();
            }
        }
    }
}
