/*
 * Plain record describing one interface of a node. It holds the node ID and system name, the
 * interface and port IDs, the interface index, three name strings, a numeric type, a physical
 * address and a connection count.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
    [Obsolete("Topology componetization cleanup, moved to Topology package", false)]
    public class NodeTopologyInterface
    {
        public int NodeID { get; set; }

        public string SysName { get; set; }

        public int InterfaceID { get; set; }

        public int PortID { get; set; }

        public int InterfaceIndex { get; set; }

        public string InterfaceName { get; set; }

        public string IfName { get; set; }

        public string InterfaceAlias { get; set; }

        public int InterfaceType { get; set; }

        public string PhysicalAddress { get; set; }

        public int ConnectionCount { get; set; }

        /// <summary>
        /// Gives a compact form such as "I:12 Gi0/1 Gig0/1 uplink 3/7 0011", where InterfaceIndex 3
        /// and PortID 7 are joined by a slash. NodeID, SysName, InterfaceType and ConnectionCount
        /// are left out.
        /// </summary>
        public override string ToString()
        {
            return String.Format("I:{0} {1} {2} {3} {4}/{5} {6}",
                               InterfaceID,
                               IfName,
                               InterfaceName,
                               InterfaceAlias,
                               InterfaceIndex,
                               PortID,
                               PhysicalAddress);
        }
    }
}
