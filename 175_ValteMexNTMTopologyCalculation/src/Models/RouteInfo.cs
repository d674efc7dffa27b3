using System.Collections.Generic;

namespace ValteMex.NTM.Topology.Calculation.Models
{
    /// <summary>
    /// Route table of one polled node, keyed by the node's address.
    /// </summary>
    public class RouteInfo
    {
        public string IpAddress { get; set; }

        public List<RouteInfoEntry> Entries { get; set; }
    }
}
