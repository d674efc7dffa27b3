/*
 * Looks up product models by string key in a dictionary built from the product catalog on first
 * use and cached until the refresh service resets it. The constructor subscribes the instance to
 * the refresh service, and Reset clears the cache. The next GetKeyValueOrNull then rebuilds it
 * under the refresh lock, with keys produced by CreateKey.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.DataProviders
{
    public class ProductModelProviderFromProductCatalog : ProductModelProviderBase
    {
        private readonly IRefreshService refreshService;
        private readonly IProductCatalogProvider productCatalogProvider;
        private Dictionary<string, ProductModel> productsByIdVersion;

        public ProductModelProviderFromProductCatalog(
            IRefreshService refreshService,
            IProductCatalogProvider productCatalogProvider)
        {
            Require.NotNull(refreshService, nameof(refreshService));
            Require.NotNull(productCatalogProvider, nameof(productCatalogProvider));
            this.refreshService = refreshService;
            this.productCatalogProvider = productCatalogProvider;
            this.refreshService.Subscribe(this);
        }

        protected override ProductModel GetKeyValueOrNull(string key)
        {
            using (refreshService.LockRefresh())
            {
                if (productsByIdVersion == null)
                {
                    // ToDictionary throws if two catalog entries produce the same key from
                    // CreateKey.
                    productsByIdVersion = productCatalogProvider.GetProductCatalogModel().Catalog.ToDictionary(this.CreateKey);
                }

                // An unknown key leaves value at its default, so the lookup returns null instead
                // of throwing.
                productsByIdVersion.TryGetValue(key, out var value);
                return value;
            }
        }

        public override void Reset(RefreshType type)
        {
            // The cache is dropped for every refresh type, so the next lookup reads the catalog
            // again.
            productsByIdVersion = null;
        }
    }
}
