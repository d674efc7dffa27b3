/*
 * Maps a CacheTimeToLiveType to a new provider instance on every call, and each provider shares
 * the one injected settings object. Only the polling provider receives the polling interval. A
 * null settings object is rejected at construction.
 */
using System;

namespace ValteMex.Orion.Orchestrators.Common.API.Caching
{
    public class CacheTimeToLiveProviderFactory: ICacheTimeToLiveProviderFactory
    {
        private readonly ICacheTimeToLiveSettings ttlSettings;

        public CacheTimeToLiveProviderFactory(ICacheTimeToLiveSettings ttlSettings)
        {
            this.ttlSettings = ttlSettings ?? throw new ArgumentNullException(nameof(ttlSettings));
        }

        public ICacheTimeToLiveProvider GetCacheTimeToLiveProvider(CacheTimeToLiveType cacheTtlType)
        {
            // The interval defaults to zero here, so a polling provider built this way returns
            // zero whenever its setting is negative.
            return GetCacheTimeToLiveProvider(cacheTtlType, TimeSpan.Zero);
        }

        public ICacheTimeToLiveProvider GetCacheTimeToLiveProvider(CacheTimeToLiveType cacheTtlType, TimeSpan pollingInterval)
        {
            switch (cacheTtlType)
            {
                case CacheTimeToLiveType.Polling:
                    return new PollingCacheTimeToLiveProvider(pollingInterval, ttlSettings);
                case CacheTimeToLiveType.Inventory:
                    return new InventoryCacheTimeToLiveProvider(ttlSettings);
                case CacheTimeToLiveType.Default:
                    return new DefaultCacheTimeToLiveProvider();
                default:
                    // Any value outside the three enum members, such as a cast integer, throws.
                    throw new ArgumentOutOfRangeException(nameof(cacheTtlType));
            }
        }
    }
}
