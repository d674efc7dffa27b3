/*
 * Runs a node's Layer 2 topology poll as a wrapper over separate pollers, each named by type in
 * the settings and created through PollerFactory. DoPoll runs the VLAN poller first, because its
 * VLAN IDs feed the items and ports pollers. It then runs the items, CDP, LLDP and spanning-tree
 * pollers, and runs the ports poller last, only once some earlier result is OK. Every sub-result
 * is stored on one Layer2TopologyResults. DoInventory hands detection to Layer2TopologyInventory
 * and reduces its answer to a single supported flag.
 */
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Topology.Pollers.Settings;
using System.Linq;

namespace ValteMex.Topology.Pollers.SNMP
{
    public class Layer2Topology : TopologyPollerBase
    {
        public const string PollerType = "N.Topology.SNMP.Layer2Wrapper";

        public override PollerDescription Description
        {
            get
            {
                return new PollerDescription()
                {
                    PollerType = PollerType,
                    ResultType = typeof(Layer2TopologyResults).Name
                };
            }
        }

        protected Layer2TopologyPollerSettings PollerSettings { get; set; }

        protected TopologyInventorySettings InventorySettings { get; set; }

        protected override PollerResultBase CreateResultInstance()
        {
            return new Layer2TopologyResults();
        }

        protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
        {

            PollerSettings = SettingsHelper.ValidatePollerSettings<Layer2TopologyPollerSettings>(pollerSettings);

            // Outcome starts as Failed and is only raised to OK by an OK sub-result, and it is
            // never lowered again afterwards.
            Layer2TopologyResults result = new Layer2TopologyResults() { Outcome = ResultState.Failed };

            if (!string.IsNullOrEmpty(PollerSettings.VlanPollerType))
            {
                IPoller vlanPoller = PollerFactory.GetInstance().CreatePoller(PollerSettings.VlanPollerType);
                VlanPollerSettings vlanPollerSettings = new VlanPollerSettings()
                {
                    NodeOrchestratorInfo = PollerSettings.NodeOrchestratorInfo,
                    NodeOrchestratorProductTypes = PollerSettings.NodeOrchestratorProductTypes
                };
                // If the `as` cast fails, VlansResult stays null, and the later checks treat that
                // the same as a failed VLAN poll.
                result.VlansResult = vlanPoller.DoPoll(Globals, Settings, vlanPollerSettings, Credentials) as NodeVlansResult;
            }

            // The VLAN result counts toward the overall outcome only when just the VLAN and ports
            // pollers are set and no items, CDP, LLDP or STP poller is. In every other setup the
            // VLAN result only supplies input to the later pollers.
            if (!string.IsNullOrEmpty(PollerSettings.VlanPollerType) && !string.IsNullOrEmpty(PollerSettings.PortsPollerType) && string.IsNullOrEmpty(PollerSettings.ItemsPollerType) && string.IsNullOrEmpty(PollerSettings.CdpPollerType) && string.IsNullOrEmpty(PollerSettings.LldpPollerType) && string.IsNullOrEmpty(PollerSettings.StpPollerType))
            {
                if ((result.VlansResult != null) && (result.VlansResult.Outcome == ResultState.OK))
                    result.Outcome = ResultState.OK;
            }

            // For example, a VLAN poll that returns OK with VLANs 10 and 20 yields VlanIDs [10,
            // 20], while a failed, absent or mistyped VLAN result falls back to [1].
            var vlanIDs = new VlanIDsPollerSettings()
            {
                VlanIDs = (result.VlansResult != null) && (result.VlansResult.Outcome == ResultState.OK) ?
                       result.VlansResult.Vlans.Select(n => n.VlanID).ToArray() :
                       new int[] { 1 },

                NodeOrchestratorInfo = PollerSettings.NodeOrchestratorInfo,
                NodesInterfaces = PollerSettings.NodesInterfaces
            };

            if (!string.IsNullOrEmpty(PollerSettings.ItemsPollerType))
            {
                IPoller items = PollerFactory.GetInstance().CreatePoller(PollerSettings.ItemsPollerType);

                result.Layer2Result = items.DoPoll(Globals, Settings, vlanIDs, Credentials) as NodeLayer2Result;

                if ((result.Layer2Result != null) && (result.Layer2Result.Outcome == ResultState.OK))
                    result.Outcome = ResultState.OK;
            }

            if (!string.IsNullOrEmpty(PollerSettings.CdpPollerType))
            {
                IPoller cdpPoller = PollerFactory.GetInstance().CreatePoller(PollerSettings.CdpPollerType);

                // The CDP and LLDP pollers receive the wrapper's own Layer2TopologyPollerSettings
                // rather than the VLAN ID settings.
                result.CdpResult = cdpPoller.DoPoll(Globals, Settings, PollerSettings, Credentials) as NodeCdpResult;

                if ((result.CdpResult != null) && (result.CdpResult.Outcome == ResultState.OK))
                    result.Outcome = ResultState.OK;
            }

            if (!string.IsNullOrEmpty(PollerSettings.LldpPollerType))
            {
                IPoller lldpPoller = PollerFactory.GetInstance().CreatePoller(PollerSettings.LldpPollerType);

                result.LldpResult = lldpPoller.DoPoll(Globals, Settings, PollerSettings, Credentials) as NodeLldpResult;

                if ((result.LldpResult != null) && (result.LldpResult.Outcome == ResultState.OK))
                    result.Outcome = ResultState.OK;
            }

            if (!string.IsNullOrEmpty(PollerSettings.StpPollerType))
            {
                IPoller stpPoller = PollerFactory.GetInstance().CreatePoller(PollerSettings.StpPollerType);

                // The spanning-tree poller is given null settings.
                result.SPTreeResult = stpPoller.DoPoll(Globals, Settings, null, Credentials) as SpanningTreeResult;

                if ((result.SPTreeResult != null) && (result.SPTreeResult.Outcome == ResultState.OK))
                    result.Outcome = ResultState.OK;
            }

            // The ports poller runs only when at least one earlier result was OK, and its own
            // result never changes Outcome.
            if (result.Outcome == ResultState.OK)
            {
                if (!string.IsNullOrEmpty(PollerSettings.PortsPollerType))
                {
                    IPoller ports = PollerFactory.GetInstance().CreatePoller(PollerSettings.PortsPollerType);
                    result.PortsResult = ports.DoPoll(Globals, Settings, vlanIDs, Credentials) as NodePortsMapResult;
                }
            }

            return result;
        }

        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            InventorySettings = SettingsHelper.ValidateInventorySettings<TopologyInventorySettings>(inventorySettings);

            var result = new InventoryPollerResult() { IsSupported = false, Outcome = ResultState.Failed };

            var pollerResult = new Layer2TopologyInventory().DoInventory(Globals, Settings, InventorySettings, Credentials) as InventoryPollersResult;

            if (pollerResult != null)
            {
                result.Outcome = pollerResult.Outcome;
                // Support requires both an OK inventory and at least one detected poller type. A
                // null or mistyped inventory result leaves the Failed and unsupported defaults in
                // place.
                result.IsSupported = pollerResult.Outcome == ResultState.OK && pollerResult.PollerTypes.Count > 0;
                result.Error = pollerResult.Error;
            }

            return result;
        }

    }

}
