/*
 * Callback signature that receives a key, its value and the removal reason.
 */
namespace ValteMex.Netflow.Common.Caching
{
    public delegate void NetflowCacheItemRemovedCallback(
        string key,
        object value,
        NetflowCacheItemRemovedReason reason);
}
