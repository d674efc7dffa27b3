/*
 * Returns the inventory lifetime from settings unchanged, reading it on each call, so a zero or
 * negative setting passes straight through. A null settings object is rejected at construction.
 */
using System;

namespace ValteMex.Orion.Orchestrators.Common.API.Caching
{
    public class InventoryCacheTimeToLiveProvider: DefaultCacheTimeToLiveProvider
    {
        private readonly ICacheTimeToLiveSettings ttlSettings;

        public InventoryCacheTimeToLiveProvider(ICacheTimeToLiveSettings ttlSettings)
        {
            this.ttlSettings = ttlSettings ?? throw new ArgumentNullException(nameof(ttlSettings));
        }

        public override TimeSpan GetTimeToLive()
        {
            return ttlSettings.InventoryRequestsCacheTimeToLive;
        }
    }
}
