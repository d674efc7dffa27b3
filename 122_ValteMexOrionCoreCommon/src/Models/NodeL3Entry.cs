/*
 * Plain record linking a node (the inherited NodeID) and an interface index to a MAC address, an
 * IP address and an integer type code.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    [Obsolete("Topology componetization cleanup, moved to Topology package", false)]
    public class NodeL3Entry : NodeTopologyEntry
    {
        public int IfIndex { get; set; }

        public string MACAddress { get; set; }

        public string IPAddress { get; set; }

        public int Type { get; set; }
    }
}
