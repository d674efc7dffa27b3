/*
 * Declares provider lookup by type, with or without a polling interval used by the polling
 * provider.
 */
using System;

namespace ValteMex.Orion.Orchestrators.Common.API.Caching
{
    public interface ICacheTimeToLiveProviderFactory
    {
        ICacheTimeToLiveProvider GetCacheTimeToLiveProvider(CacheTimeToLiveType cacheTtlType);
        ICacheTimeToLiveProvider GetCacheTimeToLiveProvider(CacheTimeToLiveType cacheTtlType, TimeSpan pollingInterval);
    }
}
