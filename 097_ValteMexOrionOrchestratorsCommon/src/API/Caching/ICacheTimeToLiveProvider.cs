/*
 * Declares one method that returns a cache time-to-live.
 */
using System;

namespace ValteMex.Orion.Orchestrators.Common.API.Caching
{
    public interface ICacheTimeToLiveProvider
    {
        TimeSpan GetTimeToLive();
    }
}
