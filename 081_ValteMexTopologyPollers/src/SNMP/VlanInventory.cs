/*
 * Runs SNMP topology inventory to find which VLAN pollers a device supports. DoInventory validates
 * the settings as TopologyInventorySettings, keeps them in the public InventorySettings property
 * and passes them, with DetectPollers, to DetectSupportedPollers; the result is an
 * InventoryPollersResult.
 */
using System.Collections.Generic;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Pollers.API;
using ValteMex.Topology.Pollers.Settings;

namespace ValteMex.Topology.Pollers.SNMP
{
    /// <summary>
    /// Topology inventory for SNMP
    /// </summary>
    class VlanInventory : SnmpInventoryBase
    {
        public TopologyInventorySettings InventorySettings { get; set; }

        protected override InventoryResultBase CreateResultInstance()
        {
            return new InventoryPollersResult();
        }

        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            InventorySettings = SettingsHelper.ValidateInventorySettings<TopologyInventorySettings>(inventorySettings);
            return DetectSupportedPollers(DetectPollers, InventorySettings, false);
        }

        /// <summary>
        /// The six candidate VLAN pollers handed to DetectSupportedPollers; each is created once
        /// per VlanInventory instance.
        /// </summary>
        internal List<TopologyPollerBase> DetectPollers = new List<TopologyPollerBase>
        {
            new VlansJuniperExVlan(),
            new Vlans3Com(),
            new VlansDot1q(),
            new VlansVtpVlan(),
            new VlansMerakiSdWan(),
            new VlansVeloCloudSdWan()
        };
    }
}
