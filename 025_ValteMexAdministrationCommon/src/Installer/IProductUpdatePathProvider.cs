/*
 * Both overloads take the products to update and the current setup, and return the path as an
 * array of product models. The second overload also takes the names of features to install. The
 * cancellation token defaults to none, so callers may omit it.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Common.Installer
{
    /// <summary>
    /// Asks catalog about shortest update path for products
    /// </summary>
    public interface IProductUpdatePathProvider
    {
        ProductModel[] GetShortestUpdatePathForProducts(IEnumerable<ProductUpdateDefinition> productsToUpdate, ICurrentSetupInfo currentSetup, CancellationToken token = default(CancellationToken));

        ProductModel[] GetShortestUpdatePathForProducts(IEnumerable<ProductUpdateDefinition> productsToUpdate, ICurrentSetupInfo currentSetup, IEnumerable<string> namesOfFeaturesToInstall, CancellationToken token = default(CancellationToken));
    }
}
