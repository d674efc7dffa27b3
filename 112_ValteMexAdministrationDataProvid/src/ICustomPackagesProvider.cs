/*
 * Exposes two read-only lists of ProductModel, one for products and one for components, so the two
 * kinds stay apart.
 */
using System.Collections.Generic;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.DataProviders
{
    public interface ICustomPackagesProvider
    {
        IReadOnlyList<ProductModel> Products { get; }
        IReadOnlyList<ProductModel> Components { get; }

    }
}
