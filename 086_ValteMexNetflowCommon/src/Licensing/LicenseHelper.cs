/*
 * Exposes the Orion package type, read through RegistrySettings.OrionPackageType on each access.
 */
using ValteMex.Netflow.Common.Licensing;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Netflow.Common.Licensing
{
    public static class LicenseHelper
    {
        public static PackageType OrionInstallationType => RegistrySettings.OrionPackageType();
    }
}
