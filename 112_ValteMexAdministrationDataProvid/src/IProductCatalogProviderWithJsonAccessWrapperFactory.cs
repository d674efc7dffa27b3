/*
 * Declares a factory that wraps an existing IProductCatalogProvider and returns an
 * IProductCatalogProviderWithJsonAccess, which is itself an IProductCatalogProvider.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.DataProviders
{
    public interface IProductCatalogProviderWithJsonAccessWrapperFactory
    {
        IProductCatalogProviderWithJsonAccess Create(IProductCatalogProvider productCatalogProvider);
    }
}
