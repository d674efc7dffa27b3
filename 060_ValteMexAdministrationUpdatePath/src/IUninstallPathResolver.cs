using System.Collections.Generic;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdatePathResolver
{
    /// <summary>
    /// The returned products must be removed before a path can be calculated over all deployed
    /// packages.
    /// </summary>
    public interface IUninstallPathResolver
    {
        /// <summary>
        /// Returns list of products, which has to be uninstalled in case we would like to proceed with the path calculation with all already deployed packages on the system.
        /// </summary>
        /// <param name="detectedPackages">PackageReferences calculated from package.data files in programdata directory.</param>
        /// <returns>Collection of products which has to be removed at any cost.</returns>
        ICollection<ProductModel> GetUninstallChain(IEnumerable<PackageReference> detectedPackages);
    }
}
