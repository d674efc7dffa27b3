/*
 * Runs SNMP inventory for port pollers. DoInventory validates the incoming settings as
 * VlanIDsInventorySettings, keeps them in InventorySettings, and passes them with the
 * DetectPollers list to DetectSupportedPollers, whose result it returns.
 */
using System.Collections.Generic;
using ValteMex.NTM.Pollers.Topology.SNMP.Port;
using ValteMex.Orion.Core.Pollers.Topology.Settings;
using ValteMex.Orion.Core.Pollers.Topology.SNMP;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.Exceptions;

namespace ValteMex.NTM.Pollers.Topology.SNMP
{
    public class NtmPortsSnmpInventory : Orion.Pollers.Framework.SNMP.SnmpInventoryBase
    {
        /// <summary>
        /// The candidate pollers given to DetectSupportedPollers. The list is internal and mutable,
        /// so code in the same assembly can change the set before DoInventory runs.
        /// </summary>
        internal List<PortsPollerBase> DetectPollers = new List<PortsPollerBase>()
        {
            new HpPortsPoller()
        };
        public VlanIDsInventorySettings InventorySettings { get; set; }
        protected override InventoryResultBase CreateResultInstance()
        {
            return new InventoryPollersResult();
        }

        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            InventorySettings = inventorySettings.ValidateInventorySettings<VlanIDsInventorySettings>();
            var result = DetectSupportedPollers(DetectPollers, InventorySettings);

            return result;
        }
    }
}
