/*
 * Supplies the VeloCloud variant of the topology background inventory plugin. Its parameterless
 * constructor builds a VeloCloudPollersManager from new data-access, credential, API-client and
 * cache-lifetime objects, and the base class sends all inventory work through that manager.
 */
using ValteMex.Orion.Orchestrators.Common.DAL;
using ValteMex.Orion.Orchestrators.Common.API.Caching;
using ValteMex.Orion.Orchestrators.Common.Enums;
using ValteMex.Orion.Orchestrators.VeloCloud.Api;
using ValteMex.Orion.Orchestrators.VeloCloud.Common;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.Topology.Pollers.Inventory
{
    public class VeloCloudTopologyBackgroundInventoryPlugin : TopologyBackgroundInventoryPluginBase
    {
        /// <summary>
        /// Produces "Topology" followed by the enum member name, for example "TopologyVeloCloud".
        /// </summary>
        public override string FlagName => $"Topology{OrchestratorType.VeloCloud}";

        public VeloCloudTopologyBackgroundInventoryPlugin() : base(
            new VeloCloudPollersManager(
                new PollersDAL(),
                new OrchestratorDAL(new CredentialManager()),
                new ClientApiFactory(),
                new CacheTimeToLiveProviderFactory(OrchestratorsVeloCloudSettings.Instance)
            )
        ) { }
    }
}
