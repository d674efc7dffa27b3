/*
 * Declares two cache invalidations: a plain one, and one that also forces a reload, with a
 * legacy-catalog flag.
 */
namespace ValteMex.Administration.DataProviders
{
    public interface ICatalogCacheInvalidator
    {
        void InvalidateCache();

        void InvalidateCacheAndForceReload(bool allowLegacyProductCatalog);
    }
}
