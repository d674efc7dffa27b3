/*
 * Combines the catalog provider and model provider contracts, and adds the raw catalog as a JSON
 * string and its ProductCatalogVersion.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.DataProviders
{
    public interface IProductCatalogProviderWithJsonAccess : IProductCatalogProvider, IProductCatalogModelProvider
    {
        string GetProductCatalogJson();
        ProductCatalogVersion GetProductCatalogVersion();
    }
}
