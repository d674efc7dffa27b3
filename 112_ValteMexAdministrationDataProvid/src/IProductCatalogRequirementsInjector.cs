/*
 * Declares one void operation taking a catalog query provider and a read-only collection of custom
 * packages, so its results appear only as side effects.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.DataProviders
{
    public interface IProductCatalogRequirementsInjector
    {
        void ReplaceRequirements(IProductCatalogQueryProvider catalogQueryProvider, IReadOnlyCollection<ProductModel> customPackages);
    }
}
