/*
 * Contract listing the installer models that belong to one product definition from the catalog.
 */
using System.Collections.Generic;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Common.Installer
{
    public interface IProductInstallerProvider
    {
        IList<InstallerModel> FindInstaller(ProductModel productDefinition);
    }
}
