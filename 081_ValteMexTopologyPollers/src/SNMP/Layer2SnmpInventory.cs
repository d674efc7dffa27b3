/*
 * Detects which of four Layer 2 forwarding-table pollers a node supports. DoInventory validates
 * the settings as VlanIDsInventorySettings and passes them, together with the DetectPollers list,
 * to DetectSupportedPollers.
 */
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Pollers.Settings;
using System.Collections.Generic;

namespace ValteMex.Topology.Pollers.SNMP
{
    class Layer2SnmpInventory : SnmpInventoryBase
    {
        public VlanIDsInventorySettings InventorySettings { get; set; }

        protected override InventoryResultBase CreateResultInstance()
        {
            return new InventoryPollersResult();
        }

        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            InventorySettings = SettingsHelper.ValidateInventorySettings<VlanIDsInventorySettings>(inventorySettings);

            return DetectSupportedPollers<Layer2PollerBase>(DetectPollers, InventorySettings, false);
        }

        /// <summary>
        /// The candidates reach DetectSupportedPollers in this list order, and the list is built
        /// anew for each Layer2SnmpInventory instance.
        /// </summary>
        internal List<Layer2PollerBase> DetectPollers = new List<Layer2PollerBase>()
        {
            new Layer2Dot1qTpFdb(),
            new Layer2Dot1dTpFdb(),
            new Layer2Dot1qTpFdbNoVLANs(),
            new Layer2Dot1dTpFdbNoVLANs()
        };
    }
}
