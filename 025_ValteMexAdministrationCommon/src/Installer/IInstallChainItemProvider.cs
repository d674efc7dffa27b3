using System.Collections.Generic;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Common.Installer
{
    /// <summary>
    /// Provides package or component install chain item with installer data included
    /// </summary>
    public interface IInstallChainItemProvider
    {
        /// <summary>
        /// Returns selected product(package or component) with install data
        /// </summary>
        /// <param name="productItem">item from catalog</param>
        /// <param name="isForUpgrade">upgrade available for products</param>
        IEnumerable<InstallChainItem> GetInstallChainItem(ProductModel productItem, bool isForUpgrade);
    }
}
