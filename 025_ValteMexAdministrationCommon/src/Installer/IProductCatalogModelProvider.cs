/*
 * Contract returning the whole product catalog as one ProductCatalogModel.
 */
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Common.Installer
{
    public interface IProductCatalogModelProvider
    {
        ProductCatalogModel GetProductCatalogModel();
    }
}
