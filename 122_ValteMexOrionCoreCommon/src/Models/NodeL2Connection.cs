/*
 * Plain record linking a node (the inherited NodeID) and a port to a MAC address, an integer
 * status and an optional VLAN ID.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    [Obsolete("Topology componetization cleanup, moved to Topology package", false)]
    public class NodeL2Connection : NodeTopologyEntry
    {
        public int PortID { get; set; }

        public string MACAddress { get; set; }

        public int Status { get; set; }

        public int? VlanId { get; set; }
    }
}
