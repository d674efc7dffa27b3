/*
 * Declares a factory that builds an IProductCatalogQueryProvider over a caller-supplied read-only
 * collection of ProductModel packages.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.DataProviders
{
    public interface IProductCatalogQueryProviderFactory
    {
        IProductCatalogQueryProvider Create(IReadOnlyCollection<ProductModel> packages);
        
    }
}
