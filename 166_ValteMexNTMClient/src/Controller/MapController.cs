/*
 * Builds in-memory map models from a SQLite map database of discovered nodes, topology
 * connections, VLANs and interfaces, and carries layout state between those models and a Nevron
 * drawing document and view. Most methods that read or write the database open their own
 * SQLiteConnectionProvider, which gets its password from CredentialsCache, and dispose it before
 * returning; AddNeighbors and AddEdgesForNewNodes use a factory the caller supplies. Drawing
 * shapes are matched to nodes through the shape Name, which holds the node Id as an
 * invariant-culture string. The Hidden flag is the shared state between the steps:
 * AddMapStateToMapData marks nodes with no shape as hidden, and SaveMapState with
 * removeHiddenNodes deletes hidden objects from the database and then from the model.
 */
using Nevron.Diagram;
using Nevron.Diagram.Shapes;
using Nevron.Diagram.WinForm;
using Nevron.GraphicsCore;
using ValteMex.Logging;
using ValteMex.NTM.BusinessLayer;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.IconsLayout;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.MapModel.DAL;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.Strings;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace ValteMex.NTM.Client.Controller
{
    internal static partial class MapController
    {
        /// <summary>
        /// Single logger for the class; LoadStylesForMapData uses it to report a map that could not
        /// be read.
        /// </summary>
        private static readonly Log Log = new Log();

        /// <summary>
        /// Deletes hidden nodes and hidden Unknown-type connections from the database, then clears
        /// the user-edited flag on endpoint nodes that are left with no visible Unknown connection
        /// and have no stored original data. It reads the Hidden flags from mapData, so it must run
        /// before RemoveHiddenObjectsFromMapData removes those objects.
        /// </summary>
        private static void RemoveHiddenObjectsFromDb(MapData mapData)
        {
            var nodesToDelete = mapData.Nodes.Where(n => n.Hidden).ToList();
            // Only hidden edges of type Unknown are deleted here, through DeleteCustomConnection;
            // hidden edges of other types are only dropped from the in-memory model.
            var edgesToDelete = mapData.Edges.Where(n => n.Hidden && n.ConnectionType == ConnectionType.Unknown).ToList();

            // With nothing hidden, no database connection is opened.
            if (nodesToDelete.Count == 0 && edgesToDelete.Count == 0) return;

            var summarizedNodesToDelete = new List<NodeData>();

            using (var connectionProvider = new SQLiteConnectionProvider(mapData.MapPath, null, () => CredentialsCache.Instance.GetMapPassword(mapData.MapPath)))
            {
                var directAccessorFactory = new DirectDataAccessorsFactory();
                directAccessorFactory.Initialize(new DefaultStorage(connectionProvider));

                foreach (var nodeData in nodesToDelete)
                {
                    RemoveNodeFromDataBase(nodeData.Id, directAccessorFactory);
                }

                foreach (var edgeData in edgesToDelete)
                {
                    directAccessorFactory.GetDataAccessor<IConnectionsDataAccessor>().DeleteCustomConnection(new TopologyDataEntry
                    {
                        ConnectionType = edgeData.ConnectionType,
                        SourceNodeID = edgeData.SourceNodeId,
                        MappedNodeID = edgeData.TargetNodeId,
                    });

                    // Collects the endpoints of the deleted connection that were edited by the
                    // user and are not being deleted themselves. For example, deleting edge 3→8
                    // where node 8 is hidden and node 3 is user-edited adds only node 3.
                    summarizedNodesToDelete.AddRange(mapData.Nodes.Where(n =>
                    {
                        if (n.Id == edgeData.SourceNodeId || n.Id == edgeData.TargetNodeId)
                        {
                            if (n.DiscoveryResult.IsEditedByUser)
                            {
                                return !nodesToDelete.Any(d => n.Id == d.Id);
                            }
                        }
                        return false;
                    }));
                }

                // Returning here still disposes the connection, because the return is inside the
                // using block.
                if (summarizedNodesToDelete.Count == 0) return;

                foreach (var nodeData in summarizedNodesToDelete.Distinct())
                {
                    // The node keeps its user-edited flag while at least one visible Unknown edge
                    // still touches it, in either direction.
                    if (mapData.Edges.Where(edge => !edge.Hidden && edge.ConnectionType == ConnectionType.Unknown && (nodeData.Id == edge.SourceNodeId || nodeData.Id == edge.TargetNodeId)).ToList().Count <= 0)
                    {
                        // The flag is reset and the entry stored again only when the node has no
                        // original discovery record; nodes that have such a record are left as
                        // they are.
                        if (directAccessorFactory.GetDataAccessor<IDiscoveredNodesOriginalDataAccessor>().GetNodeDataById(nodeData.Id) == null)
                        {
                            nodeData.DiscoveryResult.IsEditedByUser = false;
                            directAccessorFactory.GetDataAccessor<IDiscoveredNodesDataAccessor>().StoreDiscoveredNodes(new List<DiscoveredNodeEntry> { nodeData.DiscoveryResult });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops every hidden node and every hidden edge of any connection type from the in-memory
        /// model.
        /// </summary>
        private static void RemoveHiddenObjectsFromMapData(MapData mapData)
        {
            mapData.Nodes.RemoveAll(n => n.Hidden);
            mapData.Edges.RemoveAll(n => n.Hidden);
        }

        /// <summary>
        /// Deletes everything stored for one node through the given factory, in the listed order,
        /// ending with the node record and its routing data. The factory's connection stays with
        /// the caller.
        /// </summary>
        private static void RemoveNodeFromDataBase(int nodeId, DirectDataAccessorsFactory factory)
        {
            factory.GetDataAccessor<ICdpDataAccessor>().DeleteByNodeId(nodeId);
            factory.GetDataAccessor<IIpAddressesDataAccessor>().DeleteByNodeId(nodeId);
            factory.GetDataAccessor<IBridgeDataAccessor>().DeleteByNodeId(nodeId);
            factory.GetDataAccessor<IArpCacheDataAccessor>().DeleteByNodeId(nodeId);
            factory.GetDataAccessor<ILldpDataAccessor>().DeleteByNodeId(nodeId);
            factory.GetDataAccessor<IVlanDataAccessor>().RemoveVlanDataByNode(nodeId);
            factory.GetDataAccessor<IMacDataAccessor>().DeleteByNodeId(nodeId);
            factory.GetDataAccessor<IPortToInterfaceMapDataAccessor>().DeleteByNodeId(nodeId);
            factory.GetDataAccessor<IStpDataAccessor>().DeleteByNodeId(nodeId);
            factory.GetDataAccessor<IVimDataAccessor>().RemoveByNodeId(nodeId);
            factory.GetDataAccessor<IDiscoveredPollersDataAccessor>().DeleteDiscoveredPollerByNodeId(nodeId);
            factory.GetDataAccessor<IDiscoveredVolumesDataAccessor>().DeleteDiscoveredVolumesByNodeId(nodeId);
            factory.GetDataAccessor<IDiscoveredInterfacesDataAccessor>().DeleteDiscoveredInterfaceByNodeId(nodeId);
            factory.GetDataAccessor<IConnectionsDataAccessor>().DeleteTopologyDataForNode(nodeId);
            factory.GetDataAccessor<IDiscoveredNodesDataAccessor>().RemoveNodeById(nodeId);
            factory.GetDataAccessor<IRoutingDataAccessor>().RemoveRoutingDataForDevice(nodeId);
        }

        /// <summary>
        /// Builds the map with the given id, 1 by default, and returns it together with all
        /// discovered nodes read from the database.
        /// </summary>
        public static MapData GenerateMapData(string mapPath, out List<DiscoveredNodeEntry> discoveredNodes, int id = 1, bool isScheduled = false)
        {
            return GenerateNewMapDatas(mapPath, out discoveredNodes, isScheduled, id).FirstOrDefault();
        }

        /// <summary>
        /// Same as the overload above, but discards the discovered node list.
        /// </summary>
        public static MapData GenerateMapData(string mapPath, int id = 1, bool isScheduled = false)
        {
            return GenerateNewMapDatas(mapPath, out _, isScheduled, id).FirstOrDefault();
        }

        /// <summary>
        /// Reads all source data in one connection, then builds one MapData for each stored map.
        /// When id is given, it builds only that map and returns a single-element list.
        /// </summary>
        public static List<MapData> GenerateNewMapDatas(string mapPath, out List<DiscoveredNodeEntry> discoveredNodes, bool isScheduled = false, int? id = null)
        {
            IList<TopologyDataEntry> topologyData;
            IList<StoredDiscoveredInterface> interfaceData;

            List<MapData> maps;
            Guid maxProfileId;
            List<VlanEntry> vlanData;

            // Only this connection passes the DBScriptLocation app setting; the other connections
            // in this class pass null.
            using (var connectionProvider = new SQLiteConnectionProvider(mapPath, ConfigurationManager.AppSettings["DBScriptLocation"], () => CredentialsCache.Instance.GetMapPassword(mapPath)))
            {
                var directAccessorFactory = new DirectDataAccessorsFactory();
                var defaultStorage = new DefaultStorage(connectionProvider);
                directAccessorFactory.Initialize(defaultStorage);

                var discoveredNodeAccessor = directAccessorFactory.GetDataAccessor<IDiscoveredNodesDataAccessor>();
                discoveredNodes = discoveredNodeAccessor.GetAllNodes();
                topologyData = directAccessorFactory.GetDataAccessor<IConnectionsDataAccessor>().GetAllTopologyData();
                // Takes the Id of the first profile returned; First throws when the database has
                // no profiles.
                maxProfileId = directAccessorFactory.GetDataAccessor<IJobProfileDataAccessor>().GetProfiles().First().Id;
                vlanData = directAccessorFactory.GetDataAccessor<IVlanDataAccessor>().GetAllVlanEntries();
                interfaceData = directAccessorFactory.GetDataAccessor<IDiscoveredInterfacesDataAccessor>().GetAllInterfaces();

                // The connection is closed after this block, so every load must happen here; the
                // GenerateMapData calls below work only on the lists already in memory.
                maps = id != null ? new List<MapData>() { new MapDataDAL(connectionProvider).LoadMapData(id.Value) } : new MapDataDAL(connectionProvider).LoadAllMapData(false);
            }

            var result = new List<MapData>();
            // Without an id, one map is built per stored map.
            if (id == null)
            {
                if (maps.Any())
                {
                    foreach (var map in maps)
                    {
                        result.Add(GenerateMapData(mapPath, maxProfileId, discoveredNodes, topologyData, vlanData, interfaceData, map, isScheduled));
                    }
                }
                else
                {
                    // When there are no stored maps, a single map is still built, with a null
                    // stored map and isScheduled forced to false.
                    result.Add(GenerateMapData(mapPath, maxProfileId, discoveredNodes, topologyData, vlanData, interfaceData, null, false));
                }

                return result;
            }
            else
            {
                // With an id, the list holds exactly one map, built from whatever LoadMapData
                // returned for that id.
                return new List<MapData>()
                {
                    GenerateMapData(mapPath, maxProfileId, discoveredNodes, topologyData, vlanData, interfaceData, maps.FirstOrDefault(), isScheduled)
                };
            }
        }

        /// <summary>
        /// Generates a list of all map data objects.
        /// </summary>
        /// <param name="mapPath">The path to the map file.</param>
        /// <param name="discoveredNodes">The discovered nodes read from the map file.</param>
        /// <param name="isScheduled">If the discovery is a scheduled discovery.</param>
        /// <returns>Map data objects.</returns>
        public static List<MapData> GenerateAllMapData(string mapPath, out List<DiscoveredNodeEntry> discoveredNodes, bool isScheduled = false)
        {
            return GenerateNewMapDatas(mapPath, out discoveredNodes, isScheduled);
        }

        /// <summary>
        /// Adds neighbor nodes and their connections to the map. It also appends to the caller's
        /// nodeData and edges lists, so after the call those lists hold both the old and the new
        /// entries.
        /// </summary>
        public static void AddNeighbors(MapData mapData, DirectDataAccessorsFactory factory, List<NodeData> nodeData, List<EdgeData> edges, List<DiscoveredNodeEntry> neighbors)
        {
            foreach (var discoveredNodeEntry in neighbors)
            {
                // Neighbors already in the map are only made visible again; the NodeID filter
                // below keeps them from being added a second time.
                var existingNode = mapData.Nodes.FirstOrDefault(x => x.Id == discoveredNodeEntry.NodeID);
                if (existingNode != null)
                {
                    existingNode.Hidden = false;
                }
            }

            // ConvertToNodeData opens a separate connection to the same map file, not the one
            // behind factory.
            var neighborNodeData = ConvertToNodeData(neighbors, mapData.MapPath);
            nodeData.AddRange(neighborNodeData);

            // Every entry in nodeData is checked, including entries the caller passed in. An entry
            // is added only when its NodeID is not in the map yet.
            var neighborsToAdd = nodeData.Where(x => mapData.Nodes.FirstOrDefault(n => n.DiscoveryResult.NodeID == x.DiscoveryResult.NodeID) == null).ToList();
            mapData.Nodes.AddRange(neighborsToAdd);

            // Asks for connections between all map nodes, which now include the added neighbors,
            // and the neighbor ids.
            var neighborEdgeData = factory.GetDataAccessor<IConnectionsDataAccessor>().GetTopologyDataForNodes(mapData.Nodes.Select(x => x.DiscoveryResult.NodeID).ToList(), neighbors.Select(x => x.NodeID).ToList());
            var id = mapData.Edges.Count == 0 ? 1 : mapData.Edges.Max(x => x.Id) + 1;
            edges.AddRange(ConvertToEdgeData(neighborEdgeData, mapData.Nodes, id));
            // The whole edges list is appended, so any entries the caller put in it before the
            // call go into the map as well.
            mapData.Edges.AddRange(edges);
        }

        /// <summary>
        /// Loads connections between the current map nodes and the new nodes, appends them to the
        /// map and returns only the appended edges. The new nodes must already be in mapData.Nodes,
        /// because ConvertToEdgeData drops any connection whose endpoint it cannot find there.
        /// </summary>
        public static List<EdgeData> AddEdgesForNewNodes(MapData mapData, List<NodeData> newNodes, DirectDataAccessorsFactory factory)
        {
            var edgesToAdd = new List<EdgeData>();

            var connectionsAccessor = factory.GetDataAccessor<IConnectionsDataAccessor>();

            var nodeIds = mapData.Nodes.Select(node => node.DiscoveryResult.NodeID).ToList();
            var newNodeIds = newNodes.Select(node => node.DiscoveryResult.NodeID).ToList();

            // The first list is every node in the map and the second is only the new node ids.
            var topoData = connectionsAccessor.GetTopologyDataForNodes(nodeIds, newNodeIds).ToList();

            var id = mapData.Edges.Count == 0 ? 1 : mapData.Edges.Max(x => x.Id) + 1;
            edgesToAdd.AddRange(ConvertToEdgeData(topoData, mapData.Nodes, id));
            mapData.Edges.AddRange(edgesToAdd);
            return edgesToAdd;
        }

        /// <summary>
        /// Returns the raw connection entries for the new node ids without changing mapData.
        /// </summary>
        public static List<TopologyDataEntry> AddEdgesForNewNodes(MapData mapData, List<int> newNodeIds, DirectDataAccessorsFactory factory)
        {
            var connectionsAccessor = factory.GetDataAccessor<IConnectionsDataAccessor>();

            var nodeIds = mapData.Nodes.Select(node => node.DiscoveryResult.NodeID).ToList();

            return connectionsAccessor
                .GetTopologyDataForNodes(nodeIds, newNodeIds)
                .ToList();
        }

        /// <summary>
        /// Turns connection entries into edges and resolves both endpoints by NodeData Id. Each
        /// edge keeps the Id of its connection entry.
        /// </summary>
        private static List<EdgeData> ConvertToEdgeData(List<TopologyDataEntry> topoData, List<NodeData> nodeData, int newId)
        {
            var result = new List<EdgeData>();

            foreach (var data in topoData)
            {
                var edgeData = new EdgeData
                {
                    Id = data.Id,
                    SourceNodeId = data.SourceNodeID,
                    TargetNodeId = data.MappedNodeID,
                    SourceNode = nodeData.FirstOrDefault(t => t.Id == data.SourceNodeID),
                    TargetNode = nodeData.FirstOrDefault(t => t.Id == data.MappedNodeID),
                    SourceInterfaceId = data.SourceInterfaceID,
                    TargetInterfaceId = data.MappedInterfaceID,
                    PortId = data.PortId,
                    ConnectionType = data.ConnectionType,
                    BaseSubnet = data.BaseSubnet,
                };

                // An entry is skipped when either endpoint is not in nodeData. For example, a
                // connection 5→9 with no node 9 produces no edge.
                if (edgeData.SourceNode != null && edgeData.TargetNode != null)
                {
                    result.Add(edgeData);
                    newId++;
                }
            }
            
            return result;
        }

        /// <summary>
        /// Wraps each discovered node entry in a NodeData with a default label, normalizes the
        /// entry's text fields, attaches its child interfaces and fills in its secondary IP
        /// addresses. All of this is read through one connection that is opened and closed here.
        /// </summary>
        public static List<NodeData> ConvertToNodeData(List<DiscoveredNodeEntry> discoveredNodes, string mapPath)
        {
            var nodes = new List<NodeData>();

            using (var connectionProvider = new SQLiteConnectionProvider(mapPath, null, () => CredentialsCache.Instance.GetMapPassword(mapPath)))
            {

                var directAccessorFactory = new DirectDataAccessorsFactory();
                var defaultStorage = new DefaultStorage(connectionProvider);
                directAccessorFactory.Initialize(defaultStorage);

                // Loads every stored address once and groups it by node, so nothing is queried per
                // node for addresses. The loopback filter is an exact string match against the two
                // literals.
                var allIpv4And6Addresses = directAccessorFactory.GetDataAccessor<IIpAddressesDataAccessor>().FetchAll()
                    .Where(i => !i.IPAddress.Equals("127.0.0.1") && !i.IPAddress.Equals("::1"))
                    .GroupBy(n => n.NodeId, n => n.IPAddress);

                var defaultInterfaces = directAccessorFactory.GetDataAccessor<IDiscoveredInterfacesDataAccessor>();

                foreach (var node in discoveredNodes)
                {
                    var nodeData = new NodeData
                    {
                        Id = node.NodeID,
                        DiscoveryResult = node,
                        Label = GetDefaultLabelData()
                    };

                    // A null location becomes an empty string; other values are trimmed.
                    nodeData.DiscoveryResult.Location = node.Location == null ? string.Empty : node.Location.Trim();

                    // Empty or null values fall back to resource strings, and an empty icon falls
                    // back to the file name Unknown.gif.
                    nodeData.DiscoveryResult.Vendor = string.IsNullOrEmpty(node.Vendor) ? Resources.LSLIBCODE_OI0_2 : node.Vendor.Trim();
                    nodeData.DiscoveryResult.VendorIcon = string.IsNullOrEmpty(node.VendorIcon) ? "Unknown.gif" : node.VendorIcon.Trim();
                    nodeData.DiscoveryResult.MachineType = string.IsNullOrEmpty(node.MachineType) ? Resources.LSLIBCODE_OI0_3 : node.MachineType.Trim();

                    var interfacesForNode = (defaultInterfaces.GetChildInterfacesForNode(node.NodeID));

                    nodeData.Interfaces = new List<InterfaceData>();
                    foreach (var discoveredInterface in interfacesForNode)
                    {
                        nodeData.Interfaces.Add(new InterfaceData { Id = discoveredInterface.DiscoveredInterfaceId, DiscoveredInterface = discoveredInterface });
                    }

                    // When a node has no stored addresses, its existing IPAddresses value is left
                    // unchanged.
                    var ipAddresses = allIpv4And6Addresses.FirstOrDefault(n => n.Key == node.NodeID);
                    if (ipAddresses != null)
                    {
                        // Leaves out the primary IP. For example, with stored addresses A, B and
                        // primary A, the list becomes [B].
                        nodeData.DiscoveryResult.IPAddresses = ipAddresses.Where(n => !n.Equals(node.IP)).ToList();
                    }

                    nodes.Add(nodeData);
                }
            }

            return nodes;
        }

        /// <summary>
        /// Copies the document size, the view scroll and zoom, the background image and the shape
        /// positions into mapData. nView is used without a null check.
        /// </summary>
        public static void AddMapStateToMapData(NDrawingDocument nDrawingDocument, MapData mapData, NDrawingView nView)
        {
            if (nDrawingDocument == null || mapData == null)
            {
                throw new ArgumentException("One or more method parameters is null.");
            }

            // The document width is stored in the MapStyle field named Weight, and
            // AddMapStateToDrawingDocument reads it back from there.
            mapData.MapStyle = new MapStyle
            {
                Resolution = nDrawingDocument.Resolution,
                Height = nDrawingDocument.Height,
                Weight = nDrawingDocument.Width,
                ViewportOrigin = nView.ViewportOrigin.ToPointF(),
                NDrawingViewScaleX = nView.ScaleX,
                NDrawingViewScaleY = nView.ScaleY,
            };

            var image = nDrawingDocument.BackgroundStyle.FillStyle as NImageFillStyle;

            // Existing backgrounds are cleared first, so a document with a non-image fill ends up
            // with no background.
            mapData.Backgrounds.Clear();

            if (image != null)
            {
                mapData.Backgrounds.Add(new Background
                {
                    BackgroundImage = ImageConverterHelper.ImageToBase64(image.Bitmap),
                    Layout = image.TextureMappingStyle.MapLayout.ToString()
                });
            }

            // Only 2D shapes that are NRectangleShape count as nodes.
            var mapNodes = nDrawingDocument.ActiveLayer.Children(Nevron.Diagram.Filters.NFilters.Shape2D).OfType<NRectangleShape>().ToList();

            // Positions are stored relative to the document center. Any node without a matching
            // shape is marked Hidden at this step.
            CopyStylesFromMapNodesToNodesData(mapNodes, mapData.Nodes, nDrawingDocument.Center);

            var mapEdges = nDrawingDocument.ActiveLayer.Children(Nevron.Diagram.Filters.NFilters.Shape1D).OfType<NPathShape>().ToList();

            CopyStylesFromMapEdgesToEdgesData(mapNodes, mapEdges, mapData.Edges);
        }

        /// <summary>
        /// Restores the document size, the view zoom and scroll, and the background from mapData.
        /// The document center is reset to the origin.
        /// </summary>
        public static void AddMapStateToDrawingDocument(MapData mapData, NDrawingDocument nDrawingDocument, NDrawingView view)
        {
            if (nDrawingDocument == null || mapData == null)
            {
                throw new ArgumentException("One or more method parameters is null.");
            }

            nDrawingDocument.Resolution = mapData.MapStyle.Resolution;
            nDrawingDocument.Height = mapData.MapStyle.Height;
            nDrawingDocument.Width = mapData.MapStyle.Weight;
            nDrawingDocument.Center = new NPointF(0f, 0f);

            // A zero ScaleX is taken to mean no view state was stored, so the view keeps its
            // current scale and origin.
            if (mapData.MapStyle.NDrawingViewScaleX != 0f)
            {
                view.ScaleX = mapData.MapStyle.NDrawingViewScaleX;
                view.ScaleY = mapData.MapStyle.NDrawingViewScaleY;
                view.ViewportOrigin = new NPointF(mapData.MapStyle.ViewportOrigin);
            }

            SetBackground(mapData, nDrawingDocument);
        }

        /// <summary>
        /// Applies only the first stored background. With no stored background, the document's
        /// current fill stays in place.
        /// </summary>
        public static void SetBackground(MapData mapData, NDrawingDocument nDrawingDocument)
        {
            
            var background = mapData.Backgrounds.FirstOrDefault();

            if (background != null)
            {
                var backgroundStyle = nDrawingDocument.BackgroundStyle;
                var fillBack = new NImageFillStyle(ImageConverterHelper.Base64ToImage(background.BackgroundImage));
                // A layout string equal to the Fit name gives Fit; any other value, including
                // null, gives Tile.
                fillBack.TextureMappingStyle = new NTextureMappingStyle
                {
                    MapLayout = (background.Layout == MapLayout.Fit.ToString())
                            ? MapLayout.Fit
                            : MapLayout.Tile
                };
                backgroundStyle.FillStyle = fillBack;
            }
        }

        /// <summary>
        /// Writes mapData to the map database. When removeHiddenNodes is set, hidden objects are
        /// first deleted from the database and then from the model, so the stored map no longer
        /// contains them.
        /// </summary>
        public static void SaveMapState(MapData mapData, bool removeHiddenNodes = false)
        {
            using (var connection = new SQLiteConnectionProvider(mapData.MapPath, null, () => CredentialsCache.Instance.GetMapPassword(mapData.MapPath)))
            {
                var accessor = new MapDataDAL(connection);
                // The database pass must come first, because it finds its targets through the
                // Hidden flags that the next call removes. RemoveHiddenObjectsFromDb opens a
                // second connection while this one is still open.
                if (removeHiddenNodes)
                {
                    RemoveHiddenObjectsFromDb(mapData);
                    RemoveHiddenObjectsFromMapData(mapData);
                }

                accessor.StoreMapData(mapData);
            }
        }

        /// <summary>
        /// Overlays the stored styles onto an already generated map: backgrounds, map style,
        /// sidebar state, node labels, styles and sizes, and edge styles. The reference itself is
        /// never replaced; only members of mapData change.
        /// </summary>
        public static void LoadStylesForMapData(ref MapData mapData)
        {
            var path = mapData.MapPath;
            MapData map;
            using (var connection = new SQLiteConnectionProvider(path, null, () => CredentialsCache.Instance.GetMapPassword(path)))
            {
                var accessor = new MapDataDAL(connection);
                try
                {
                    // Any failure while loading is logged as a warning, and mapData is then left
                    // completely unchanged.
                    map = accessor.LoadMapData(mapData.ID);
                }
                catch (Exception e)
                {
                    Log.Warn("Could not retrieve map data", e);
                    map = null;
                }
            }

            if (map == null) return;

            mapData.Backgrounds = map.Backgrounds;
            mapData.MapStyle = map.MapStyle;
            // A missing sidebar state is replaced by a new default instance.
            mapData.SidebarState = map.SidebarState ?? new SidebarState();

            foreach (var sNode in map.Nodes)
            {
                var mapNode = mapData.Nodes.FirstOrDefault(n => n.Id == sNode.Id);
                if (mapNode != null)
                {
                    mapNode.Label = sNode.Label ?? GetDefaultLabelData();
                    mapNode.Style = sNode.Style;
                    // An empty stored size means no size was saved, so the default icon size is
                    // used.
                    mapNode.Size = sNode.Size == new SizeF() ? ImageHelper.DefaultIconSize : sNode.Size;
                }
            }

            // Nodes that have no stored counterpart still get a default label.
            foreach (var node in mapData.Nodes)
            {
                if (node.Label == null)
                {
                    node.Label = GetDefaultLabelData();
                }
            }

            // Keeps the first stored edge for each directed source/target pair. Stored 3→7 and 7→3
            // are separate keys.
            var uniqueEdges = map.Edges.GroupBy(e => string.Format("{0}_{1}", e.SourceNodeId, e.TargetNodeId)).Select(e => e.First()).ToArray();
            for (var slc = 0; slc < uniqueEdges.Length; slc++)
            {
                var sEdge = uniqueEdges[slc];
                // A stored style is applied to the map edges in both directions. For example,
                // stored 3→7 styles both 3→7 and 7→3; if stored 7→3 appears later in the list, its
                // style overwrites that pair.
                foreach (var edge in mapData.Edges.Where(n => (n.SourceNodeId == sEdge.SourceNodeId && n.TargetNodeId == sEdge.TargetNodeId) || (n.SourceNodeId == sEdge.TargetNodeId && n.TargetNodeId == sEdge.SourceNodeId)))
                {
                    edge.Style = sEdge.Style;
                }
            }
        }

        /// <summary>
        /// A new label with a zero offset is created on every call, so nodes never share one label
        /// object.
        /// </summary>
        private static LabelData GetDefaultLabelData()
        {
            return new LabelData { Offset = new PointF(0, 0) };
        }

        /// <summary>
        /// Stores each node's shape position relative to difference, and marks nodes that have no
        /// shape as Hidden.
        /// </summary>
        private static void CopyStylesFromMapNodesToNodesData(List<NRectangleShape> mapNodes, IEnumerable<NodeData> nodes, NPointF difference)
        {
            if (mapNodes == null || nodes == null)
            {
                throw new ArgumentException("One or more method parameters is null.");
            }

            foreach (var node in nodes)
            {
                // Shapes are matched by Name against the node Id formatted with the invariant
                // culture.
                var mapNode = mapNodes.FirstOrDefault(n => n.Name == node.Id.ToString(CultureInfo.InvariantCulture));
                if (mapNode != null)
                {
                    CopyStylesFromMapNodeToNodeData(mapNode, node, difference);
                }
                else
                {
                    // This Hidden flag is what SaveMapState later uses to delete the node when
                    // removeHiddenNodes is set.
                    node.Hidden = true;
                }
            }
        }

        /// <summary>
        /// For each distinct directed source/target pair, finds the path shapes attached to both
        /// endpoint shapes and records their type on the first edge of that pair. The other edges
        /// with the same pair are not updated.
        /// </summary>
        public static void CopyStylesFromMapEdgesToEdgesData(List<NRectangleShape> mapNodes, List<NPathShape> mapEdges, IEnumerable<EdgeData> edges)
        {
            if (mapEdges == null || edges == null)
            {
                throw new ArgumentException("One or more method parameters is null.");
            }

            // Pairs whose source or target shape is missing are skipped.
            foreach (var data in edges.GroupBy(e => $"{e.SourceNodeId}_{e.TargetNodeId}").Select(e => e.First()).ToList())
            {
                var sorceNodeId = data.SourceNodeId.ToString(CultureInfo.InvariantCulture);
                var sourceNode = mapNodes.FirstOrDefault(x => x.Name == sorceNodeId);
                if (sourceNode != null)
                {
                    var targetNodeId = data.TargetNodeId.ToString(CultureInfo.InvariantCulture);
                    var targetNode = mapNodes.FirstOrDefault(x => x.Name == targetNodeId);
                    if (targetNode != null)
                    {
                        var sourceEdges = GetConnectedShapes(sourceNode);
                        var targetEdges = GetConnectedShapes(targetNode);

                        // Intersect keeps the shapes connected to both nodes, each one once.
                        var matchesEdgeList = sourceEdges.Intersect(targetEdges);

                        foreach (var edge in matchesEdgeList)
                        {
                            CopyStyleFromMapEdgeToEdgeData(edge, data);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the shapes plugged into the node's bounds ports through either their start plug
        /// or their end plug. A shape that is attached at both ends appears twice.
        /// </summary>
        private static List<NPathShape> GetConnectedShapes(NRectangleShape node)
        {
            var edges = new List<NPathShape>();
            foreach (var port in node.Ports.Children(Nevron.Diagram.Filters.NFilters.TypeNPort).OfType<NBoundsPort>().ToList())
            {
                if (port.Plugs != null)
                {
                    // Plugs that are neither a start plug nor an end plug are ignored.
                    foreach (object plug in port.Plugs)
                    {
                        NStartPlug pStart = plug as NStartPlug;
                        if (pStart != null)
                        {
                            edges.Add(pStart.Shape as NPathShape);
                        }
                        else
                        {
                            NEndPlug pEnd = plug as NEndPlug;
                            if (pEnd != null)
                            {
                                edges.Add(pEnd.Shape as NPathShape);
                            }
                        }
                    }
                }
            }

            return edges;
        }

        /// <summary>
        /// Example: a shape centered at (100, 50) with difference (40, 20) gives the location (60,
        /// 30).
        /// </summary>
        private static void CopyStylesFromMapNodeToNodeData(NRectangleShape mapNode, NodeData node, NPointF difference)
        {
            node.Style.Location = new PointF(mapNode.Center.X - difference.X, mapNode.Center.Y - difference.Y);
        }

        /// <summary>
        /// Only the full runtime type name of the shape is copied into the edge style.
        /// </summary>
        private static void CopyStyleFromMapEdgeToEdgeData(NPathShape mapEdge, EdgeData edge)
        {
            edge.Style.Type = mapEdge.GetType().ToString();
        }
    }
}
