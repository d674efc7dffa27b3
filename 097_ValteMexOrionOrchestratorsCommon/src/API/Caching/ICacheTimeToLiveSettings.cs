/*
 * Supplies the configured cache lifetimes for polling and inventory requests.
 */
using System;

namespace ValteMex.Orion.Orchestrators.Common.API.Caching
{
    public interface ICacheTimeToLiveSettings
    {
        TimeSpan PollingRequestsCacheTimeToLive { get; }
        TimeSpan InventoryRequestsCacheTimeToLive { get; }
    }
}
