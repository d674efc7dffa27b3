/*
 * Reasons a cache entry left the cache, as passed to removal callbacks.
 */
namespace ValteMex.Netflow.Common.Caching
{
    public enum NetflowCacheItemRemovedReason
    {
        Removed,
        Expired,
        Underused,
        DependencyChanged,
    }
}
