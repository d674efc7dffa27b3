/*
 * Serves product models from the current product catalog through a lazily built dictionary, keyed
 * by the base class's key. The dictionary is built on the first lookup after construction or after
 * a reset. Both the build and the read happen while the refresh service's lock is held. The
 * instance subscribes itself to the refresh service, and Reset drops the dictionary so the next
 * lookup reloads it from the catalog.
 */
using System;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model;

using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Administration.DataProviders
{
    public class ProductModelProviderFromAnyProductCatalog : ProductModelProviderBase
    {
        private readonly IRefreshService refreshService;
        private readonly IProductCatalogProvider productCatalogProvider;

        private Dictionary<string, ProductModel> productsByIdVersion;

        public ProductModelProviderFromAnyProductCatalog(IRefreshService refreshService, IProductCatalogProvider productCatalogProvider)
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
                    // ToDictionary throws ArgumentException when two catalog entries share an id
                    // and version. Ids that differ only in case also collide, because keys are
                    // upper-cased.
                    productsByIdVersion = productCatalogProvider.GetProductCatalogModel().Catalog.ToDictionary(CreateKey);
                }

                return productsByIdVersion.ContainsKey(key) ? productsByIdVersion[key] : null;
            }
        }

        
        public override void Reset(RefreshType type)
        {
            // The refresh type is ignored, so a refresh of any kind clears the cache.
            productsByIdVersion = null;
        }
    }
}
