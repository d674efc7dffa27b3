/*
 * Builds a new JSON-access wrapper around the given provider on every call; the wrapper's
 * constructor rejects a null provider.
 */
using ValteMex.Administration.Common.Installer;

namespace ValteMex.Administration.DataProviders
{
    using SystemInterface.IO;

    public class ProductCatalogProviderWithJsonAccessWrapperFactory : IProductCatalogProviderWithJsonAccessWrapperFactory
    {
        public IProductCatalogProviderWithJsonAccess Create(
            IProductCatalogProvider productCatalogProvider)
        {
            return new ProductCatalogProviderWithJsonAccessWrapper(productCatalogProvider);
        }
    }
}
