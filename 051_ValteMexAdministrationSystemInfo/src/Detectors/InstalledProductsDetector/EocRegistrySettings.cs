/*
 * Reads a version string from a fixed value under a key in the local machine registry hive,
 * default view, and returns null when the lookup reports failure.
 */
using ValteMex.Administration.Utils.Registry;
using Microsoft.Win32;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    public class EocRegistrySettings : IEocRegistrySettings
    {
        private readonly IRegistryProvider registryProvider;

        public EocRegistrySettings(IRegistryProvider registryProvider)
        {
            this.registryProvider = registryProvider;
        }

        public string GetVersion()
        {
            string value;
            // A false result from the lookup maps to null, and the out value is not used in that
            // case.
            if (!this.registryProvider.TryGetValueAsString(@"Software\ValteMex\EOC", "Version", out value, true,
                RegistryHive.LocalMachine, RegistryView.Default))
            {
                return null;
            }

            return value;
        }
    }
}
