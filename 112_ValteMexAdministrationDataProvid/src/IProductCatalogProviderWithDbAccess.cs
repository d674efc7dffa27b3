/*
 * Declares a read of the catalog model and a parameterless store to the database, so the caller
 * passes no data to store.
 */
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.DataProviders
{
    public interface IProductCatalogProviderWithDbAccess
    {
        ProductCatalogModel GetProductCatalogModel();
        void StoreProductCatalogToDatabase();
    }
}
