/*
 * Filtered variant of the catalog packages provider that adds no behaviour of its own. It only
 * passes the refresh service, the filtered catalog model provider and the query provider factory
 * to CatalogPackagesProviderBase, so all its logic comes from that base class.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.ProductCatalog.Model;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace ValteMex.Administration.DataProviders
{
    public class FilteredCatalogPackagesProvider : CatalogPackagesProviderBase, IFilteredCatalogPackagesProvider
    {
        public FilteredCatalogPackagesProvider(
            IRefreshService refreshService,
            IFilteredProductCatalogProvider catalogModelProvider,
            IProductCatalogQueryProviderFactory productCatalogQueryProviderFactory)
            : base(refreshService, catalogModelProvider, productCatalogQueryProviderFactory)
        {
        }
    }
}
