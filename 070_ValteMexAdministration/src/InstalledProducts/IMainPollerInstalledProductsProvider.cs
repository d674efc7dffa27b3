/*
 * Returns products and installed products as package references, and returns feature names.
 */
using System.Collections.Generic;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.InstalledProducts
{
    public interface IMainPollerInstalledProductsProvider
    {
        PackageReference[] GetProducts();
        PackageReference[] GetInstalledProducts();

        IEnumerable<string> GetFeatures();
    }
}
