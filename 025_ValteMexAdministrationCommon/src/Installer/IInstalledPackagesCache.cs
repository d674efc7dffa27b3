/*
 * Contract returning the installed packages as a read-only list of catalog product models.
 */
using System.Collections.Generic;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Common.Installer
{
    public interface IInstalledPackagesCache
    {
        IReadOnlyList<ProductModel> GetInstalledPackages();
    }
}
