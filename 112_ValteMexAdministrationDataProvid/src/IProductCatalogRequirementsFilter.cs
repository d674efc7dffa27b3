/*
 * Declares one void operation on a sequence of packages, so its effect can only show through the
 * passed packages or other state.
 */
using System.Collections.Generic;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.DataProviders
{
    public interface IProductCatalogRequirementsFilter
    {        
        void SkipRequirements(IEnumerable<ProductModel> packages);
    }
}
