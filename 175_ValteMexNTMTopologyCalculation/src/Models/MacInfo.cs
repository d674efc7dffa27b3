using System.Collections.Generic;
using ValteMex.Orion.Topology.Framework.Features;

namespace ValteMex.NTM.Topology.Calculation.Models
{
    /// <summary>
    /// MAC addresses of one polled node, keyed by the node's address.
    /// </summary>
    public class MacInfo
    {
        public string IpAddress { get; set; }

        public List<MacAddress> Entries { get; set; } = new List<MacAddress>();
    }
}
