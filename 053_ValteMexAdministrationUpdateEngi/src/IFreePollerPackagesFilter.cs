/*
 * Declares the contract for narrowing a package sequence to those allowed for the free poller.
 */
using System.Collections.Generic;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdateEngine
{
    public interface IFreePollerPackagesFilter
    {
        List<PackageReference> GetFreePollerAllowedPackages(IEnumerable<PackageReference> products);
    }
}
