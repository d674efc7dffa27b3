/*
 * Holds one IP route-table row for a node and supplies a nested equality comparer, so rows can be
 * deduplicated or used as set and dictionary keys. The comparer matches on all five route fields
 * plus the inherited NodeID, using ordinal string equality.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    [Obsolete("Topology componetization cleanup, moved to Topology package", false)]
    public class NodeL3IpRouteEntry : NodeTopologyEntry
    {
        public string IpRouteDest { get; set; }
        public int IpRouteIfIndex { get; set; }
        public int IpRouteType { get; set; }
        public string IpRouteMask { get; set; }
        public string IpRouteNextHop { get; set; }

        public class Comparer : IEqualityComparer<NodeL3IpRouteEntry>
        {
            public bool Equals(NodeL3IpRouteEntry x, NodeL3IpRouteEntry y)
            {
                // The same reference, including both arguments being null, counts as equal before
                // any field is read.
                if (ReferenceEquals(x, y))
                {
                    return true;
                }

                if (x == null ||
                    y == null)
                {
                    return false;
                }

                return x.IpRouteDest == y.IpRouteDest &&
                       x.IpRouteIfIndex == y.IpRouteIfIndex &&
                       x.IpRouteMask == y.IpRouteMask &&
                       x.IpRouteNextHop == y.IpRouteNextHop &&
                       x.IpRouteType == y.IpRouteType &&
                       x.NodeID == y.NodeID;
            }

            public int GetHashCode(NodeL3IpRouteEntry entry)
            {
                if (entry == null)
                {
                    return 0;
                }

                // NodeID is left out of the hash. Entries that are equal under Equals still hash
                // alike, and rows that differ only by node simply share a bucket.
                var hash1 = entry.IpRouteDest == null ? 0 : entry.IpRouteDest.GetHashCode();
                var hash2 = entry.IpRouteIfIndex.GetHashCode();
                var hash3 = entry.IpRouteType.GetHashCode();
                var hash4 = entry.IpRouteMask == null ? 0 : entry.IpRouteMask.GetHashCode();
                var hash5 = entry.IpRouteNextHop == null ? 0 : entry.IpRouteNextHop.GetHashCode();

                // XOR of the five field hashes. Null strings contribute 0, and a null entry also
                // hashes to 0.
                return hash1 ^ hash2 ^ hash3 ^ hash4 ^ hash5;
            }
        }
    }
}
