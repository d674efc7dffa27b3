/*
 * Implements the database catalog provider and reset contracts without any storage: stores and
 * resets are discarded, and lookups by version return null.
 */
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.ProductCatalog.Model;
using System;

namespace ValteMex.Administration.DataProviders
{
    /// <summary>
    /// Fake implementation of <see cref="IDatabaseProductCatalogProvider"/>.
    /// </summary>
    /// <remarks>The IsLoaded attribute always returns true.</remarks>
    public class FakeDatabaseProductCatalogProvider : IDatabaseProductCatalogProvider, IResetable
    {
        public bool IsLoaded => true;

        public void Reset(RefreshType type)
        {
        }

        public void StoreProductCatalog(long version, ProductCatalogModel catalog, string productStage)
        {
        }

        /// <summary>
        /// Callers get null for every version, so they must handle a missing catalog even though
        /// IsLoaded reports true.
        /// </summary>
        public ProductCatalogModel GetProductCatalogModel(long version)
        {
            return null;
        }

        public ProductModel TryGetProductStageByCatalogVersion(Version version)
        {
            return null;
        }
    }
}
