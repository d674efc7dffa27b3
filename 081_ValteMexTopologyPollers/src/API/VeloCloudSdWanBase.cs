/*
 * Shared base for VeloCloud topology pollers that requires a cache time-to-live provider factory
 * and keeps it for derived pollers to select inventory or polling cache lifetimes.
 */
using System;
using ValteMex.Orion.Orchestrators.Common.API.Caching;
using ValteMex.Topology.Pollers.SNMP;

namespace ValteMex.Topology.Pollers.API
{
    public abstract class VeloCloudSdWanBase : TopologyPollerBase
    {
        protected ICacheTimeToLiveProviderFactory cacheTimeToLiveProviderFactory;

        protected VeloCloudSdWanBase(ICacheTimeToLiveProviderFactory cacheTimeToLiveProviderFactory)
        {
            this.cacheTimeToLiveProviderFactory = cacheTimeToLiveProviderFactory ?? throw new ArgumentNullException(nameof(cacheTimeToLiveProviderFactory));
        }
    }
}
