/*
 * Detects support for the standard ipRoute-table poller. The settings are validated as
 * TopologyInventorySettings and stored, then the candidate list, which holds only
 * Layer3IpRouteTable, is passed to the base class's DetectSupportedPollers, which produces the
 * result.
 */
using System.Collections.Generic;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Pollers.Settings;

namespace ValteMex.Topology.Pollers.SNMP
{
    public class Layer3IpRouteSnmpInventory : SnmpInventoryBase
    {
        /// <summary>
        /// The candidates are an internal field, so which pollers get probed can be changed per
        /// instance.
        /// </summary>
        internal List<TopologyPollerBase> DetectPollers = new List<TopologyPollerBase>()
        {
            new Layer3IpRouteTable()
        };
        public TopologyInventorySettings InventorySettings { get; set; }

        protected override InventoryResultBase CreateResultInstance()
        {
            return new InventoryPollersResult();
        }

        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            InventorySettings = SettingsHelper.ValidateInventorySettings<TopologyInventorySettings>(inventorySettings);
            return DetectSupportedPollers(DetectPollers, InventorySettings);
        }
    }
}
