/*
 * Carries the topology plugin's discovery output: the pollers found per node, plus the Layer 2,
 * Layer 3 and VLAN items a user selects in the discovery tree. GetDiscoveredObjects flattens
 * everything into one list, first adding any Layer 2 or Layer 3 item that a poller's type implies.
 * GetFilteredPluginResult builds a copy whose poller selection follows the selection of those
 * items per node. MergeResults folds another result in and remaps node ids. The two dictionaries
 * are keyed by ParentNodeId, so each node has at most one Layer 2 and one Layer 3 item, while VLAN
 * entries sit in a list and can repeat per node.
 */
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Interfaces;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;

namespace ValteMex.Topology.Common.Models.Discovery
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.networkmonitor.example/2008/Topology", Name = "TopologyDiscoveryPluginResult")]
    public class TopologyDiscoveryPluginResult : DiscoveryPluginResultBase, IDiscoveryPluginResultMerge
    {
        public override string PluginShortName
        {
            get { return "Topology Discovery Plugin"; }
        }

        /// <summary>
        /// Every poller is returned as a discovered object, and its type prefix decides which item
        /// family it belongs to.
        /// </summary>
        [DataMember]
        public List<DiscoveredPoller> DiscoveredPollers { get; set; }

        /// <summary>
        /// The key equals the value's ParentNodeId in every place that adds entries.
        /// </summary>
        [DataMember]
        public Dictionary<int, DiscoveredLayer2> DiscoveredLayer2Objects { get; set; }

        [DataMember]
        public Dictionary<int, DiscoveredLayer3> DiscoveredLayer3Objects { get; set; }

        [DataMember]
        public List<DiscoveredVLANs> DiscoveredVlans { get; set; }

        public TopologyDiscoveryPluginResult()
            : base()
        {
            DiscoveredPollers = new List<DiscoveredPoller>();
            DiscoveredLayer2Objects = new Dictionary<int, DiscoveredLayer2>();
            DiscoveredLayer3Objects = new Dictionary<int, DiscoveredLayer3>();
            DiscoveredVlans = new List<DiscoveredVLANs>();
        }

        /// <summary>
        /// Every collection is new and every element is a new object made by its own copy
        /// constructor. The dictionaries are rebuilt keyed by each value's ParentNodeId rather than
        /// by the source keys.
        /// </summary>
        public TopologyDiscoveryPluginResult(TopologyDiscoveryPluginResult result)
            : base(result)
        {
            DiscoveredPollers = new List<DiscoveredPoller>();
            DiscoveredLayer2Objects = new Dictionary<int, DiscoveredLayer2>();
            DiscoveredLayer3Objects = new Dictionary<int, DiscoveredLayer3>();
            DiscoveredVlans = new List<DiscoveredVLANs>();
            result.DiscoveredPollers.ForEach(p => DiscoveredPollers.Add(new DiscoveredPoller(p)));
            result.DiscoveredLayer2Objects.Values.ToList().ForEach(v => DiscoveredLayer2Objects.Add(v.ParentNodeId, new DiscoveredLayer2(v)));
            result.DiscoveredLayer3Objects.Values.ToList().ForEach(v => DiscoveredLayer3Objects.Add(v.ParentNodeId, new DiscoveredLayer3(v)));
            result.DiscoveredVlans.ForEach(v => DiscoveredVlans.Add(new DiscoveredVLANs(v)));
        }

        /// <summary>
        /// Adds items to the Layer 2 and Layer 3 dictionaries as a side effect, so a second call
        /// finds them present and adds nothing. The returned order is pollers, then Layer 2, Layer
        /// 3 and VLAN items.
        /// </summary>
        public override IEnumerable<IDiscoveredObject> GetDiscoveredObjects()
        {
            List<IDiscoveredObject> result = new List<IDiscoveredObject>();

            DiscoveredPollers.ForEach(p => result.Add(p));

            // For example, node 7 with pollers "N.Topology_CDP.x" and
            // "N.Topology_Layer3_IpRouting.y" ends with one Layer 2 item and one Layer 3 item,
            // both with ParentNodeId 7.
            foreach (var poller in DiscoveredPollers)
            {
                //add L2 if there is poller for L2 or CDP or LLDP or STP for node
                if (!DiscoveredLayer2Objects.ContainsKey(poller.NetObjectID))
                    if (poller.PollerType.StartsWith("N.Topology_Layer2.", StringComparison.OrdinalIgnoreCase) ||
                        poller.PollerType.StartsWith("N.Topology_CDP.", StringComparison.OrdinalIgnoreCase) ||
                        poller.PollerType.StartsWith("N.Topology_LLDP.", StringComparison.OrdinalIgnoreCase) ||
                        poller.PollerType.StartsWith("N.Topology_STP.", StringComparison.OrdinalIgnoreCase))

                    {
                        DiscoveredLayer2Objects.Add(poller.NetObjectID, new DiscoveredLayer2 { ParentNodeId = poller.NetObjectID });
                        // A poller that just created a Layer 2 item skips the Layer 3 test, which
                        // its prefix could not match anyway. Control reaches that test only when
                        // the node's Layer 2 item already exists or the poller is not a Layer 2
                        // type.
                        continue;
                    }
                //add L3 if there is poller for L3 or L3IpRouting for node
                if (!DiscoveredLayer3Objects.ContainsKey(poller.NetObjectID))
                    if (poller.PollerType.StartsWith("N.Topology_Layer3.", StringComparison.OrdinalIgnoreCase) ||
                        poller.PollerType.StartsWith("N.Topology_Layer3_IpRouting.", StringComparison.OrdinalIgnoreCase))
                        DiscoveredLayer3Objects.Add(poller.NetObjectID, new DiscoveredLayer3 { ParentNodeId = poller.NetObjectID });
            }

            DiscoveredLayer2Objects.Values.ToList().ForEach(v => result.Add(v));
            DiscoveredLayer3Objects.Values.ToList().ForEach(v => result.Add(v));
            DiscoveredVlans.ForEach(v => result.Add(v));

            return result;
        }

        /// <summary>
        /// Works on a copy, so this result's pollers keep their selection. Items are read from this
        /// instance, while the pollers of the copy are changed. A poller changes only when its node
        /// matches an item and its type belongs to that item's family. For example, with node 7's
        /// Layer 2 item unselected, a selected "N.Topology_STP.x" poller on node 7 becomes
        /// unselected, while its "N.Topology_Layer3.x" poller is left to the Layer 3 loop.
        /// </summary>
        public override DiscoveryPluginResultBase GetFilteredPluginResult()
        {
            var filteredResult = new TopologyDiscoveryPluginResult(this);

            //the logic - check for every poller type which was discovered and corresponding node has at least one topology item which is selected
            //and then enable L2, L3 and Vlan pollers respectively
            foreach (var l2Item in DiscoveredLayer2Objects.Values)
            {
                foreach (var poller in filteredResult.DiscoveredPollers)
                {
                    if (poller.NetObjectID == l2Item.ParentNodeId &&
                        poller.IsSelected != l2Item.IsSelected)
                        if (poller.PollerType.StartsWith("N.Topology_Layer2.", StringComparison.OrdinalIgnoreCase) ||
                            poller.PollerType.StartsWith("N.Topology_CDP.", StringComparison.OrdinalIgnoreCase) ||
                            poller.PollerType.StartsWith("N.Topology_LLDP.", StringComparison.OrdinalIgnoreCase) ||
                            poller.PollerType.StartsWith("N.Topology_STP.", StringComparison.OrdinalIgnoreCase))

                            poller.IsSelected = l2Item.IsSelected;
                }
            }

            foreach (var l3Item in DiscoveredLayer3Objects.Values)
            {
                foreach (var poller in filteredResult.DiscoveredPollers)
                {
                    if (poller.NetObjectID == l3Item.ParentNodeId &&
                        poller.IsSelected != l3Item.IsSelected)
                        if (poller.PollerType.StartsWith("N.Topology_Layer3.", StringComparison.OrdinalIgnoreCase) ||
                            poller.PollerType.StartsWith("N.Topology_Layer3_IpRouting.", StringComparison.OrdinalIgnoreCase))

                            poller.IsSelected = l3Item.IsSelected;
                }
            }

            // A node can have several VLAN entries, so each matching poller ends with the
            // selection of the last entry for that node. Pollers with no matching item keep their
            // selection.
            foreach (var vInfo in DiscoveredVlans)
            {
                foreach (var poller in filteredResult.DiscoveredPollers)
                {
                    if (poller.NetObjectID == vInfo.ParentNodeId &&
                        poller.IsSelected != vInfo.IsSelected)
                        if (poller.PollerType.StartsWith("N.Topology_Vlans.", StringComparison.OrdinalIgnoreCase) ||
                            poller.PollerType.StartsWith("N.Topology_PortsMap.", StringComparison.OrdinalIgnoreCase))

                            poller.IsSelected = vInfo.IsSelected;
                }
            }

            return filteredResult;
        }

        /// <summary>
        /// Returns without changes when the other result is not a TopologyDiscoveryPluginResult.
        /// Each incoming item is copied and its node id is translated through objectMapping for "N"
        /// objects, keeping the original id when no mapping exists. profileId is not used.
        /// </summary>
        public void MergeResults(DiscoveryPluginResultBase otherResults, DiscoveryPluginResultObjectMapping objectMapping, int? profileId)
        {
            var results = otherResults as TopologyDiscoveryPluginResult;
            if (results == null)
                return;

            // The items are stored as copies, and the node ids are remapped as they are for VLANs.
            foreach (var l2Item in results.DiscoveredLayer2Objects.Values)
            {
                DiscoveredLayer2 l2 = new DiscoveredLayer2(l2Item);
                var mappedL2Info = objectMapping.GetMappedObjectInfo("N", l2Item.ParentNodeId);
                l2.ParentNodeId = mappedL2Info != null ? mappedL2Info.Id : l2.ParentNodeId;
                // The indexer replaces any existing item for the mapped node, so the incoming one
                // wins; for example, incoming node 12 mapped to 40 overwrites entry 40.
                DiscoveredLayer2Objects[l2.ParentNodeId] = l2;
            }

            foreach (var l3Item in results.DiscoveredLayer3Objects.Values)
            {
                DiscoveredLayer3 l3 = new DiscoveredLayer3(l3Item);
                var mappedL3Info = objectMapping.GetMappedObjectInfo("N", l3Item.ParentNodeId);
                l3.ParentNodeId = mappedL3Info != null ? mappedL3Info.Id : l3.ParentNodeId;
                DiscoveredLayer3Objects[l3.ParentNodeId] = l3;
            }

            foreach (var vlan in results.DiscoveredVlans)
            {
                DiscoveredVLANs v = new DiscoveredVLANs(vlan);
                var mappedObjectInfo = objectMapping.GetMappedObjectInfo("N", vlan.ParentNodeId);
                v.ParentNodeId = mappedObjectInfo != null ? mappedObjectInfo.Id : v.ParentNodeId;
                // VLAN entries are appended without checking for an existing entry for the same
                // node.
                DiscoveredVlans.Add(v);
            }
        }
    }
}
