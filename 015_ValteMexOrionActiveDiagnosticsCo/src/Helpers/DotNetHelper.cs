using System;
using Microsoft.Win32;

namespace ValteMex.Orion.ActiveDiagnostics.Core.Helpers
{
    public static class DotNetHelper
    {
        private const string NetFx4Key = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";

        /// <summary>
        /// Reads the .NET Framework 4 version from the server's registry (remote registry for another machine).
        /// Returns 0.0 when the value cannot be read.
        /// </summary>
        public static Version GetVersionFromRegistry(string serverName)
        {
            try
            {
                var isLocal = string.IsNullOrEmpty(serverName) || string.Equals(serverName, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
                using (var baseKey = isLocal
                    ? RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                    : RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, serverName))
                using (var key = baseKey.OpenSubKey(NetFx4Key, false))
                {
                    Version version;
                    if (key != null && Version.TryParse(key.GetValue("Version") as string, out version))
                    {
                        return version;
                    }
                }
            }
            catch (Exception)
            {
                // unreadable registry: reported as 0.0 below
            }

            return new Version(0, 0);
        }
    }
}
