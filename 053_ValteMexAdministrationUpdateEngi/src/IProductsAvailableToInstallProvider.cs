/*
 * Lists the products available to install, given the products to select.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.UpdateEngine
{
    public interface IProductsAvailableToInstallProvider
    {
        IEnumerable<ProductAvailableToInstall> GetProductsAvailableToInstall(string[] productsToSelect);
    }
}
