/*
 * Exposes the catalog packages of CatalogPackagesProviderBase under
 * IUnfilteredCatalogPackagesProvider; it adds no logic and only passes the refresh service,
 * catalog provider and query provider factory to the base constructor.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Refresh;

namespace ValteMex.Administration.DataProviders
{
    /// <summary>
    /// Provides the Product Catalog without any filtering.
    /// </summary>
    public class UnfilteredCatalogPackagesProvider : CatalogPackagesProviderBase, IUnfilteredCatalogPackagesProvider
    {
        public UnfilteredCatalogPackagesProvider(IRefreshService refreshService, IProductCatalogProvider catalogModelProvider,
            IProductCatalogQueryProviderFactory productCatalogQueryProviderFactory)
            : base(refreshService, catalogModelProvider, productCatalogQueryProviderFactory)
        {
        }
    }
}
