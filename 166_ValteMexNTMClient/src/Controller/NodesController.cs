/*
 * Filters a caller-supplied list of discovered node entries in `Nodes` and wraps each result as
 * UiNodeData flagged with whether the held MapData already contains a node with that ID. The
 * filters work by primary role, by a reflected property value or custom property, by subnet ID
 * list, by VLAN absence, by merge status and by edge count. Most queries read `Nodes` without a
 * null check, so it must be assigned first. The group and role queries also write sorted roles
 * back into each shared entry as a side effect. `ConvertToUiNodeData` is the common exit for every
 * UI-facing method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Client.Helpers;
using System.Reflection;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Common.Enums.Merging;

namespace ValteMex.NTM.Client.Controller
{
    public class NodesController
    {
        private MapData _mapData;
        public MapData MapEntity { get => _mapData; set => _mapData = value; }

        #region fields

        #endregion

        #region ctor

        public NodesController(MapData data)
        {
            _mapData = data;
            // The field initializer has already filled the list before this body runs; `Contains`
            // lookups on it do not depend on this ordering.
            _networkRoleList.Sort();
        }

        #endregion

        #region public methodes

        /// <summary>
        /// Read without null checks by most methods below, so it must be set before any query that
        /// filters it.
        /// </summary>
        public List<DiscoveredNodeEntry> Nodes { get; set; }

        public bool IsDiscoveredNodeEntryPresentOnMap(DiscoveredNodeEntry nodeEntry)
        {
            return _mapData.Nodes.Any(node => node.Id == nodeEntry.NodeID);
        }

        public IEnumerable<DiscoveredNodeEntry> GetNodesOfSubnet(Tuple<Subnet, List<int>> item)
        {
            // Only `Item2`, the subnet's node IDs, is used; `Item1` plays no part in the match.
            return Nodes.Where(n => item.Item2.Any(a => a.Equals(n.NodeID)));
        }

        public IEnumerable<DiscoveredNodeEntry> GetShadowNodes()
        {
            // A node counts as a shadow node when any of its roles, not just the first, is
            // ConnectedDevice.
            return Nodes.Where(n => n.Roles.Any(i => i.Equals(NodeRole.ConnectedDevice))).ToList();
        }

        public IEnumerable<DiscoveredNodeEntry> GetReScannedNewNodes()
        {
            // Entries with no merge status are excluded, not treated as New.
            return Nodes.Where(n => n.MergedStatus.HasValue && n.MergedStatus.Value == MergedStatus.New).ToList();
        }

        public List<UiNodeData> ConvertToUiNodeData(IEnumerable<DiscoveredNodeEntry> nodes)
        {
            var data = new List<UiNodeData>();
            foreach (var node in nodes)
            {
                data.Add(new UiNodeData()
                {
                    NodeEntry = node,
                    IsNodeOnMap = _mapData.Nodes.Find(n => n.Id == node.NodeID) != null
                });
            }

            return data;
        }

        public List<UiNodeData> GetCurrentMapUiNodes()
        {
            // Reads entries attached to the map's own nodes rather than `Nodes`, so it works even
            // when `Nodes` is unset.
            return ConvertToUiNodeData(_mapData.Nodes.Select(i => i.DiscoveryResult));
        }

        public List<UiNodeData> GetAllUiNodes()
        {
            return ConvertToUiNodeData(Nodes);
        }

        public List<UiNodeData> GetAllNetworkUiNodes()
        {
            // The primary role is the first sorted role, and None is in the network list, so nodes
            // whose primary role is None are counted here.
            var nodes = Nodes.Where(
                node => _networkRoleList.Contains(node.SortRoles().FirstOrDefault())).ToList();
            return ConvertToUiNodeData(nodes);
        }

        public List<UiNodeData> GetAllUnderstoodUiNodes()
        {
            var nodes = Nodes.Where(
                node => node.SortRoles().FirstOrDefault() != NodeRole.None && node.SortRoles().FirstOrDefault() != NodeRole.ConnectedDevice).ToList();
            return ConvertToUiNodeData(nodes);
        }
        

        public IEnumerable<DiscoveredNodeEntry> GetDistinctGroups(NodeFilterName nodeFilterName)
        {
            // Throws before the emptiness check if the filter name has no matching property.
            var property = GetNodeProperty(nodeFilterName);
            if (Nodes.Count > 0)
            {
                // Writes the sorted roles back into each entry, so every later reader of Roles
                // sees the sorted order.
                Nodes.ForEach(n => { n.Roles = n.SortRoles(); });

                // Keys are upper-cased, so values differing only in case merge, and the first node
                // of each group represents it. For example, "Cisco", "CISCO" and "Juniper" give
                // two groups headed by "Cisco" and "Juniper". A null property value throws on
                // ToString.
                return Nodes.GroupBy(p => property.GetValue(p, null).ToString().ToUpper()).Select(g => g.First()).OrderBy(
                    p => property.GetValue(p, null).ToString());
            }

            return Enumerable.Empty<DiscoveredNodeEntry>();
        }

        public List<UiNodeData> GetUiNodesByGroup(NodeFilterName nodeFilterName, string groupName)
        {
            var property = GetNodeProperty(nodeFilterName);
            if (Nodes.Count > 0)
            {
                Nodes.ForEach(n => { n.Roles = n.SortRoles(); });

                // Invariant case-insensitive equality matches the upper-cased keys returned by
                // GetDistinctGroups.
                var nodes =
                    Nodes.Where(
                            p => property.GetValue(p, null).ToString().Equals(groupName, StringComparison.InvariantCultureIgnoreCase)).
                        OrderBy(p => p.DisplayName);
                return ConvertToUiNodeData(nodes);
            }

            return new List<UiNodeData>();
        }

        public List<UiNodeData> GetUiNodesByRole(List<DiscoveredNodeEntry> nodes, NodeRole role)
        {
            if (nodes.Count > 0)
            {
                // Sorts roles in place on the passed list. Nodes with an empty role list are
                // skipped.
                nodes.ForEach(n => { n.Roles = n.SortRoles(); });

                // Only the first sorted role is compared, so a node sorted as [Router, Server] is
                // returned for Router and not for Server.
                var nodesOrderd =
                    nodes.Where(
                            p => p.Roles.Any() && p.Roles.First().Equals(role)).
                        OrderBy(p => p.DisplayName);
                return ConvertToUiNodeData(nodesOrderd);
            }

            return new List<UiNodeData>();
        }

        public List<UiNodeData> GetUiNodesByRole(NodeRole role)
        {
            return GetUiNodesByRole(Nodes, role);
        }

        public List<UiNodeData> GetUiNodesByIDs(List<int> nodeIDs)
        {
            // The result follows the order of `Nodes`, not `nodeIDs`, and unknown IDs are ignored.
            var nodes = Nodes.Where(n => nodeIDs.Contains(n.NodeID));
            return ConvertToUiNodeData(nodes);
        }

        public List<UiNodeData> GetUiNodesWithoutVlan()
        {
            // With an empty VlanMap, `All` is true, so every node is returned.
            var nodes = Nodes.Where(n => _mapData.VlanMap.All(v => v.NodeId != n.NodeID));
            return ConvertToUiNodeData(nodes);
        }

        public List<UiNodeData> GetUiNodesByGroupAndCustomProperty(string groupName, string customProperty)
        {
            // Name and value are compared with the default ordinal, case-sensitive equality; a
            // null Name or Value throws.
            var nodes = Nodes.Where(
                    x =>
                        x.CustomProperties.FirstOrDefault(n => n.Name.Equals(customProperty) && n.Value.Equals(groupName)) !=
                        null).
                OrderBy(p => p.DisplayName);

            return ConvertToUiNodeData(nodes);
        }

        public List<UiNodeData> GetUiNodesOfSubnet(Tuple<Subnet, List<int>> item)
        {
            var nodesOfSubnet = GetNodesOfSubnet(item);
            return ConvertToUiNodeData(nodesOfSubnet);
        }

        public List<UiNodeData> GetUiNodesOfUnknownSubnet(List<UiNodeData> nodesWithSubnet)
        {
            // Returns the complement, by NodeID, of the nodes already placed in subnets.
            var nodesWithoutSubnet = Nodes.Where(n => !nodesWithSubnet.Any(a => a.NodeEntry.NodeID.Equals(n.NodeID))).ToList();
            return ConvertToUiNodeData(nodesWithoutSubnet);
        }

        public List<UiNodeData> GetMultiShadowUiNodes()
        {
            // Counts edges touching the node at either end; a self-loop counts once.
            var shadowNodes = GetShadowNodes().Where(n => _mapData.Edges.Count(e => e.TargetNodeId.Equals(n.NodeID) || e.SourceNodeId.Equals(n.NodeID)) > 1);
            return ConvertToUiNodeData(shadowNodes);
        }

        public List<UiNodeData> GetSingleShadowUiNodes()
        {
            // Zero edges also qualifies, so this and GetMultiShadowUiNodes split GetShadowNodes
            // between them.
            var shadowNodes = GetShadowNodes().Where(n => _mapData.Edges.Count(e => e.TargetNodeId.Equals(n.NodeID) || e.SourceNodeId.Equals(n.NodeID)) <= 1);
            return ConvertToUiNodeData(shadowNodes);
        }

        public List<UiNodeData> GenerateNodesFoundInLastRescan()
        {
            var reScannedNodes = GetReScannedNewNodes();
            return ConvertToUiNodeData(reScannedNodes);
        }

        public List<MapData> GetAllMaps()
        {
            return new List<MapData> {_mapData};
        }

    #endregion

        private PropertyInfo GetNodeProperty(NodeFilterName nodeFilterName)
        {
            // Resolves the public property whose name exactly equals the enum member's name.
            var nodeProperty = typeof(DiscoveredNodeEntry).GetProperty(nodeFilterName.ToString());

            if (nodeProperty == null)
            {
                // A filter with no matching property surfaces as this exception, with the message
                // "property".
                throw new NullReferenceException("property");
            }

            return nodeProperty;
        }

        private readonly List<NodeRole> _networkRoleList = new List<NodeRole>
        {
            NodeRole.Router,
            NodeRole.Switch,
            NodeRole.Firewall,
            NodeRole.WirelessAP,
            NodeRole.None,
            NodeRole.LoadBalancer,
            NodeRole.WirelessController,
            NodeRole.Server
        };

        private List<NodeRole> GetAllNetworkRoles()
        {
            // Returns the live list, so changes made by a caller affect the network-node filter.
            return _networkRoleList;
        }
    }
}
