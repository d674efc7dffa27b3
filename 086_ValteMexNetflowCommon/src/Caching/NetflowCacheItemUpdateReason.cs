/*
 * Reason an update callback runs: expiry or a dependency change.
 */
namespace ValteMex.Netflow.Common.Caching
{
    public enum NetflowCacheItemUpdateReason
    {
        Expired,
        DependencyChanged,
    }
}
