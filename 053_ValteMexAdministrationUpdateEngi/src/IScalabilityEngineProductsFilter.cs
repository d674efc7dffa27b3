/*
 * From the given package references, returns strings for incompatible products and the packages
 * allowed through.
 */
using System.Collections.Generic;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdateEngine
{
    public interface IScalabilityEngineProductsFilter
    {
        IEnumerable<string> GetIncompatibleProducts(IEnumerable<PackageReference> products);

        IEnumerable<PackageReference> GetAllowedPackages(IEnumerable<PackageReference> products);
    }
}
