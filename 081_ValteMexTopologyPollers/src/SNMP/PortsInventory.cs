/*
 * Finds which port-mapping pollers a device supports. DoInventory validates the incoming settings
 * as VlanIDsInventorySettings and keeps them in InventorySettings. It then passes the fixed
 * DetectPollers list to DetectSupportedPollers, and CreateResultInstance supplies the result type.
 */
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Pollers.API;
using ValteMex.Topology.Pollers.Settings;
using System.Collections.Generic;

namespace ValteMex.Topology.Pollers.SNMP
{
    class PortsInventory : SnmpInventoryBase
    {
        /// <summary>
        /// Each PortsInventory instance creates its own poller instances, which are passed on in
        /// this order.
        /// </summary>
        internal List<TopologyPollerBase> DetectPollers = new List<TopologyPollerBase>
        {
            new PortsJuniperExVlan(),
            new Ports3Com(),
            new PortsDot1dBase(),
            new PortsDot1qVlanEgressPorts(),
            new PortsDot1dBaseNoVLANs(),
            new PortsMerakiSdWan(),
            new PortsVeloCloudSdWan(),
        };

        public VlanIDsInventorySettings InventorySettings { get; set; }

        protected override InventoryResultBase CreateResultInstance()
        {
            return new InventoryPollersResult();
        }

        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            this.InventorySettings = SettingsHelper.ValidateInventorySettings<VlanIDsInventorySettings>(inventorySettings);
            return DetectSupportedPollers(DetectPollers, InventorySettings, false);
        }
    }
}
