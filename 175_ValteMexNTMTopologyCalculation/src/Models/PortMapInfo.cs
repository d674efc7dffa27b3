using System.Collections.Generic;

namespace ValteMex.NTM.Topology.Calculation.Models
{
    /// <summary>
    /// Bridge port to interface map of one polled node, keyed by the node's address.
    /// </summary>
    public class PortMapInfo
    {
        public string IPAddress { get; set; }

        public List<PortMapInfoEntry> Entries { get; set; }
    }
}
