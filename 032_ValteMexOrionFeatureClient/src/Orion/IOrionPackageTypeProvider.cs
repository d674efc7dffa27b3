/*
 * Declares a source for the Orion package type as a PackageType.
 */
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.Feature.Client.Orion
{
    internal interface IOrionPackageTypeProvider
    {
        PackageType GetOrionPackageType();
    }
}
