/*
 * Cleans a list of topology edges in place, changing the caller's list. RemoveComplementaryLinks
 * checks every edge and its reversed copy against every edge through IsRedundant, collects partial
 * duplicates of fully specified edges and removes them after the scan. MergeComplementaryLinks
 * folds an edge that knows only one interface into a matching edge that knows only the other
 * interface, then deletes the folded edge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Data.Models.Topology;

namespace ValteMex.NTM.Topology.Calculation.ResultProcessors
{
    internal class ComplementaryLinksProcessor
    {
        internal static bool RemoveComplementaryLinks(List<TopologyDataEntry> topologyDataEntries)
        {
            var edgesToRemove = new List<TopologyDataEntry>();

            foreach (var topologyEntry in topologyDataEntries)
            {
                var inverted = InvertToplogyEdge(topologyEntry);
                // Nothing is removed inside the loops, because changing a List<T> while foreach
                // walks it throws. An edge compared with itself is never marked, since that would
                // need one of its own interfaces to be both set and null.
                topologyDataEntries.ForEach(e =>
                {
                    IsRedundant(topologyEntry, e, edgesToRemove);
                    IsRedundant(inverted, e, edgesToRemove);
                });
            }

            if (edgesToRemove.Any())
            {
                // An edge can be collected twice when a pair is seen from both sides; this does no
                // harm, because RemoveAll tests each list element only once.
                topologyDataEntries.RemoveAll(edgesToRemove.Contains);
                return true;
            }

            return false;
        }

        internal static bool MergeComplementaryLinks(List<TopologyDataEntry> topologyDataEntries)
        {
            var initialCount = topologyDataEntries.Count;
            // Walking backward lets RemoveAt(i) delete the current entry without shifting entries
            // not yet visited. Here null and 0 both mean no interface, because a lifted > 0 on a
            // null int? is false.
            for (int i = topologyDataEntries.Count - 1; i >= 0; i--)
            {
                var entry = topologyDataEntries[i];
                if ((entry.SourceNodeID > 0) && (entry.SourceInterfaceID > 0) && (entry.MappedNodeID > 0) &&
                    ((entry.MappedInterfaceID == 0) || (!entry.MappedInterfaceID.HasValue)))
                {
                    // Example: the entry 5:10 to 7:none and an edge 5:none to 7:20 become one edge
                    // 5:10 to 7:20, and the entry is removed.
                    var edgeToMerge = topologyDataEntries.FirstOrDefault(e =>
                        e.SourceNodeID == entry.SourceNodeID
                        && e.MappedNodeID == entry.MappedNodeID
                        && (e.SourceInterfaceID == 0 || !e.SourceInterfaceID.HasValue)
                        && (e.MappedInterfaceID > 0));
                    if (edgeToMerge != null)
                    {
                        edgeToMerge.SourceInterfaceID = entry.SourceInterfaceID;
                        topologyDataEntries.RemoveAt(i);
                        continue;
                    }


                    // This is the same case against an edge in the opposite direction. For an edge
                    // 7:30 to 5:none, the entry's source interface 10 sits on node 5, which is
                    // that edge's mapped side.
                    edgeToMerge = topologyDataEntries.FirstOrDefault(e =>
                        e.SourceNodeID == entry.MappedNodeID
                        && e.MappedNodeID == entry.SourceNodeID
                        && (e.MappedInterfaceID == 0 || !e.MappedInterfaceID.HasValue)
                        && (e.SourceInterfaceID > 0));
                    if (edgeToMerge != null)
                    {
                        edgeToMerge.MappedInterfaceID = entry.SourceInterfaceID;
                        topologyDataEntries.RemoveAt(i);
                        continue;
                    }
                }

                // Mirror case: the entry knows only its mapped interface, so it is folded into an
                // edge in either direction that knows only the other end's interface.
                if ((entry.SourceNodeID > 0) && (!entry.SourceInterfaceID.HasValue || (entry.SourceInterfaceID == 0)) &&
                    (entry.MappedNodeID > 0) && entry.MappedInterfaceID > 0)
                {
                    var edgeToMerge = topologyDataEntries.FirstOrDefault(e =>
                        e.SourceNodeID == entry.SourceNodeID
                        && e.MappedNodeID == entry.MappedNodeID
                        && (e.SourceInterfaceID > 0)
                        && ((e.MappedInterfaceID == 0) || !e.MappedInterfaceID.HasValue));
                    if (edgeToMerge != null)
                    {
                        edgeToMerge.MappedInterfaceID = entry.MappedInterfaceID;
                        topologyDataEntries.RemoveAt(i);
                        continue;
                    }

                    edgeToMerge = topologyDataEntries.FirstOrDefault(e =>
                        e.SourceNodeID == entry.MappedNodeID
                        && e.MappedNodeID == entry.SourceNodeID
                        && (e.MappedInterfaceID > 0)
                        && ((e.SourceInterfaceID == 0) || !e.SourceInterfaceID.HasValue));
                    if (edgeToMerge != null)
                    {
                        edgeToMerge.SourceInterfaceID = entry.MappedInterfaceID;
                        topologyDataEntries.RemoveAt(i);
                    }
                }
            }

            return initialCount > topologyDataEntries.Count;
        }

        protected static bool IsRedundant(TopologyDataEntry edge1, TopologyDataEntry edge2, List<TopologyDataEntry> edgesToRemove)
        {
            if (edge1.SourceNodeID != edge2.SourceNodeID || edge1.MappedNodeID != edge2.MappedNodeID ||
                edge1.ConnectionType != edge2.ConnectionType)
            {
                return false;
            }

            // red1 means edge1 has both interfaces and edge2 repeats one of them with the other
            // null, so edge2 is collected. red2 swaps the roles and collects edge1. The two cannot
            // both hold. Here only null counts as missing, and 0 counts as a real interface.
            // Example: 5:10 to 7:20 against 5:10 to 7:null marks the second edge.
            var red1 = ((edge1.SourceInterfaceID != null) && (edge1.MappedInterfaceID != null)
                        && ((edge1.SourceInterfaceID == edge2.SourceInterfaceID && edge2.MappedInterfaceID == null)
                            || (edge1.MappedInterfaceID == edge2.MappedInterfaceID && edge2.SourceInterfaceID == null)));
            var red2 = ((edge2.SourceInterfaceID != null) && (edge2.MappedInterfaceID != null)
                        && ((edge2.SourceInterfaceID == edge1.SourceInterfaceID && edge1.MappedInterfaceID == null)
                            || (edge2.MappedInterfaceID == edge1.MappedInterfaceID && edge1.SourceInterfaceID == null)));

            if (red1 || red2)
            {
                edgesToRemove.Add(red1 ? edge2 : edge1);
            }

            return red1 || red2;
        }

        protected static TopologyDataEntry InvertToplogyEdge(TopologyDataEntry edge)
        {
            // IsRedundant looks only at node IDs, interfaces and connection type. DataSourceNodeID
            // takes the new source node, and the port and MAC are reset.
            return new TopologyDataEntry
            {
                ConnectionType = edge.ConnectionType,
                SourceNodeID = edge.MappedNodeID,
                MappedNodeID = edge.SourceNodeID,
                DataSourceNodeID = edge.MappedNodeID,
                SourceInterfaceID = edge.MappedInterfaceID,
                MappedInterfaceID = edge.SourceInterfaceID,
                PortId = 0,
                MappedMacAddress = null
            };
        }
    }
}
