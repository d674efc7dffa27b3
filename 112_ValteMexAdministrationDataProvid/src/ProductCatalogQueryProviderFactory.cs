/*
 * Creates a new query provider over the given packages on each call, so every call rebuilds the id
 * and version indexes, and a null collection fails in the provider's constructor.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.DataProviders
{
    public class ProductCatalogQueryProviderFactory: IProductCatalogQueryProviderFactory
    {
        public IProductCatalogQueryProvider Create(IReadOnlyCollection<ProductModel> packages)
        {
            return new ProductCatalogQueryProvider(packages);
        }
    }
}
