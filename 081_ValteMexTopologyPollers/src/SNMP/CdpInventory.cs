using System.Collections.Generic;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Pollers.API;
using ValteMex.Topology.Pollers.Settings;

namespace ValteMex.Topology.Pollers.SNMP
{
    /// <summary>
    /// Topology inventory of the CDP neighbour pollers
    /// </summary>
    class CdpInventory : SnmpInventoryBase
    {
        private TopologyInventorySettings InventorySettings { get; set; }

        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            InventorySettings = SettingsHelper.ValidateInventorySettings<TopologyInventorySettings>(inventorySettings);
            return DetectSupportedPollers(detectPollers, InventorySettings, false);
        }

        protected override InventoryResultBase CreateResultInstance()
        {
            return new InventoryPollersResult();
        }

        internal List<TopologyPollerBase> detectPollers = new List<TopologyPollerBase>
        {
            new CdpMerakiTopology()
        };
    }
}
