using System.Collections.Generic;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdatePathResolver
{
    /// <summary>
    /// While checking for manual upgrades, we need to load latest possible versions of Orion Platform in for calculations (including all related product versions at this time)
    /// We are allowing different providers to return different objects depending on the context.
    /// This is allowing us to create different implementations of this interface to allow for directly testable resolver
    /// while allowing different mechanism for getting dependency lists (e.g. Update Catalog, local files, etc.)
    /// </summary>
    public interface IManualStepBaseLineProvider
    {
        /// <summary>
        /// Returns list of packages which allows to first perform a manual upgrade to latest version of given product(s) and all the sub-packages (including all dependency packages).
        /// </summary>
        /// <param name="calculatedProductsToUpdate">List of packages from current environment (before installation) which will be upgraded to, producing dependency set which we need to consider for the forcing of manual upgrade</param>
        /// <returns>Collection of links to the packages. Please note some of the packages can be here multiple times with only different OsSupport and PackageFeaturesSupport values</returns>
        IReadOnlyCollection<PackageReference> GetLatestManualProductsToInstall(IEnumerable<PackageReference> calculatedProductsToUpdate);
    }
}
