using System.Collections.Generic;
using ValteMex.Orion.Core.Pollers.Topology.SNMP;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;

namespace ValteMex.NTM.Pollers.Topology.SNMP.Etherchannel
{
    /// <summary>
    /// Detects which etherchannel pollers (LACP, PAgP) a device supports.
    /// </summary>
    public class EtherchannelInventory : SnmpInventoryBase
    {
        internal List<TopologyPollerBase> DetectPollers = new List<TopologyPollerBase>
        {
            new LacpEtherchannelPoller(),
            new PagpEtherchannelPoller()
        };

        protected override InventoryResultBase CreateResultInstance()
        {
            return new InventoryPollersResult();
        }

        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            return DetectSupportedPollers(DetectPollers, inventorySettings);
        }
    }
}
