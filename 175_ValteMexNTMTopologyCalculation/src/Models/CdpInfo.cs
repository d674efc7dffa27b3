using System.Collections.Generic;
using ValteMex.NTM.Data.Models.Topology;

namespace ValteMex.NTM.Topology.Calculation.Models
{
    /// <summary>
    /// CDP neighbour entries of one polled node, keyed by the node's address.
    /// </summary>
    public class CdpInfo
    {
        public string IpAddress { get; set; }

        public List<CdpEntry> Entries { get; set; }
    }
}
