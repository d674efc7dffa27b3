using System.Collections.Generic;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Orchestrators.Common.API.Caching;
using ValteMex.Orion.Orchestrators.Common.DAL;
using ValteMex.Orion.Orchestrators.VeloCloud.Api;
using ValteMex.Topology.Pollers.API;
using ValteMex.Topology.Pollers.SNMP;

namespace ValteMex.Topology.Pollers
{
    /// <summary>
    /// The VeloCloud orchestrator's topology pollers: edge VLANs and ports (its API reports no
    /// neighbours).
    /// </summary>
    public class VeloCloudPollersManager : OrchestratorPollersManager
    {
        private readonly IClientApiFactory clientApiFactory;
        private readonly ICacheTimeToLiveProviderFactory cacheTimeToLiveProviderFactory;

        public VeloCloudPollersManager(IPollersDAL pollersDal, IOrchestratorDAL orchestratorDal, IClientApiFactory clientApiFactory,
            ICacheTimeToLiveProviderFactory cacheTimeToLiveProviderFactory)
            : base(pollersDal, orchestratorDal)
        {
            this.clientApiFactory = clientApiFactory;
            this.cacheTimeToLiveProviderFactory = cacheTimeToLiveProviderFactory;
        }

        protected override string[] PollerTypes => new[] { VlansVeloCloudSdWan.PollerType, PortsVeloCloudSdWan.PollerType };

        protected override TopologyPollerBase CreateVlansPoller() => new VlansVeloCloudSdWan(clientApiFactory, cacheTimeToLiveProviderFactory);

        protected override TopologyPollerBase CreatePortsPoller() => new PortsVeloCloudSdWan(clientApiFactory, cacheTimeToLiveProviderFactory);

        protected override IEnumerable<TopologyPollerBase> CreateNeighbourPollers() => new TopologyPollerBase[0];
    }
}
