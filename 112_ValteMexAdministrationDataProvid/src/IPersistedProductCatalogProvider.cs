/*
 * Extends the metadata-aware catalog provider with reads of the current and legacy catalog models
 * and a call to cache a given model.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.DataProviders
{
    public interface IPersistedProductCatalogProvider : IProductCatalogProviderWithMetadata
    {
        ProductCatalogModel GetProductCatalogModel();
        ProductCatalogModel GetLegacyProductCatalogModel();
        void CacheProductCatalog(ProductCatalogModel model);
    }
}
