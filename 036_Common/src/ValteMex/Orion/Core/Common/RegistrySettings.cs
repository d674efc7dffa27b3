using System.IO;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Static reads of the installation's registry settings (HKLM\SOFTWARE\ValteMex\Orion\Core,
    /// through OrionConfiguration); RegistryReader in ValteMex.Orion.Core.Common.Configuration is
    /// the instance face of the same calls.
    /// </summary>
    public static class RegistrySettings
    {
        /// <summary>
        /// The install folder, always ending with a directory separator, since callers append
        /// folder names (e.g. "Schemas") to it directly.
        /// </summary>
        public static string GetInstallLocation()
        {
            var path = OrionConfiguration.InstallPath;
            return path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// True when the installed product family (core setting "ProductFamily") is the Unified IT
        /// Manager; absent, it is not.
        /// </summary>
        public static bool IsUnifiedITManager()
        {
            return string.Equals(OrionConfiguration.GetCoreSetting("ProductFamily") as string, "UnifiedITManager", System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
