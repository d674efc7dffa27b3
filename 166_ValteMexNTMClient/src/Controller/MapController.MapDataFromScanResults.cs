using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.Controller
{
    internal static partial class MapController
    {
        /// <summary>
        /// One map of a map file built from the file's discovery results: the stored map's own
        /// nodes (every discovered node when it stores none), their interfaces (from the given
        /// list when there is one), the links between them and the VLANs; the stored map's
        /// hidden and masked marks are kept.
        /// </summary>
        public static MapData GenerateMapData(string mapPath, Guid profileId, List<DiscoveredNodeEntry> discoveredNodes,
            IList<TopologyDataEntry> topologyData, List<VlanEntry> vlanData, IList<StoredDiscoveredInterface> interfaceData,
            MapData map = null, bool isScheduled = false)
        {
            var mapData = map ?? new MapData();
            mapData.MapPath = mapPath;
            mapData.DiscoveryProfileId = profileId;
            mapData.VlanMap = vlanData ?? new List<VlanEntry>();
            // A stored map is read without its constructor; its edge filters are built anew.
            mapData.FiltersManager = mapData.FiltersManager ?? new ValteMex.NTM.Data.Filters.FiltersManager();

            var storedNodes = map?.Nodes?.ToDictionary(n => n.Id) ?? new Dictionary<int, NodeData>();
            var nodesOnMap = (discoveredNodes ?? new List<DiscoveredNodeEntry>())
                .Where(n => storedNodes.Count == 0 || storedNodes.ContainsKey(n.NodeID))
                .ToList();

            var nodes = ConvertToNodeData(nodesOnMap, mapPath);
            foreach (var node in nodes)
            {
                NodeData stored;
                if (storedNodes.TryGetValue(node.Id, out stored))
                {
                    node.Hidden = stored.Hidden;
                    node.Masked = stored.Masked;
                    node.IsSummarized = stored.IsSummarized;
                }
                if (interfaceData != null && interfaceData.Count > 0)
                {
                    node.Interfaces = interfaceData.Where(i => i.DiscoveredNodeId == node.Id)
                        .Select(i => new InterfaceData { Id = i.DiscoveredInterfaceId, DiscoveredInterface = i })
                        .ToList();
                }
            }

            mapData.Nodes = new NodeDataList();
            mapData.Nodes.AddRange(nodes);
            mapData.Edges = new EdgeDataList();
            mapData.Edges.AddRange(ConvertToEdgeData((topologyData ?? new List<TopologyDataEntry>()).ToList(), nodes, 1));
            return mapData;
        }
    }
}
