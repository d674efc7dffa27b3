/*
 * Runs SNMP topology inventory to see which spanning-tree pollers a device supports. DoInventory
 * validates the settings as TopologyInventorySettings and passes them, with the candidate list, to
 * DetectSupportedPollers; the result is an InventoryPollersResult.
 */
using System.Collections.Generic;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Pollers.Settings;

namespace ValteMex.Topology.Pollers.SNMP
{
    /// <summary>
    /// Topology inventory for SNMP
    /// </summary>
    class StpSnmpInventory : SnmpInventoryBase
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

        /// <summary>
        /// The candidates probed; this list holds only the Layer2Dot1DStp poller.
        /// </summary>
        internal List<TopologyPollerBase> detectPollers = new List<TopologyPollerBase>
        {
            new Layer2Dot1DStp()
        };
    }
}
