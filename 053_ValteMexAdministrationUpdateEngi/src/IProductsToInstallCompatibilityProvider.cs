/*
 * Checks installs, updates and available products for compatibility, and returns both resulting
 * collections together as one named tuple of read-only collections.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;

namespace ValteMex.Administration.UpdateEngine
{
    public interface IProductsToInstallCompatibilityProvider
    {
        (IReadOnlyCollection<SelectedProduct> installsAndUpdates, IReadOnlyCollection<ProductListItem> productsAvailableToInstall) GetCompatible(IList<SelectedProduct> installsAndUpdates,
            IEnumerable<ProductListItem> productsAvailableToInstall);
    }
}
