/*
 * Exposes four static RegistrySettings lookups (package type, HA backup flag, install location and
 * branding version) through an instance interface. Each call is passed straight through, so
 * callers can depend on IRegistrySettingsWrapper.
 */
using ValteMex.Orion.Core.Common;

namespace ValteMex.Administration.SystemInfoCollector
{
    public class RegistrySettingsWrapper : IRegistrySettingsWrapper
    {
        public PackageType OrionPackageType()
        {
            return RegistrySettings.OrionPackageType();
        }
        public bool IsHaBackup()
        {
            return RegistrySettings.IsHABackup();
        }
        public string GetInstallLocation()
        {
            return RegistrySettings.GetInstallLocation();
        }

        public string GetBrandingVersion()
        {
            return RegistrySettings.GetBrandingVersion();
        }
    }
}
