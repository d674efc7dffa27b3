/*
 * Supplies the Meraki variant of the topology background inventory plugin. Its parameterless
 * constructor builds a MerakiPollersManager from new data-access, credential, API-client,
 * interface-helper and cache-lifetime objects, and the base class sends all inventory work through
 * that manager.
 */
using ValteMex.Orion.Orchestrators.Common.DAL;
using ValteMex.Orion.Orchestrators.Common.API.Caching;
using ValteMex.Orion.Orchestrators.Common.Enums;
using ValteMex.Orion.Orchestrators.Meraki.Api;
using ValteMex.Orion.Orchestrators.Meraki.Common;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.Topology.Pollers.Inventory
{
    public class MerakiTopologyBackgroundInventoryPlugin : TopologyBackgroundInventoryPluginBase
    {
        /// <summary>
        /// Produces "Topology" followed by the enum member name, for example "TopologyMeraki".
        /// </summary>
        public override string FlagName => $"Topology{OrchestratorType.Meraki}";

        public MerakiTopologyBackgroundInventoryPlugin() : base(
            new MerakiPollersManager(
                new PollersDAL(),
                new OrchestratorDAL(new CredentialManager()),
                new ClientAPIFactory(),
                new TopologyInterfaceHelper(),
                new CacheTimeToLiveProviderFactory(OrchestratorsMerakiSettings.Instance)
            )
        ) { }
    }
}
