/*
 * Callback signature: given a key and a reason, it returns a replacement object, its associated
 * keys, and absolute and sliding expirations through out parameters.
 */
using System;

namespace ValteMex.Netflow.Common.Caching
{
    public delegate void NetflowCacheItemUpdateCallback(
        string key,
        NetflowCacheItemUpdateReason reason,
        out object expensiveObject,
        out string[] associatedKeys,
        out DateTime absoluteExpiration,
        out TimeSpan slidingExpiration);
}
