/*
 * Returns a zero time-to-live; the providers shown here override it.
 */
using System;

namespace ValteMex.Orion.Orchestrators.Common.API.Caching
{
    public class DefaultCacheTimeToLiveProvider : ICacheTimeToLiveProvider
    {
        public virtual TimeSpan GetTimeToLive() => TimeSpan.Zero;
    }
}
