/*
 * Runs SNMP inventory for VLAN pollers. DoInventory validates the incoming settings as
 * SnmpInventorySettings through SettingsHelper, stores them in InventorySettings, and returns
 * whatever DetectSupportedPollers gives for them and the DetectPollers list.
 */
using System.Collections.Generic;
using ValteMex.NTM.Pollers.Topology.SNMP.VLAN;
using ValteMex.Orion.Core.Pollers;
using ValteMex.Orion.Core.Pollers.Topology.SNMP;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.Pollers.Topology.SNMP
{
    public class NtmVlanSnmpInventory : Orion.Pollers.Framework.SNMP.SnmpInventoryBase
    {
        /// <summary>
        /// The candidate pollers checked by DetectSupportedPollers. This is an internal, mutable
        /// list, so the set can be changed before DoInventory is called.
        /// </summary>
        internal List<VlansPollerBase> DetectPollers = new List<VlansPollerBase>()
        {
            new HpVlanPoller()
        };
        public SnmpInventorySettings InventorySettings { get; set; }
        protected override InventoryResultBase CreateResultInstance()
        {
            return new InventoryPollersResult();
        }

        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            InventorySettings = SettingsHelper.ValidateInventorySettings<SnmpInventorySettings>(inventorySettings);
            var result = DetectSupportedPollers(DetectPollers, InventorySettings);

            return result;
        }
    }
}
