using System;
using Microsoft.Win32;

namespace ValteMex.Packaging.Core
{
    /// <summary>
    /// Packaging settings in the registry, read from its 64-bit view and then its 32-bit one.
    /// </summary>
    internal static class Registry3264
    {
        private const string PackagingKey = @"SOFTWARE\ValteMex\Orion\Packaging";
        private const string RepairAllPackagesValue = "RepairAllPackages";

        /// <summary>
        /// True when RepairAllPackages is "true" or a non-zero number; false when it is absent.
        /// </summary>
        public static bool GetRepairAllPackagesConfiguration()
        {
            foreach (var view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
            {
                using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                using (var key = baseKey.OpenSubKey(PackagingKey))
                {
                    var value = key?.GetValue(RepairAllPackagesValue);
                    if (value != null)
                    {
                        return value is int number ? number != 0 : "true".Equals(value.ToString(), StringComparison.OrdinalIgnoreCase);
                    }
                }
            }

            return false;
        }
    }
}
