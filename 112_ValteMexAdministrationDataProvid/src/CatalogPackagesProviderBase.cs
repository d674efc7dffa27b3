/*
 * Forwards every catalog query to a query provider built over the current catalog model's
 * products. The query provider is created only when first used, from the model returned by the
 * catalog model provider at that moment, and is tied to the refresh service. Derived classes get
 * all query methods from here and supply only the constructor dependencies.
 */
using System;
using System.Collections.Generic;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders.Refresh;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.DataProviders
{
    public abstract class CatalogPackagesProviderBase : IProductCatalogQueryProvider
    {
        /// <summary>
        /// Built on the first query; the refresh service is handed to this wrapper together with
        /// the factory delegate.
        /// </summary>
        private readonly ResetableLazy<IProductCatalogQueryProvider> provider;
        

        protected CatalogPackagesProviderBase(IRefreshService refreshService, IProductCatalogModelProvider catalogModelProvider, IProductCatalogQueryProviderFactory productCatalogQueryProviderFactory)
        {
            Require.NotNull(refreshService, "refreshService");
            Require.NotNull(catalogModelProvider, "catalogModelProvider");
            Require.NotNull(productCatalogQueryProviderFactory, "productCatalogQueryProviderFactory");

            // The catalog model is fetched inside the delegate, so loading the catalog is deferred
            // until the first query rather than happening at construction.
            provider = new ResetableLazy<IProductCatalogQueryProvider>(refreshService, () => productCatalogQueryProviderFactory.Create(catalogModelProvider.GetProductCatalogModel().Catalog.ToArrayIfNeeded()));
        }

        /// <summary>
        /// Every query member reads provider.Value, so whichever query runs first triggers the
        /// catalog load and the factory call.
        /// </summary>
        public IEnumerable<ProductModel> Find(Func<ProductModel, bool> predicate)
        {
            return provider.Value.Find(predicate);
        }

        public IEnumerable<ProductModel> Find(string id)
        {
            return provider.Value.Find(id);
        }

        public ProductModel Find(string id, Version version)
        {
            return provider.Value.Find(id, version);
        }

        public ProductModel Find(PackageReference reference)
        {
            return provider.Value.Find(reference);
        }

        public ProductModel FindHighestVersion(string id)
        {
            return provider.Value.FindHighestVersion(id);
        }

        public IEnumerable<ProductModel> FindHotfixes(PackageReference reference)
        {
            return provider.Value.FindHotfixes(reference);
        }

        public IReadOnlyCollection<ProductModel> AllPackages => provider.Value.AllPackages;
    }
}
