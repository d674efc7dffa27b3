/*
 * Shows leaf devices on a Nevron diagram map as a summary panel instead of as separate shapes.
 * Edges are scanned for nodes that link to only one neighbour, which gives a map from owner node
 * id to the nodes attached to it. That map is then narrowed to `NodeData` lists, and those nodes
 * are grouped under role roots as items for a `MapEndPoint` control. The control is hosted under
 * the owner's rectangle shape and joined to it by a line that ends in a rotated triangle. The
 * owner's `NodeShapeTag` holds the panel and the line, and `RemoveSummaryControl` reads both from
 * there to undo the placement. The triangle's `Tag` stores its current rotation angle between
 * repositionings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Nevron.Diagram;
using Nevron.GraphicsCore;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.IconsLayout;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Client.NevronForm.DragAndDrop;
using ValteMex.NTM.Client.NevronForm.DragAndDrop.Interfaces;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.UserControls.MapEndPoint
{
    public static partial class MapEndPointHelper
    {
        /// <summary>
        /// Vertical gap between the bottom of the owner shape and a newly placed panel that has no
        /// stored position.
        /// </summary>
        private const float DefaultOffset = 40;
        /// <summary>
        /// Size of the triangle that marks where the connector meets the panel; the candidate
        /// positions in `SetConnectorEndPointPosition` are offset by these values.
        /// </summary>
        private const float TriangleHeight = 15;
        private const float TriangleWidth = 30;

        /// <summary>
        /// Maximum number of display-name characters shown before the name is shortened, read from
        /// configuration with 22 passed as the default.
        /// </summary>
        private static readonly int NtmMapNodeNameLength = ConfigReader.ReadConfiguration(
            "NTMMapNodeNameLength", int.Parse, 22);

        /// <summary>
        /// Joins the three padded columns (name, host, IP) with no separator.
        /// </summary>
        private const string Format = "{0}{1}{2}";

        /// <summary>
        /// Groups the nodes under root items for their primary role.
        /// </summary>
        /// <param name="nodes"></param>
        public static List<MapEndPointNodeItem> GetNodesWithRoleRoots(List<NodeData> nodes)
        {
            // One root item per distinct primary role, in the order each role is first met, with
            // each node added as a child of its role's root.
            var items = new List<MapEndPointNodeItem>();

            // Nodes without a discovery result are skipped entirely.
            foreach (var node in nodes.Where(i => i.DiscoveryResult != null))
            {
                // Writes the first sorted role back onto the node's discovery result, so the input
                // node is changed and later calls see this role as its primary role.
                if (!node.DiscoveryResult.PrimaryRole.HasValue)
                {
                    node.DiscoveryResult.PrimaryRole = node.DiscoveryResult.SortRoles().FirstOrDefault();
                }

                // Roots carry their role in `Tag`, and matching is done on that nullable role
                // value.
                var roleRoot = items.FirstOrDefault(i => (i.Tag as NodeRole?) == node.DiscoveryResult.PrimaryRole);

                if (roleRoot == null)
                {
                    // The localized role text is used both as the root's visible name and as the
                    // key of its icon pair.
                    var text = I18nHelper.GetEnumText(node.DiscoveryResult.PrimaryRole.Value, Resources.ResourceManager);

                    roleRoot = new MapEndPointNodeItem(node.DiscoveryResult.PrimaryRole)
                    {
                        Icon = new KeyValuePair<string, Image>(text, IconManager.Instance.GetIcon(node.DiscoveryResult.PrimaryRole.Value)),
                        NodeName = text
                    };

                    items.Add(roleRoot);
                }

                // Each node becomes a child of its role root, with the three-column text and the
                // vendor icon keyed by the vendor name.
                roleRoot.Nodes.Add(new MapEndPointNodeItem(node)
                {
                    Text = GetTextForMapEndPointNodeItem(node),
                    Icon = new KeyValuePair<string, Image>(node.DiscoveryResult.Vendor, IconHelper.GetVendorIcon(node.DiscoveryResult.VendorIcon))
                });
            }

            return items;
        }

        /// <summary>
        /// Gets a list of endpoints. An endpoint is a node connected only to one other node. The element of the list consists of
        /// a node and its endpoints.
        /// </summary>
        /// <param name="edges"></param>
        /// <param name="nodes"></param>
        public static Dictionary<int,List<DiscoveredNodeEntry>> GetMapEndPoints(
            List<EdgeData> edges,
            List<DiscoveredNodeEntry> nodes)
        {
            // Key is the owner (target) node id; the value lists the nodes (sources) attached to
            // it.
            var endPoints = new Dictionary<int,List<DiscoveredNodeEntry>>();
            foreach (var nodeEntry in nodes)
            {
                // All edges that touch this node in either direction.
                var nodeEdges = edges.Where(i => i.SourceNodeId == nodeEntry.NodeID || i.TargetNodeId == nodeEntry.NodeID).ToList();
                var edge = nodeEdges.FirstOrDefault();
                // The node qualifies only if it has at least one edge and every edge joins the
                // same pair in either direction. For example, edges (5,9) and (9,5) make node 5 a
                // candidate with neighbour 9, but edges (5,9) and (5,7) do not.
                if (
                    edge != null
                    &&
                    nodeEdges.All(i => (i.SourceNodeId == edge.SourceNodeId && i.TargetNodeId == edge.TargetNodeId)
                        || i.SourceNodeId == edge.TargetNodeId && i.TargetNodeId == edge.SourceNodeId))
                {
                    // The neighbour must also be in `nodes`; if it is not, the pair is skipped.
                    var connectedNode = nodes.FirstOrDefault(i => i.NodeID == (edge.SourceNodeId == nodeEntry.NodeID ? edge.TargetNodeId : edge.SourceNodeId));
                    if (connectedNode != null)
                    {
                        // Both flags come from `RoleHelper.CanBeEndPoint` on each node's first
                        // sorted role, and the pair is considered only if at least one of them is
                        // true.
                        var isConnectedNodeSwitch = RoleHelper.CanBeEndPoint(connectedNode.SortRoles().FirstOrDefault());
                        var isNodeEntrySwitch = RoleHelper.CanBeEndPoint(nodeEntry.SortRoles().FirstOrDefault());

                        if (isConnectedNodeSwitch || isNodeEntrySwitch)
                        {
                            DiscoveredNodeEntry target;
                            DiscoveredNodeEntry source;
                            // Exactly one flag is true here, so its owner decides which side is
                            // the attached node.
                            if (!isNodeEntrySwitch || !isConnectedNodeSwitch)
                            {
                                // The neighbour has the flag, so it becomes the attached node with
                                // this node as owner, but only if the neighbour links to no other
                                // node.
                                if (RoleHelper.CanBeEndPoint(connectedNode.SortRoles().FirstOrDefault()))
                                {
                                    if (edges.Any(edge1 => edge1.SourceNodeId == connectedNode.NodeID && edge1.TargetNodeId != nodeEntry.NodeID || edge1.TargetNodeId == connectedNode.NodeID && edge1.SourceNodeId != nodeEntry.NodeID))
                                    {
                                        continue;
                                    }
                                    target = nodeEntry;
                                    source = connectedNode;
                                }
                                else
                                {
                                    // This node has the flag, so it is attached to its neighbour.
                                    target = connectedNode;
                                    source = nodeEntry;
                                }
                            }
                            else
                            {
                                // Both flags are true. This node is attached only when the
                                // neighbour has other links, so an isolated pair of two flagged
                                // nodes produces no entry from either side.
                                if (!edges.Any(edge1 => edge1.SourceNodeId == connectedNode.NodeID && edge1.TargetNodeId != nodeEntry.NodeID || edge1.TargetNodeId == connectedNode.NodeID && edge1.SourceNodeId != nodeEntry.NodeID))
                                {
                                    continue;
                                }
                                target = connectedNode;
                                source = nodeEntry;
                            }

                            // The same pair can be reached from both ends. For example, flagged
                            // neighbour 9 linked only to unflagged node 5 gives owner 5, source 9
                            // when 5 is visited, and the same result again when 9 is visited. The
                            // `Contains` check keeps the source listed once.
                            if (endPoints.ContainsKey(target.NodeID))
                            {
                                if (!endPoints[target.NodeID].Contains(source))
                                {
                                    endPoints[target.NodeID].Add(source);
                                }
                            }
                            else
                            {
                                endPoints[target.NodeID] = new List<DiscoveredNodeEntry> { source };
                            }
                        }
                    }
                }
            }
            return endPoints;
        }

        /// <summary>
        /// Gets a summary control for the end points of the node and adds it to the map.
        /// </summary>
        /// <param name="sourceShape"></param>
        /// <param name="endPoints"></param>
        /// <param name="nevron"></param>
        /// <param name="manager"></param>
        /// <param name="existingControl"></param>
        /// <param name="endPointData"></param>
        public static NWinFormControlHostShape AddSummaryControlWithEndPoints(NRectangleShape sourceShape, List<NodeData> endPoints, UserControlNevron nevron, NodesDrapDropManager manager, MapEndPoint existingControl = null, EndPointData endPointData = null)
        {
            // Drawing changes are batched between `BeginInit` and the matching `EndInit` below.
            nevron.NDrawDocument.BeginInit();
            foreach (var endPoint in endPoints)
            {
                // Flags each given node as shown inside a summary rather than as its own shape.
                endPoint.IsSummarized = true;
            }
            // A reused control keeps its own bounds. A new control takes the stored offset added
            // to the owner's location when `endPointData` is given, and the default size
            // otherwise.
            MapEndPoint summaryControl = existingControl ?? GetSummaryControl(sourceShape.NodeData(), endPoints, nevron.MapEntity.MapPath,
                    endPointData == null ? MapEndPoint.DefaultControlSize : new NRectangleF(
                    new NPointF(sourceShape.Location.X + endPointData.Location.X,
                        sourceShape.Location.Y + endPointData.Location.Y),
                        new NSizeF(endPointData.Size.Width, endPointData.Size.Height)));
            // A reused control has its items rebuilt from the current node list and is set back
            // into its host wrapper.
            if (existingControl != null)
            {
                summaryControl.RecreateNodes(GetNodesWithRoleRoots(endPoints));
                summaryControl.GetControlInNevronWrapper.Control = summaryControl;
            }
            // Registers the panel as a drag-and-drop source so its items can be dragged onto the
            // map.
            manager.SetDragAndDropSourceControls(new List<INodeDragAndDropControl> { summaryControl });

            nevron.AddChildNode(summaryControl.GetControlInNevronWrapper);
            SubsribeToMapEndPointEvents(nevron, summaryControl);
            NWinFormControlHostShape summaryControlInNevronWrapper = summaryControl.GetControlInNevronWrapper;
            // The host shape keeps a reference back to its owner shape in `Tag`.
            summaryControlInNevronWrapper.Tag = sourceShape;
            if (endPointData == null)
            {
                // Centres the panel horizontally under the owner and places it `DefaultOffset`
                // below. For example, owner X=100 and width 60 with a panel width of 200 gives X =
                // 100 + 30 - 100 = 30, and Y = owner bottom + 40.
                summaryControlInNevronWrapper.Location = new NPointF(sourceShape.Location.X + (sourceShape.Width / 2) - (summaryControl.Width / 2),
                sourceShape.Bounds.Bottom + DefaultOffset);
            }
            else
            {
                summaryControl.GetControlInNevronWrapper.Location = new NPointF(sourceShape.Location.X + endPointData.Location.X,
                    sourceShape.Location.Y + endPointData.Location.Y);
            }

            // The connector is built after the panel is placed, because the triangle position is
            // computed from the panel bounds.
            CreateConnector(sourceShape, nevron.NDrawDocument, summaryControlInNevronWrapper);

            (sourceShape.Tag as NodeShapeTag).MapEndPoint = summaryControl;
            nevron.NDrawDocument.EndInit();

            // A new placement is recorded as an offset from the owner's location plus the panel
            // size, so it can be restored relative to the owner later. An existing placement only
            // needs its connector adjusted.
            if (endPointData == null)
            {
                endPointData = new EndPointData(sourceShape.NodeData().DiscoveryResult.NodeID,
                   new PointF(
                       summaryControl.GetControlInNevronWrapper.Location.X - sourceShape.Location.X,
                       summaryControl.GetControlInNevronWrapper.Location.Y - sourceShape.Location.Y),
                       summaryControl.GetControlInNevronWrapper.Bounds.Size.ToSizeF());

                nevron.AddEndPointShape(endPointData);
            }
            else
            {
                nevron.AdjustMapEndPointConnector(sourceShape);
            }

            // The panel keeps the placement data that was used or created.
            summaryControl.EndPointData = endPointData;
            return summaryControl.GetControlInNevronWrapper;
        }

        /// <summary>
        /// Links the node to its end point panel: a line from the node's centre to a triangle on
        /// the side of the panel nearest the node; the node's tag keeps the line.
        /// </summary>
        private static void CreateConnector(NRectangleShape sourceShape, NDrawingDocument document, NWinFormControlHostShape nevronWrapper)
        {
            // `Tag` starts at 0 because the triangle is unrotated; `SetConnectorEndPointPosition`
            // reads it to undo the previous rotation.
            var triangle = new NPolygonShape
            {
                Bounds = new NRectangleF(GetConnectorEndPointLocation(nevronWrapper, sourceShape), new NSizeF(TriangleWidth, TriangleHeight)),
                Tag = 0
            };
            // Both ends use dynamic centre ports, so the line runs from the owner's centre to the
            // triangle's centre.
            var beginPort = new NBoundsPort { Type = PortType.Dynamic, Alignment = new NContentAlignment(ContentAlignment.MiddleCenter) };
            var endPort = new NBoundsPort { Type = PortType.Dynamic, Alignment = new NContentAlignment(ContentAlignment.MiddleCenter) };
            sourceShape.Ports.AddChild(beginPort);
            triangle.Ports.AddChild(endPort);
            document.ActiveLayer.AddChild(triangle);

            var connector = new NLineShape();
            document.ActiveLayer.AddChild(connector);
            connector.StartPlug.Connect(beginPort);
            connector.EndPlug.Connect(endPort);
            // Sent to back so the line is drawn beneath the shapes it joins.
            connector.SendToBack();

            // Moves and rotates the triangle onto the panel side nearest the owner.
            SetConnectorEndPointPosition(nevronWrapper, sourceShape, triangle);
            ((NodeShapeTag)sourceShape.Tag).MapEndPointConnector = connector;
        }

        public static NPointF GetConnectorEndPointLocation(NWinFormControlHostShape nevronWrapper,NRectangleShape sourceShape)
        {
            // Initial triangle spot just above the panel's top edge, shifted left of the panel
            // centre by `TriangleHeight`; it is computed from the panel bounds alone.
            return new NPointF(nevronWrapper.Center.X - TriangleHeight, nevronWrapper.Location.Y - TriangleHeight);
        }

        public static void SetConnectorEndPointPosition(NWinFormControlHostShape nevronWrapper, NRectangleShape sourceShape, NPolygonShape end)
        {
            // Undoes the rotation stored in `Tag`, so the later rotations start from 0. For
            // example, `Tag` 90 rotates by 270 to complete a full turn. `Tag` must hold a boxed
            // int.
            end.Rotate(CoordinateSystem.World, 360 - (int)end.Tag, end.Center);

            // Four candidate spots are computed: above the top edge, at the bottom edge, and left
            // and right of the panel centre. The one-pixel shifts keep the triangle touching the
            // edge.
            var locT = new NPointF(nevronWrapper.Center.X - TriangleHeight, nevronWrapper.Location.Y - TriangleHeight + 1);
            var lengthT = GetLength(sourceShape, locT);

            var locB = new NPointF(nevronWrapper.Center.X - TriangleHeight, nevronWrapper.Bounds.Bottom - 1);
            var lengthB = GetLength(sourceShape, locB);

            var locR = new NPointF(nevronWrapper.Bounds.X - TriangleWidth + TriangleHeight, nevronWrapper.Center.Y - TriangleHeight / 2);
            var lengthR = GetLength(sourceShape, locR);

            var locL = new NPointF(nevronWrapper.Bounds.Right - TriangleHeight, nevronWrapper.Center.Y - TriangleHeight / 2);
            var lengthL = GetLength(sourceShape, locL);

            // The candidate nearest the owner's centre wins. On a tie the order of the checks
            // below (top, bottom, right, left) decides.
            var minLength = new[] { lengthT, lengthB, lengthL, lengthR }.Min();
            if (lengthT == minLength)
            {
                end.Location = locT;
                // `Tag` records the angle applied here so the next call can reverse it.
                end.Tag = 0;
            }
            else if (lengthB == minLength)
            {
                end.Location = locB;
                end.Tag = 180;
                end.Rotate(CoordinateSystem.World, 180, end.Center);
            }
            else if (lengthR == minLength)
            {
                end.Location = locR;
                end.Tag = 270;
                end.Rotate(CoordinateSystem.World, 270, end.Center);
            }
            else if (lengthL == minLength)
            {
                end.Location = locL;
                end.Tag = 90;
                end.Rotate(CoordinateSystem.World, 90, end.Center);
            }
        }

        private static double GetLength(NRectangleShape sourceShape, NPointF locT)
        {
            // Squared distance with no square root; this is enough for picking the minimum. For
            // example, centre (0,0) and point (3,4) give 25.
            return Math.Pow(sourceShape.Center.X - locT.X, 2) + Math.Pow(sourceShape.Center.Y - locT.Y, 2);
        }

        /// <summary>
        /// Creates the summary control.
        /// </summary>
        /// <param name="sourceNode"></param>
        /// <param name="endPoints"></param>
        /// <param name="mapPath"></param>
        /// <param name="bounds"></param>
        private static MapEndPoint GetSummaryControl(NodeData sourceNode, List<NodeData> endPoints, string mapPath, NRectangleF bounds)
        {
            // The panel shows the end points grouped under role roots.
            var itemsSource = GetNodesWithRoleRoots(endPoints);

            return new MapEndPoint(sourceNode, itemsSource, mapPath, bounds, false);
        }

        private static void SubsribeToMapEndPointEvents(UserControlNevron nevron, MapEndPoint mapEndpoint)
        {
            // Forwards the panel's focus, selection, delete and properties events to the map
            // control.
            mapEndpoint.OnMapEndPointGotFocus += nevron.OnMapEndPointGotFocus;
            mapEndpoint.OnMapEndPointLostFocus += nevron.OnMapEndPointLostFocus;
            mapEndpoint.OnNodeDelete += nevron.OnMapEndPointNodeDelete;
            mapEndpoint.OnNodePropertiesClick += nevron.OnMapEndPointNodePropertiesClick;
            mapEndpoint.OnNodeSelected += nevron.OnMapEndPointNodeSelected;
            mapEndpoint.OnNodePropertiesClear += nevron.OnMapEndPointNodePropertiesClear;
        }

        public static void RemoveSummaryControl(NRectangleShape node, UserControlNevron nevron, NodesDrapDropManager manager, List<EndPointData> endpoints,bool deleteNodesFromMap)
        {
            // History recording is paused for the whole removal and resumed at the end, with view
            // updates batched inside.
            nevron.HistoryService.Pause();
            nevron.nDrawingView.BeginInit();
            var endPoint = node.MapEndPoint();
            if (endPoint != null)
            {
                // The panel is unregistered as a drag source before it is removed.
                manager.ResetDragAndDropSourceControl(endPoint);
                var summaryControl = endPoint.GetControlInNevronWrapper;
                // `AllowRemoveNode` is raised only around the removal and then reset.
                nevron.AllowRemoveNode = true;
                // The panel is removed only if the layer allows it and it is still attached to a
                // parent.
                if (nevron.NDrawDocument.ActiveLayer.CanRemoveChild(summaryControl)&& summaryControl.ParentNode!=null)
                {
                    endPoint.TryResetFocusBeforeDelete();
                    nevron.nDrawingView.Selection.Deselect(summaryControl);
                    nevron.RemoveChildNode(summaryControl);
                }
                nevron.AllowRemoveNode = false;
                // The line and triangle are removed before the tag references are cleared, because
                // `RemoveSummaryConnector` finds them through the tag.
                RemoveSummaryConnector(node, nevron);
                var tag = node.Tag as NodeShapeTag;
                tag.MapEndPoint = null;
                tag.MapEndPointConnector = null;
                var nodeid = node.NodeData().DiscoveryResult.NodeID;
                if (deleteNodesFromMap)
                {
                    // When requested, the nodes summarized under this owner are also removed from
                    // the map entity.
                    foreach (var nodeData in nevron.SummarizedEndPointsByNodeId(nodeid))
                    {
                        nevron.MapEntity.Nodes.Remove(nodeData);
                    }
                }
                // Drops the stored placement for this owner from the caller's list; only the first
                // match is removed.
                var endPIndex = endpoints.FindIndex(x => x.EndPointDataId == nodeid);
                if (endPIndex > -1)
                {
                    endpoints.RemoveAt(endPIndex);
                }
                
            }
            nevron.nDrawingView.EndInit();
            nevron.HistoryService.Resume();
        }

        private static void RemoveSummaryConnector(NRectangleShape node, UserControlNevron nevron)
        {
            var tag = node.Tag as NodeShapeTag;
            if (tag == null)
                return;

            var summaryConnector = tag.MapEndPointConnector;
            if (summaryConnector == null)
                return;

            // Both removal flags are raised only for this method and reset at the end.
            nevron.AllowRemoveNode = true;
            nevron.AllowRemoveEdge = true;

            // Delete summary triangle shape from the map
            var summaryControl = summaryConnector.EndPlug.InwardPort.Shape;
            summaryConnector.StartPlug.Disconnect();
            summaryConnector.EndPlug.Disconnect();
            // Each shape is removed only if the layer allows it and it still has a parent.
            if (nevron.NDrawDocument.ActiveLayer.CanRemoveChild(summaryControl) && summaryControl.ParentNode!=null)
            {
                nevron.RemoveChildNode(summaryControl);
                tag.MapEndPointConnector = null;

            }
            if (nevron.NDrawDocument.ActiveLayer.CanRemoveChild(summaryConnector) && summaryConnector.ParentNode!=null)
            {
                nevron.RemoveChildNode(summaryConnector);
            }

            nevron.AllowRemoveNode = false;
            nevron.AllowRemoveEdge = false;
        }

        public static MapEndPointNodeItem ConvertToMapEndPointNodeItem(NodeData node)
        {
            return new MapEndPointNodeItem(node)
            {
                Text = GetTextForMapEndPointNodeItem(node),
                Icon = new KeyValuePair<string, Image>(node.DiscoveryResult.Vendor, IconHelper.GetVendorIcon(node.DiscoveryResult.VendorIcon))
            };
        }

        public static string GetTextForMapEndPointNodeItem(NodeData node)
        {
            // Builds three fixed-width columns. With a limit of 22, a 30-character name keeps its
            // first 22 characters inside the resource format string and is padded to 24. The host
            // name is padded to 15, and the IP (or an empty string) is padded to 15. `PadRight`
            // never shortens, so longer host names or IPs widen the text.
            string text = string.Format(
                Format,
                (node.DiscoveryResult.DisplayName.Length > NtmMapNodeNameLength ?
                    string.Format(Resources.LSGUICODE_AK0_30, node.DiscoveryResult.DisplayName.Substring(0, NtmMapNodeNameLength)) : node.DiscoveryResult.DisplayName).PadRight(NtmMapNodeNameLength + 2),
                node.DiscoveryResult.HostName.PadRight(15),
                (string.IsNullOrEmpty(node.DiscoveryResult.IP) ? string.Empty : node.DiscoveryResult.IP).PadRight(15));
            return text;
        }

        public static void AddNewNodeToMapEndPoint(MapEndPoint control, NodeData node)
        {
            var nodeRole = node.DiscoveryResult.SortRoles().FirstOrDefault();
            // The node is added only when `RoleHelper.IsNetworkDeviceOrCanHaveEndPoints` rejects
            // its first sorted role.
            if (!RoleHelper.IsNetworkDeviceOrCanHaveEndPoints(nodeRole))
            {
                control.AddNode(ConvertToMapEndPointNodeItem(node), nodeRole);
            }
        }

        public static void RemoveNodeFromMapEndPoint(MapEndPoint control, NodeData node)
        {
            var nodeRole = node.DiscoveryResult.SortRoles().FirstOrDefault();
            // The role is passed so the control can locate the root holding the node.
            control.RemoveNode(node, nodeRole);
        }

        public static void RemoveNodeByIdFromMapEndPoint(MapEndPoint control, int id)
        {
            control.RemoveNodeById(id);
        }

        public static NodeData UpdateNodeInMapEndPoint(MapEndPoint control, NodeData node, List<string> changedProperties)
        {
            // Returns null when there is nothing to change or when the node stays in the panel. It
            // returns the node when a role change removed it from the panel for good, so the
            // caller can handle it.
            if (changedProperties == null || !changedProperties.Any()) return null;
            var role = node.DiscoveryResult.SortRoles().FirstOrDefault();
            if (changedProperties.Contains("NodeRole"))
            {
                // On a role change the item is removed and re-added, so it moves under the root
                // for its new role.
                control.RemoveNodeById(node.Id);
                if (!RoleHelper.IsNetworkDeviceOrCanHaveEndPoints(role))
                {
                    control.AddNode(ConvertToMapEndPointNodeItem(node), role);
                }
                else
                    return node;
            }
            else
            {
                // Any other change only refreshes the item's role placement and text.
                control.UpdateNode(node, role, GetTextForMapEndPointNodeItem(node));
            }
            return null;
        }

		/// <summary>
		/// Groups the nodes of the source list that are endpoints, but are not themselves owners of endpoints, by the node they belong to.
		/// </summary>
		/// <param name="endPoints"></param>
		/// <param name="sourceList"></param>
		/// <returns></returns>
		public static Dictionary<int, List<NodeData>> GetFilteredEndpoints(Dictionary<int, List<DiscoveredNodeEntry>> endPoints, List<NodeData> sourceList)
        {
            Dictionary<int, List<NodeData>> filteredList = new Dictionary<int, List<NodeData>>();
            foreach (var nodeData in sourceList)
            {
                // Nodes that own end points themselves are never listed as end points.
                if(!endPoints.Keys.Any(x=>x == nodeData.Id)) // if endpoint not select as collapsed
                {
                    foreach (var endPoint in endPoints)
                    {
                        // Compares the `NodeData` id with the discovered `NodeID`; a node listed
                        // under several owners is added to each owner's list.
                        if (endPoints[endPoint.Key].Any(x => x.NodeID == nodeData.Id)) // find source node 
                        {
                            if (!filteredList.ContainsKey(endPoint.Key)) // add source node if it not exist
                                filteredList.Add(endPoint.Key, new List<NodeData>());
                            filteredList[endPoint.Key].Add(nodeData);
                        }
                    }

                }
            }
            return filteredList;
        }

        public static int GetEndpointsCount(Dictionary<int, List<DiscoveredNodeEntry>> endPoints, List<NodeData> sourceList)
        {
            var count = 0;

            foreach (var nodeData in sourceList)
            {
                // Counts each qualifying node once even if it appears under several owners, so the
                // count can be smaller than the total length of the lists from
                // `GetFilteredEndpoints`.
                if (!endPoints.Keys.Any(x => x == nodeData.Id) // if endpoint not select as collapsed
                    && endPoints.Any(x => x.Value.Any(y => y.NodeID == nodeData.Id))) // find key or source for endpoint
                {
                    count++;
                }
            }

            return count;
        }

        internal static Dictionary<int, List<NodeData>> FilterEndpointBySummary(UserControlNevron nevron, List<NodeData> sourceList)
        {
            Dictionary<int, List<NodeData>> filteredList = new Dictionary<int, List<NodeData>>();
            var collection = nevron.RectangleShapes;
            foreach (var nodeData in sourceList)
            {
                // A node is kept only if its owner is known, is still in the map entity, has a
                // rectangle shape on the map, and that shape currently shows a panel.
                var sourceNodeId = nevron.SourceIdByEndpointId(nodeData.Id);
                if (sourceNodeId.HasValue && 
                    nevron.MapEntity.Nodes.ById.ContainsKey(sourceNodeId.Value)&&
                    collection.ContainsKey(sourceNodeId.Value)&&
                    collection[sourceNodeId.Value].MapEndPoint() != null)
                {
                    // Groups the kept nodes by owner id, creating each list on first use.
                    if (!filteredList.ContainsKey(sourceNodeId.Value))
                        filteredList.Add(sourceNodeId.Value, new List<NodeData>());
                    filteredList[sourceNodeId.Value].Add(nodeData);
                }
            }
            return filteredList;
        }
    }
}
