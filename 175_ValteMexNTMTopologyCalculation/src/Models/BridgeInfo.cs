using System.Collections.Generic;

namespace ValteMex.NTM.Topology.Calculation.Models
{
    /// <summary>
    /// Bridge forwarding (CAM) table of one polled node, keyed by the node's address.
    /// </summary>
    internal class BridgeInfo
    {
        public string IpAddress { get; set; }

        public List<BridgeEntry> Entries { get; set; } = new List<BridgeEntry>();
    }
}
