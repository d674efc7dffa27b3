/*
 * Contract detecting installed packages; both methods take a selector that finds product models by
 * id and version or by patch code.
 */
using System.Collections.Generic;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Common.Installer
{
    public interface IInstalledPackagesDetector
    {
        IReadOnlyList<ProductModel> DetectInstalledPackages(IProductModelSelector productSelector);
        IReadOnlyList<ProductModel> DetectAllInstalledPackages(IProductModelSelector productModelSelector);
    }
}
