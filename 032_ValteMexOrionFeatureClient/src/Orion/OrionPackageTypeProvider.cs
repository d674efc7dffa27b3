/*
 * Returns the package type from RegistrySettings, read again on each call.
 */
namespace ValteMex.Orion.Feature.Client.Orion
{
    using Core.Common;

    internal class OrionPackageTypeProvider : IOrionPackageTypeProvider
    {
        public PackageType GetOrionPackageType() => RegistrySettings.OrionPackageType();
    }
}
