/*
 * Plain record mapping a node's port ID to an interface index, with an optional VLAN ID and a
 * VlanPortType. It declares its own NodeID rather than inheriting one.
 */
using System;
using ValteMex.Orion.Core.Models.Enums;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    [Obsolete("Topology componetization cleanup, moved to Topology package", false)]
    public class NodePortInterfaceMap
    {
        public int NodeID { get; set; }

        public int PortID { get; set; }

        public int IfIndex { get; set; }

        public int? VlanId { get; set; }
        public VlanPortType PortType { get; set; }
    }
}
