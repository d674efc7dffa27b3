/*
 * Declares two operations on the Orion platform: caching its original versions from a product
 * catalog, and returning the original platform model for a collection of selected products.
 */
using System.Collections.Generic;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Common
{
    public interface IOriginalOrionPlatformHotfixProvider
    {
        ProductModel GetOriginalOrionPlatformFromSelectedProducts(
            IReadOnlyCollection<SelectedProduct> selectedProducts);

        void CacheOriginalVersionsOfOrionPlatformForProducts(
            ProductCatalog.Model.ProductCatalogModel productCatalog);
    }
}
