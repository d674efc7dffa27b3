using System.Collections.Generic;

namespace ValteMex.NTM.Topology.Calculation.Models
{
    /// <summary>
    /// ARP cache entries of one polled node, keyed by the node's address.
    /// </summary>
    public class ArpCacheInfo
    {
        public string IpAddress { get; set; }

        public List<ArpCacheInfoEntry> Entries { get; set; }
    }
}
