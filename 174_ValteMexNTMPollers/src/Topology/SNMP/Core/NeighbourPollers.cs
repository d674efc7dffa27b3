using ValteMex.Topology.Pollers.Results;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.Orion.Core.Pollers.Topology.SNMP
{
    /// <summary>
    /// Base of the CDP neighbour pollers (CISCO-CDP-MIB cdpCacheTable).
    /// </summary>
    public abstract class CdpTopology : TopologyPollerBase
    {
        protected override PollerResultBase CreateResultInstance()
        {
            return new NodeCdpResult();
        }

        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            return DetectOidsSupport("1.3.6.1.4.1.9.9.23.1.2.1.1.6"); // cdpCacheDeviceId
        }

        /// <summary>
        /// Swaps the byte order: 0x0A000001 gives 0x0100000A.
        /// </summary>
        protected static uint ReverseBytes(uint value)
        {
            return (value & 0x000000FFu) << 24 | (value & 0x0000FF00u) << 8 |
                   (value & 0x00FF0000u) >> 8 | (value & 0xFF000000u) >> 24;
        }
    }

    /// <summary>
    /// Base of the LLDP neighbour pollers (LLDP-MIB lldpRemTable).
    /// </summary>
    public abstract class LldpTopology : TopologyPollerBase
    {
        protected override PollerResultBase CreateResultInstance()
        {
            return new NodeLldpResult();
        }

        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            return DetectOidsSupport("1.0.8802.1.1.2.1.4.1.1.7"); // lldpRemPortId
        }
    }
}
