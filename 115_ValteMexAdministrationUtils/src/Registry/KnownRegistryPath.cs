/*
 * Pairs a registry hive with a subkey path inside it.
 */
using Microsoft.Win32;

namespace ValteMex.Administration.Utils.Registry
{
    public class KnownRegistryPath
    {
        public RegistryHive RegistryHive { get; set; }
        public string SubKeyPath { get; set; }
    }
}
