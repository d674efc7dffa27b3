/*
 * Contract returning the installed modules as a read-only list of catalog product models.
 */
using System.Collections.Generic;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Common.Installer
{
    public interface IInstalledModulesCache
    {
        IReadOnlyList<ProductModel> GetInstalledModules();
    }
}
