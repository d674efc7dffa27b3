/*
 * Declares database storage for product catalogs keyed by a long version, with a stage string
 * stored alongside, plus an IsLoaded flag and the reset inherited from IResetable.
 */
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.ProductCatalog.Model;
using System;

namespace ValteMex.Administration.DataProviders
{
    public interface IDatabaseProductCatalogProvider : IResetable
    {
        void StoreProductCatalog(long version, ProductCatalogModel catalog, string productStage);
        bool IsLoaded { get; }
        ProductCatalogModel GetProductCatalogModel(long version);
        /// <summary>
        /// Takes a System.Version, not the long key used by StoreProductCatalog and
        /// GetProductCatalogModel.
        /// </summary>
        ProductModel TryGetProductStageByCatalogVersion(Version version);
    }
}
