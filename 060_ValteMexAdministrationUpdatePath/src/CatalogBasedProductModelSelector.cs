/*
 * Looks up product models in a product catalog that is loaded lazily from the catalog provider and
 * cached. Callers find a model either by id and exact version or by patch code. The constructor
 * registers the instance with the refresh service, which can later call Reset to drop the cache.
 * The next read of ProductCatalog then reloads it while holding the lock returned by LockRefresh.
 */
using System;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Contract.Utils;
using System.Linq;
using ValteMex.Administration.Utils.Extensions;

namespace ValteMex.Administration.UpdatePathResolver
{
    public class CatalogBasedProductModelSelector : IProductModelSelector, IResetable
    {
        private readonly IRefreshService refreshService;
        private readonly IProductCatalogProvider productCatalogProvider;
        /// <summary>
        /// Cached catalog; null means it has not been loaded yet or was cleared by Reset.
        /// </summary>
        private ProductCatalogModel productCatalog;

        public CatalogBasedProductModelSelector(IRefreshService refreshService, IProductCatalogProvider productCatalogProvider)
        {
            Require.NotNull(refreshService, nameof(refreshService));
            Require.NotNull(productCatalogProvider, nameof(productCatalogProvider));

            this.refreshService = refreshService;
            this.productCatalogProvider = productCatalogProvider;

            // Registering here means every instance can be reset from its first use onward.
            refreshService.Subscribe(this);
        }

        public ProductCatalogModel ProductCatalog
        {
            get
            {
                // The null check and a possible load run under the refresh lock, which is released
                // when the using block ends, even if loading throws.
                using (this.refreshService.LockRefresh())
                {
                    // The first read loads and stores the catalog and later reads reuse it; a null
                    // result from the provider is not cached, so the next read asks again.
                    return this.productCatalog ?? (this.productCatalog = this.productCatalogProvider.GetProductCatalogModel());
                }
            }
        }

        public void Reset(RefreshType type)
        {
            this.productCatalog = null;
        }

        public ProductModel GetProductModel(string Id, Version version)
        {
            // SingleOrDefault gives null when nothing matches and throws InvalidOperationException
            // when more than one entry matches both the case-insensitive id and the version.
            return this
                .ProductCatalog
                .Catalog
                .SingleOrDefault(
                    (productModel) => productModel.Id.EqualsIgnoreCase(Id)
                    && IsVersionValid(version, productModel));
        }

        public ProductModel GetProductModel(Guid patchCode)
        {
            // The same single-match rule applies here, matched only by patch code.
            return this
                .ProductCatalog
                .Catalog
                .SingleOrDefault((productModel) => productModel.PatchCode.Equals(patchCode));
        }

        private static bool IsVersionValid(Version version, ProductModel productModel)
        {
            // version.Equals = .NET object version comparison
            return version.Equals(productModel.Version);
        }
    }
}
