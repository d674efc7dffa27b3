/*
 * Contract that reads the catalog's version metadata; that metadata can then be passed back to
 * load the matching catalog model.
 */
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Common.Installer
{
    public interface IProductCatalogProviderWithMetadata
    {
        ProductCatalogVersion GetProductCatalogVersion();

        ProductCatalogModel GetProductCatalogModel(ProductCatalogVersion metadata);
    }
}
