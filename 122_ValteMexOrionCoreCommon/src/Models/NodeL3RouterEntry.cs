/*
 * Plain route-table record for a node (the inherited NodeID) with the same five route fields as
 * NodeL3IpRouteEntry, but with no equality comparer of its own.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    [Obsolete("Topology componetization cleanup, moved to Topology package", false)]
    public class NodeL3RouterEntry : NodeTopologyEntry
    {
        public string IpRouteDest { get; set; }
        public int IpRouteIfIndex { get; set; }
        public int IpRouteType { get; set; }
        public string IpRouteMask { get; set; }
        public string IpRouteNextHop { get; set; }
    }
}
