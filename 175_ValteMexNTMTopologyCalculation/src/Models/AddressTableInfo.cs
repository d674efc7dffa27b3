using System.Collections.Generic;

namespace ValteMex.NTM.Topology.Calculation.Models
{
    /// <summary>
    /// IP address table of one polled node, keyed by the node's address.
    /// </summary>
    public class AddressTableInfo
    {
        public string IpAddress { get; set; }

        public List<AddressTableInfoEntry> Entries { get; set; }
    }
}
