/*
 * Chooses the polling cache lifetime from settings: a zero setting stays zero, a negative setting
 * means the polling interval given at construction is used, and a positive setting is used as is.
 */
using System;

namespace ValteMex.Orion.Orchestrators.Common.API.Caching
{
    public class PollingCacheTimeToLiveProvider: DefaultCacheTimeToLiveProvider
    {
        private readonly TimeSpan pollingInterval;
        private readonly ICacheTimeToLiveSettings ttlSettings;

        public PollingCacheTimeToLiveProvider(TimeSpan pollingInterval, ICacheTimeToLiveSettings ttlSettings)
        {
            this.pollingInterval = pollingInterval;
            this.ttlSettings = ttlSettings ?? throw new ArgumentNullException(nameof(ttlSettings));
        }

        public override TimeSpan GetTimeToLive()
        {
            if (ttlSettings.PollingRequestsCacheTimeToLive == TimeSpan.Zero)
            {
                return TimeSpan.Zero;
            }

            // For example, a setting of -1 second with a 5-minute interval yields 5 minutes, while
            // a setting of 2 minutes yields 2 minutes whatever the interval.
            return ttlSettings.PollingRequestsCacheTimeToLive < TimeSpan.Zero ? pollingInterval : ttlSettings.PollingRequestsCacheTimeToLive;
        }
    }
}
