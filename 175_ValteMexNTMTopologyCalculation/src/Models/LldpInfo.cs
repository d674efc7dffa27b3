using System.Collections.Generic;
using ValteMex.NTM.Data.Models.Topology;

namespace ValteMex.NTM.Topology.Calculation.Models
{
    /// <summary>
    /// LLDP neighbour entries of one polled node, keyed by the node's address.
    /// </summary>
    public class LldpInfo
    {
        public string IpAddress { get; set; }

        public List<LldpEntry> Entries { get; set; }
    }
}
