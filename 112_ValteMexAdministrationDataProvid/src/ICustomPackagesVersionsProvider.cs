/*
 * Exposes version ranges as two sequences of PackageVersionRange, split the same way into products
 * and components.
 */
namespace ValteMex.Administration.DataProviders
{
    public interface ICustomPackagesVersionsProvider
    {
        System.Collections.Generic.IEnumerable<PackageVersionRange> ProductVersionRanges { get; }
        System.Collections.Generic.IEnumerable<PackageVersionRange> ComponentVersionRanges { get; }
    }
}
