using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Orchestrators.Common.DAL;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Topology.Pollers.Settings;
using ValteMex.Topology.Pollers.SNMP;

namespace ValteMex.Topology.Pollers
{
    /// <summary>
    /// Inventory and assignment of the topology pollers that read a node's layer 2 through the API
    /// of the orchestrator managing it (the node's row in the orchestrator DAL). The pollers are
    /// SNMP pollers by their base, so they are handed empty SNMP settings: they ask no agent.
    /// </summary>
    public abstract class OrchestratorPollersManager : IPollersManager
    {
        private const string NodeNetObjectType = "N";
        private static readonly Log log = new Log();

        private readonly IPollersDAL pollersDal;
        private readonly IOrchestratorDAL orchestratorDal;

        protected OrchestratorPollersManager(IPollersDAL pollersDal, IOrchestratorDAL orchestratorDal)
        {
            this.pollersDal = pollersDal ?? throw new ArgumentNullException(nameof(pollersDal));
            this.orchestratorDal = orchestratorDal ?? throw new ArgumentNullException(nameof(orchestratorDal));
        }

        /// <summary>
        /// The poller types this manager assigns and unassigns.
        /// </summary>
        protected abstract string[] PollerTypes { get; }

        protected abstract TopologyPollerBase CreateVlansPoller();

        protected abstract TopologyPollerBase CreatePortsPoller();

        /// <summary>
        /// The CDP/LLDP neighbour pollers, where the orchestrator's API reports neighbours.
        /// </summary>
        protected abstract IEnumerable<TopologyPollerBase> CreateNeighbourPollers();

        /// <summary>
        /// The VLAN poller's inventory runs first: the VLANs it then polls are the ones the ports
        /// inventory maps. A poller's failure ends the inventory with UnableToDetectSupportedPollers;
        /// a failure to read the node's orchestrator goes to the caller.
        /// </summary>
        public InventoryPollersResult PerformInventory(int nodeId, string nodeSysObjectId)
        {
            var result = new InventoryPollersResult();
            var info = orchestratorDal.GetNodeOrchestratorInfo(nodeId);
            try
            {
                var vlanIds = new int[0];

                var vlans = CreateVlansPoller();
                if (IsSupported(vlans, new TopologyInventorySettings(nodeSysObjectId, info)))
                {
                    result.PollerTypes.Add(vlans.Description.PollerType);
                    var poll = vlans.DoPoll(new SnmpGlobalSettings(), new SnmpSettings(),
                        new VlanPollerSettings { InventoryPoll = true, NodeOrchestratorInfo = info }, new SnmpCredentialsV2()) as NodeVlansResult;
                    if (poll?.Outcome == ResultState.Success)
                        vlanIds = poll.Vlans.Select(v => v.VlanID).ToArray();
                }

                var ports = CreatePortsPoller();
                if (IsSupported(ports, new VlanIDsInventorySettings { SysObjectID = nodeSysObjectId, NodeOrchestratorInfo = info, VlanIDs = vlanIds }))
                    result.PollerTypes.Add(ports.Description.PollerType);

                result.PollerTypes.AddRange(CreateNeighbourPollers()
                    .Where(p => IsSupported(p, new TopologyInventorySettings(nodeSysObjectId, info)))
                    .Select(p => p.Description.PollerType));

                result.Outcome = ResultState.Success;
                result.Error = new ResultError(0);
            }
            catch (Exception ex)
            {
                log.Error($"Inventory of the orchestrator's topology pollers failed for node {nodeId}", ex);
                result.PollerTypes.Clear();
                result.Outcome = ResultState.Error;
                result.Error = new ResultError((uint)ErrorCodes.UnableToDetectSupportedPollers, ex.Message);
            }

            return result;
        }

        /// <summary>
        /// The node keeps its other pollers; its pollers of this manager become the given ones.
        /// </summary>
        public void AssignPollers(int nodeId, List<string> pollerTypes)
        {
            UnassignPollers(nodeId);
            pollersDal.Insert(NodeNetObjectType, nodeId, pollerTypes.ToArray());
        }

        public void UnassignPollers(int nodeId)
        {
            pollersDal.Delete(NodeNetObjectType, nodeId, PollerTypes);
        }

        private static bool IsSupported(TopologyPollerBase poller, InventorySettingsBase settings)
        {
            return poller.DoInventory(new SnmpGlobalSettings(), new SnmpSettings(), settings, new SnmpCredentialsV2()).Outcome == ResultState.Success;
        }
    }
}
