using System;
using Microsoft.Win32;

namespace ValteMex.OrionImprovement.Client
{
    /// <summary>
    /// Whether this machine is an internal one: the IsExternal value that the administration
    /// service writes under the Improvement key is "False".
    /// </summary>
    public static class OipEnvironment
    {
        public const string ImprovementRegistryPath = @"SOFTWARE\ValteMex\Orion\Improvement";

        public static bool IsInternal
        {
            get
            {
                using (var key = Registry.LocalMachine.OpenSubKey(ImprovementRegistryPath))
                {
                    return key != null && "False".Equals(Convert.ToString(key.GetValue("IsExternal")), StringComparison.OrdinalIgnoreCase);
                }
            }
        }
    }
}
