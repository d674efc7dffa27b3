/*
 * Merges an earlier and a later set of topology connections into one list where each entry carries
 * a MergedStatus of New, Known or Removed. MergeTopologyData pairs each old connection with a
 * similar new one through IsSimilar, which runs Compare on the old connection as recorded and then
 * on a reversed copy made by InvertConnection. The input lists are modified: statuses are set on
 * their items, and matched items are removed from newTopologyData.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ValteMex.Logging;
using ValteMex.NTM.Common.Enums.Merging;
using ValteMex.NTM.Data.Models.Topology;

namespace ValteMex.NTM.BusinessLayer.Jobs.MergingJobResults
{
    public static class MergingCalculationResults
    {
        public static Log Log = new Log();

        public static List<TopologyDataEntry> MergeTopologyData(List<TopologyDataEntry> oldTopologyData, List<TopologyDataEntry> newTopologyData)
        {
            // Null lists are rejected, while empty lists are valid and handled by the two
            // shortcuts below.
            if (newTopologyData == null || oldTopologyData == null)
            {
                throw new ArgumentException("params 'oldTopology' and 'newTopology' can't be empty");
            }

            if (oldTopologyData.Count == 0)
            {
                Log.Debug("No old connections. All are assumed to be new.");
                // Returns the caller's own list rather than a copy, with every item marked New.
                newTopologyData.ForEach(item => item.MergedStatus = MergedStatus.New);
                return newTopologyData;
            }

            if (newTopologyData.Count == 0)
            {
                Log.Debug("No new connections. All are assumed to be removed.");
                oldTopologyData.ForEach(item => item.MergedStatus = MergedStatus.Removed);
                // Unlike the branch above, this returns a new list that holds the same old items,
                // now marked Removed.
                return oldTopologyData.ToList();
            }

            Log.Debug("Merging connections.");

            // mergedResult is a separate list over the same entry objects. Removals from
            // newTopologyData below therefore leave the result intact, while status changes made
            // on those objects show up in it.
            var mergedResult = newTopologyData.ToList();
            Log.Debug($"New connections count {mergedResult.Count}");

            foreach (var oldItem in oldTopologyData)
            {
                Log.Debug($"Looking for similar connection to: [SrcN:{oldItem.SourceNodeID};SrcI:{oldItem.SourceInterfaceID};TrgN:{oldItem.MappedNodeID};TrgI:{oldItem.MappedInterfaceID};Type:{oldItem.ConnectionType}]");
                // Each old entry takes the first similar new entry not yet matched, whichever way
                // round it was recorded. An entry already matched is removed from newTopologyData
                // and cannot match again for a later old entry.
                var similarItem = newTopologyData.FirstOrDefault(newItem => IsSimilar(newItem, oldItem));

                if (similarItem != null)
                {
                    Log.Debug($"Similar connection found: [SrcN:{similarItem.SourceNodeID};SrcI:{similarItem.SourceInterfaceID};TrgN:{similarItem.MappedNodeID};TrgI:{similarItem.MappedInterfaceID};Type:{similarItem.ConnectionType}]");
                    newTopologyData.Remove(similarItem);
                    similarItem.MergedStatus = MergedStatus.Known;
                }
                else
                {
                    Log.Debug("Similar connection not found. Assuming old as removed.");
                    oldItem.MergedStatus = MergedStatus.Removed;
                    // Unmatched old entries are appended to the result as they are, marked
                    // Removed.
                    mergedResult.Add(oldItem);
                }
            }

            // Whatever remains in newTopologyData matched no old entry, and it is marked New
            // through the entry that First finds in mergedResult.
            newTopologyData.ForEach(item =>
            {
                var entry = mergedResult.First(res => res.Equals(item));
                Log.Debug($"New connection found: [SrcN:{entry.SourceNodeID};SrcI:{entry.SourceInterfaceID};TrgN:{entry.MappedNodeID};TrgI:{entry.MappedInterfaceID};Type:{entry.ConnectionType}]");
                entry.MergedStatus = MergedStatus.New;

            });

            return mergedResult;
        }

        internal static bool IsSimilar(TopologyDataEntry newItem, TopologyDataEntry oldItem)
        {
            Log.Debug($"Comparing new:[SrcN:{newItem.SourceNodeID};SrcI:{newItem.SourceInterfaceID};TrgN:{newItem.MappedNodeID};TrgI:{newItem.MappedInterfaceID};Type:{newItem.ConnectionType}]; and old: [SrcN:{oldItem.SourceNodeID};SrcI:{oldItem.SourceInterfaceID};TrgN:{oldItem.MappedNodeID};TrgI:{oldItem.MappedInterfaceID};Type:{oldItem.ConnectionType}]");
            // A direct match is tried first. The reversed comparison covers a link recorded from
            // the other end: old N2/I9 to N1/I5 against new N1/I5 to N2/I9 fails directly but
            // matches once inverted.
            if (Compare(newItem, oldItem))
            {
                return true;
            }

            var invertedOldItem = InvertConnection(oldItem);

            Log.Debug($"Comparing new:[SrcN:{newItem.SourceNodeID};SrcI:{newItem.SourceInterfaceID};TrgN:{newItem.MappedNodeID};TrgI:{newItem.MappedInterfaceID};Type:{newItem.ConnectionType}]; and old inverted: [SrcN:{invertedOldItem.SourceNodeID};SrcI:{invertedOldItem.SourceInterfaceID};TrgN:{invertedOldItem.MappedNodeID};TrgI:{invertedOldItem.MappedInterfaceID};Type:{invertedOldItem.ConnectionType}]");
            return Compare(newItem, invertedOldItem);
        }

        internal static bool Compare(TopologyDataEntry newItem, TopologyDataEntry oldItem)
        {
            Log.Debug("Connections comparison:");

            bool isSimilar = false;

            // Both node ids and the connection type must agree before interfaces are checked;
            // otherwise the result stays false.
            if (oldItem.SourceNodeID == newItem.SourceNodeID &&
                oldItem.MappedNodeID == newItem.MappedNodeID &&
                oldItem.ConnectionType == newItem.ConnectionType)
            {
                Log.Debug("Match by sourceNode, mapped node and connection type");

                // The HasValue check keeps two null interface ids from counting as a match, since
                // lifted == treats null as equal to null.
                isSimilar = newItem.SourceInterfaceID.HasValue && newItem.SourceInterfaceID == oldItem.SourceInterfaceID;
                Log.Debug($"Comparison by source interface = {isSimilar.ToString(CultureInfo.InvariantCulture)}");

                if (!isSimilar)
                {
                    isSimilar = newItem.MappedInterfaceID.HasValue && newItem.MappedInterfaceID == oldItem.MappedInterfaceID;
                    Log.Debug($"Comparison by mapped interface = {isSimilar.ToString(CultureInfo.InvariantCulture)}");
                }

                if (!isSimilar)
                {
                    // Fallback: an old connection with no interface ids matches any new one
                    // between the same nodes with the same type, whatever the new one's
                    // interfaces.
                    isSimilar = oldItem.SourceInterfaceID == null && oldItem.MappedInterfaceID == null;
                    Log.Debug($"Complete match without interfaces = {isSimilar.ToString(CultureInfo.InvariantCulture)}");
                }
            }

            return isSimilar;
        }

        internal static TopologyDataEntry InvertConnection(TopologyDataEntry oldItem)
        {
            // Builds a new entry with source and mapped ends swapped and the same type, leaving
            // oldItem unchanged; no other properties are copied.
            return new TopologyDataEntry
            {
                ConnectionType = oldItem.ConnectionType,
                SourceInterfaceID = oldItem.MappedInterfaceID,
                SourceNodeID = oldItem.MappedNodeID,
                MappedNodeID = oldItem.SourceNodeID,
                MappedInterfaceID = oldItem.SourceInterfaceID
            };
        }
    }
}
