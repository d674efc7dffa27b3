/*
 * Declares one parse of a string pattern into a sequence of PackageVersionRange.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.DataProviders
{
    public interface IPackageVersionParser
    {
        IEnumerable<PackageVersionRange> Parse(string pattern);
    }
}
