/*
 * Pairs a cached value with the callback to run when it is removed.
 */
namespace ValteMex.Netflow.Common.Caching
{
    public class NetflowCacheItem
    {
        public object Value { get; set; }
        public NetflowCacheItemRemovedCallback OnRemoveCallback { get; set; }
    }
}
