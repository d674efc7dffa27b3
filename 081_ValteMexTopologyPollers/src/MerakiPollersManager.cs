using System.Collections.Generic;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Orchestrators.Common.API.Caching;
using ValteMex.Orion.Orchestrators.Common.DAL;
using ValteMex.Orion.Orchestrators.Meraki.Api;
using ValteMex.Topology.Pollers.API;
using ValteMex.Topology.Pollers.SNMP;

namespace ValteMex.Topology.Pollers
{
    /// <summary>
    /// The Meraki dashboard's topology pollers: appliance VLANs and ports, CDP and LLDP neighbours.
    /// </summary>
    public class MerakiPollersManager : OrchestratorPollersManager
    {
        private readonly IClientAPIFactory clientApiFactory;
        private readonly ITopologyInterfaceHelper topologyInterfaceHelper;
        private readonly ICacheTimeToLiveProviderFactory cacheTimeToLiveProviderFactory;

        public MerakiPollersManager(IPollersDAL pollersDal, IOrchestratorDAL orchestratorDal, IClientAPIFactory clientApiFactory,
            ITopologyInterfaceHelper topologyInterfaceHelper, ICacheTimeToLiveProviderFactory cacheTimeToLiveProviderFactory)
            : base(pollersDal, orchestratorDal)
        {
            this.clientApiFactory = clientApiFactory;
            this.topologyInterfaceHelper = topologyInterfaceHelper;
            this.cacheTimeToLiveProviderFactory = cacheTimeToLiveProviderFactory;
        }

        protected override string[] PollerTypes => new[]
        {
            VlansMerakiSdWan.PollerType, PortsMerakiSdWan.PollerType, CdpMerakiTopology.PollerType, LldpMerakiTopology.PollerType
        };

        protected override TopologyPollerBase CreateVlansPoller() => new VlansMerakiSdWan(clientApiFactory, cacheTimeToLiveProviderFactory);

        protected override TopologyPollerBase CreatePortsPoller() => new PortsMerakiSdWan(clientApiFactory, cacheTimeToLiveProviderFactory);

        protected override IEnumerable<TopologyPollerBase> CreateNeighbourPollers() => new TopologyPollerBase[]
        {
            new CdpMerakiTopology(clientApiFactory, topologyInterfaceHelper, cacheTimeToLiveProviderFactory),
            new LldpMerakiTopology(clientApiFactory, topologyInterfaceHelper, cacheTimeToLiveProviderFactory)
        };
    }
}
