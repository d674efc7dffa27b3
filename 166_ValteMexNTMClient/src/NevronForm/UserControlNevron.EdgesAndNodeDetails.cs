/*
 * Partial class members that keep the diagram's node shapes, their connected edges and the map
 * data in step after edits. Edge editability is set through each path shape's Protection
 * abilities, and edges are found by walking a node's bounds ports and the plugs attached to them.
 * Node edits flow from the selection or from discovery data into the shapes' size, icon and label,
 * then into re-laying the affected links. Connection-type changes rebuild each edge as a new shape
 * and return before/after snapshots for undo. Icon resizing pauses history, runs behind a progress
 * dialog, and records a single undo command afterwards.
 */
using ValteMex.Logging;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.MapDetails;
using ValteMex.NTM.Client.UserControls.MapEndPoint;
using ValteMex.NTM.Client.UndoRedo;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Discovery;
using ValteMex.NTM.Discovery.Models;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.MapModel.Interface;
using DiscoveredNodeEntry = ValteMex.NTM.Data.Models.Discovery.DiscoveredNodeEntry;
using ResourceStrings = ValteMex.NTM.Client.Properties.Resources;
using Timer = System.Windows.Forms.Timer;
using Nevron.Diagram;
using Nevron.Diagram.WinForm;
using Microsoft.VisualBasic.Devices;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Nevron.Dom;
using Nevron.GraphicsCore;
using Nevron.Diagram.Filters;
using Nevron.Diagram.Shapes;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.MapModel;
using Infragistics.Win.Misc;

namespace ValteMex.NTM.Client.NevronForm
{
    public partial class UserControlNevron : System.Windows.Forms.UserControl, IMapLayout, IUndoRedo
    {
        /// <summary>
        /// Visits every plug on every bounds port of the shape, whether the edge starts or ends
        /// there. Move protection is the inverse of enable, so true lets the attached edges move
        /// and false blocks moving. The endpoint, in-place edit and selection abilities are set to
        /// true either way.
        /// </summary>
        private void TriggerNeighboursMoveOptions(NShape shape, bool enable)
        {
            foreach (var port in shape.Ports.Children().Filter(NFilters.TypeNPort).OfType<NBoundsPort>().ToList())
            {
                if (port.Plugs != null)
                {
                    foreach (var plug in port.Plugs)
                    {
                        if (plug is NStartPlug outPlug)
                        {
                            (outPlug.Shape as NPathShape).Protection = new NAbilities
                            {
                                MoveX = !enable,
                                MoveY = !enable,
                                ChangeStartPoint = true,
                                ChangeEndPoint = true,
                                InplaceEdit = true,
                                Select = true
                            };
                        }
                        else if (plug is NEndPlug inPlug)
                        {
                            (inPlug.Shape as NPathShape).Protection = new NAbilities
                            {
                                MoveX = !enable,
                                MoveY = !enable,
                                ChangeStartPoint = true,
                                ChangeEndPoint = true,
                                InplaceEdit = true,
                                Select = true
                            };
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises CustomPropertiesUpdated first, then returns the discovery entry of the node that
        /// is selected now. That is null unless exactly one visible rectangle node is selected.
        /// </summary>
        private DiscoveredNodeEntry OnCustomPropertiesUpdated()
        {
            CustomPropertiesUpdated(this, new EventArgs());
            return this.GetDiscoveredNodeBySelection();
        }

        /// <summary>
        /// Forwards a node edit to NodeDetailsUpdated, resolving node to the map's own entry by
        /// NodeID. Node is null when the argument is null or no map node has that ID. Both branches
        /// raise the event with the same arguments. The first branch also refreshes the endpoint
        /// control, but only when no rectangle node is selected and the node, its map entry and the
        /// endpoint are all present.
        /// </summary>
        public void OnNodeDetailsUpdated(
            List<string> changedProperties,
            DiscoveredNodeEntry node = null,
            UserControls.MapEndPoint.MapEndPoint mapEndPoint = null,
            NodeRole prevNodeRole = NodeRole.None)
        {
            var selectedNodes =
                nDrawingView.Selection.Nodes.Filter(NFilters.Shape2D).OfType<NRectangleShape>().ToList();

            var nodeData = node != null
                ? MapEntity.Nodes.FirstOrDefault(i => i.Id == node.NodeID)
                : null;

            if (!selectedNodes.Any() && node != null && mapEndPoint != null && nodeData != null)
            {
                // The endpoint control and the diagram document are changed here, so this work is
                // marshalled to the control's UI thread.
                this.Invoke(new MethodInvoker(() =>
                {
                    var editedEndpoint = MapEndPointHelper.UpdateNodeInMapEndPoint(mapEndPoint, nodeData, changedProperties);

                    mapEndPoint.GetControlInNevronWrapper.Control = mapEndPoint;

                    // A non-null result means the node is to be placed on the map itself. Its
                    // discovery result is removed from the endpoint list of the owning source. The
                    // node is then moved out of the summary to a point 10 units to the right of
                    // the endpoint, level with its top edge. For example, Right 200 and Top 50
                    // place it at (210, 50). BeginInit and EndInit wrap the move so the document
                    // takes it in one update.
                    if (editedEndpoint != null)
                    {
                        MapEntity.EndPoints[SourceIdByEndpointId(editedEndpoint.Id).Value].Remove(editedEndpoint.DiscoveryResult);
                        NDrawDocument.BeginInit();
                        MoveNodesFromSummary(new PointF(mapEndPoint.Right + 10, mapEndPoint.Top), mapEndPoint, new List<NodeData>() { editedEndpoint });
                        NDrawDocument.EndInit();
                    }
                }));
                NodeDetailsUpdated.Invoke(
                    this,
                    new NodeDetailsUpdatedEventArgs()
                    {
                        ChangedProperties = changedProperties,
                        Node = nodeData,
                        PrevNodeRole = prevNodeRole,
                        MapEndPoint = mapEndPoint,
                    });
            }
            else
            {
                NodeDetailsUpdated.Invoke(
                    this,
                    new NodeDetailsUpdatedEventArgs()
                    {
                        ChangedProperties = changedProperties,
                        Node = nodeData,
                        PrevNodeRole = prevNodeRole,
                        MapEndPoint = mapEndPoint,
                    });
            }
        }

        /// <summary>
        /// Nodes that carry a shadow style are treated as the marked set, and all of them replace
        /// the current selection in one call.
        /// </summary>
        public void UpdateSelection()
        {
            var nodesToSelect = RectangleShapes.Where(n => n.Value.Style.ShadowStyle != null).Select(n => n.Value).ToArray();

            nDrawingView.Selection.MultiSelect(new NNodeList(nodesToSelect));
        }

        private DiscoveredNodeEntry GetDiscoveredNodeBySelection()
        {
            var nodeData = GetNodeDataBySelection();

            return nodeData?.NodeData().DiscoveryResult;
        }

        /// <summary>
        /// Returns the selected shape itself, not its data. The result is null when zero or several
        /// rectangle nodes are selected, or when the single selected node is hidden.
        /// </summary>
        private NRectangleShape GetNodeDataBySelection()
        {
            List<NRectangleShape> selectedNodes = nDrawingView.Selection.Nodes.Filter(NFilters.Shape2D).OfType<NRectangleShape>().ToList();

            if (selectedNodes.Count != 1)
            {
                return null;
            }

            var selectedNode = selectedNodes.FirstOrDefault();

            if (selectedNode == null || !selectedNode.Visible)
            {
                return null;
            }

            return selectedNode;
        }

        /// <summary>
        /// Sets all six protection flags to false, so the edge can be moved, reconnected, edited
        /// and selected.
        /// </summary>
        private void UnlockEdge(NPathShape edge)
        {
            edge.Protection =  new NAbilities
            {
                MoveX = false,
                MoveY = false,
                ChangeStartPoint = false,
                ChangeEndPoint = false,
                InplaceEdit = false,
                Select = false
            };
        }

        /// <summary>
        /// Sets all six protection flags to true, which blocks moving, reconnecting, in-place
        /// editing and selecting the edge.
        /// </summary>
        internal void LockEdge(NPathShape edge)
        {
            edge.Protection = new NAbilities
            {
                MoveX = true,
                MoveY = true,
                ChangeStartPoint = true,
                ChangeEndPoint = true,
                InplaceEdit = true,
                Select = true
            };
        }

        /// <summary>
        /// Puts each node's default inward port at half the node's height: a 40-unit-high node gets
        /// offset (0, 20). The edges found on every node are collected in one list. An edge that
        /// joins two selected nodes is gathered twice, so duplicates are removed before the links
        /// are re-laid.
        /// </summary>
        internal void FixPorts(UserControlNevron userControlNevron, List<NRectangleShape> selectedNodes)
        {
            List<NPathShape> affectedEdges = new List<NPathShape>();
            foreach (NRectangleShape shape2D in selectedNodes)
            {
                if (shape2D.Ports.DefaultInwardPort != null)
                {
                    shape2D.Ports.DefaultInwardPort.Offset = new NSizeF(0, shape2D.Bounds.Height / 2);
                }

                UserControlNevron.GetConnectedEthechannels(shape2D, affectedEdges);
            }
            FixLinksForNodes(affectedEdges.Distinct().ToList());
        }

        /// <summary>
        /// Replaces each link with a new connector of type T that keeps the same ports, style,
        /// name, text, tag and labels. It returns pairs of (old, new) snapshots for undo. Links not
        /// in the active layer are skipped and add no pair.
        /// </summary>
        public List<Tuple<UndoRedoEdge, UndoRedoEdge>> ChangeTypeConnections<T>(IEnumerable<NPathShape> selectedLinks, bool isSelected)
            where T : NPathShape, new()
        {
            var replacedEdges = new List<Tuple<UndoRedoEdge, UndoRedoEdge>>();
            // Kept true while old links are removed in this loop and reset once all links are
            // processed.
            AllowRemoveEdge = true;
            foreach (var link in selectedLinks)
            {
                {
                    {
                        // The snapshot is taken before the link is removed, while its plugs and
                        // state are still intact.
                        var undoData = new UndoRedoEdge(link);
                        var customTag = link.Tag as EdgeShapeTag;

                        // The ports are captured now because the new connector is plugged into
                        // these same ports after the old link leaves the layer.
                        var oldOutPort = link.StartPlug.InwardPort;
                        var oldInPort = link.EndPlug.InwardPort;

                        //Removed old link
                        if (nDrawingView.Document.ActiveLayer.IsChild(link))
                        {
                            Invoke(new MethodInvoker(() =>
                            {
                                nDrawingView.Selection.Deselect(link);
                                nDrawingView.Document.ActiveLayer.RemoveChild(link);
                            }));

                            // Only the stroke style is cloned. The bridge style, arrowhead style,
                            // interaction style and protection are the link's own objects,
                            // assigned to the new connector.
                            var connector = new T
                            {
                                StyleSheetName = link.StyleSheetName,
                                Protection = link.Protection,
                                Style =
                                {
                                    BridgeStyle = link.Style.BridgeStyle,
                                    StrokeStyle = (NStrokeStyle)link.Style.StrokeStyle.Clone(),
                                    EndArrowheadStyle = link.Style.EndArrowheadStyle
                                },
                                InteractionStyle = link.InteractionStyle,
                                Visible = link.Visible,
                            };

                            //Add new link
                            Invoke(new MethodInvoker(() =>
                            {
                                nDrawingView.Document.ActiveLayer.AddChild(connector);
                            }));

                            //Restore link connections
                            connector.StartPlug.Connect(oldOutPort);
                            // Plugging into the captured ports keeps the connector attached to the
                            // same node sides. SendToBack then keeps it beneath the node shapes.
                            connector.EndPlug.Connect(oldInPort);
                            connector.SendToBack();


                            connector.Name = link.Name;
                            connector.Text = link.Text;
                            connector.Tag = link.Tag;

                            //Remove old labels from connector
                            connector.Labels.RemoveAllChildren();
                            // Labels on links that belong to a channel follow the line's
                            // orientation, while other links keep their labels unrotated.
                            bool isInChannel = false;
                            if (customTag != null)
                            {
                                // The tag is shared with the old link, so each edge model it holds
                                // is given the new shape's type name as its style type.
                                foreach (var edge in (connector.Tag as EdgeShapeTag).Edges)
                                    edge.Style.Type = connector.GetType().ToString();

                                isInChannel = customTag.IsInChannel;

                                //Update reference in Etherchannel
                                if (customTag.Etherchannel != null && customTag.Etherchannel.Links != null)
                                {
                                    // The new connector takes the old link's slot in the channel,
                                    // so the links keep their order. If the link is not found
                                    // there, the list is left unchanged.
                                    var index = customTag.Etherchannel.Links.IndexOf(link);
                                    if (index >= 0)
                                    {
                                        customTag.Etherchannel.Links.RemoveAt(index);
                                        customTag.Etherchannel.Links.Insert(index, connector);
                                    }
                                }
                            }
                            // The labels are rebuilt as new NLogicalLineLabel objects because the
                            // connector's labels were cleared above. Each keeps its text, name,
                            // visibility, style and percent position along the line.
                            foreach (var label in link.Labels.Children().Filter(NFilters.TypeNLabel).OfType<NLogicalLineLabel>())
                            {
                                var labelCollection = connector.Labels;
                                NLogicalLineLabel newLabel = new NLogicalLineLabel(label.Text, Guid.Empty, label.PercentPosition, false, false);
                                newLabel.Name = label.Name;
                                newLabel.Visible = label.Visible;
                                newLabel.Style = label.Style;
                                newLabel.UseLineOrientation = isInChannel;

                                labelCollection.AddChild(newLabel);
                            }
                            mapEntityManager.UpdateEdgeLabelsPosition(connector);

                            //Events
                            connector.PropertyChanged -= LineOnPropertyChanged;
                            // Each handler is detached before it is attached, so a connector never
                            // ends up with the same handler twice.
                            connector.PropertyChanged += LineOnPropertyChanged;
                            connector.MouseEnter -= NodeShapeMouseEnter;
                            connector.MouseEnter += NodeShapeMouseEnter;
                            connector.MouseLeave -= NodeShapeMouseLeave;
                            connector.MouseLeave += NodeShapeMouseLeave;

                            if (isSelected)
                                nDrawingView.Selection.MultiSelect(connector);

                            replacedEdges.Add(new Tuple<UndoRedoEdge, UndoRedoEdge>(undoData, new UndoRedoEdge(connector)));
                        }
                    }
                }
            }
            AllowRemoveEdge = false;
            return replacedEdges;
        }

        /// <summary>
        /// Gives the shape the highest ZOrder among the displayed edges, so it ties with the
        /// topmost one. An empty list leaves the ZOrder unchanged.
        /// </summary>
        private void BringEdgeToFront(NShape nShape, List<NPathShape> displayedEdges)
        {
            if (displayedEdges.Any())
            {
                var zOrder = displayedEdges.Max(e => e.ZOrder);
                nShape.ZOrder = zOrder;
            }
        }

        /// <summary>
        /// For each edge on the node, the far node is ToShape unless that is missing or is this
        /// node itself, in which case FromShape is used. Edges whose far node has only one
        /// connection are dropped. The rest are ordered by the far node's connection count, fewest
        /// first. Any exception is logged and not rethrown.
        /// </summary>
        private void BringConnectedEdgesToFront(NRectangleShape shape)
        {
            try
            {
                nDrawingView.BeginInit();

                // Example: a far node with 3 connections is handled after one with 2, and one with
                // a single connection is skipped.
                var visibleEdges = shape.GetShapesConnectedToInwardPorts().OfType<NPathShape>()
                        .Where(e => e.ToShape != null && e.ToShape != shape ?
                        e.ToShape.GetShapesConnectedToInwardPorts().Count > 1 :
                        e.FromShape.GetShapesConnectedToInwardPorts().Count > 1)
                        .OrderBy(e => e.ToShape != null && e.ToShape != shape ?
                        e.ToShape.GetShapesConnectedToInwardPorts().Count :
                        e.FromShape.GetShapesConnectedToInwardPorts().Count).ToList();

                // Read once here, so every edge in the loop is compared against the same snapshot
                // of displayed edges.
                var displayedEdges = DisplayedEdges;

                foreach (var edge in visibleEdges)
                    BringEdgeToFront(edge, displayedEdges);

                nDrawingView.EndInit();
            }
            catch (Exception ex)
            {
                _log.Error("BringConnectedEdgesToFront", ex);
            }
        }

        /// <summary>
        /// Does nothing when the map holds no nodes or the sequence is empty. For each node, the
        /// icon size is applied again, the label text is rebuilt from the current display fields,
        /// and the label is repositioned to fit.
        /// </summary>
        public void UpdateNodeDetails(IEnumerable<NRectangleShape> nodes)
        {
            if (_mapData.Nodes.Count == 0 || !nodes.Any())
            {
                return;
            }

            foreach (var visualNode in nodes)
            {
                SetNodeImageCustomSize(visualNode);

                var textLabel = visualNode.LabelShape();
                var label = MapDisplayOptionsHelper.GetNodeLabelByDisplayOptions(DisplayFieldsForNodeLabel, visualNode.NodeData());

                textLabel.Text = label;
                AdjustLabelPostion(visualNode);
            }
        }

        /// <summary>
        /// Copies the discovery result into each map node whose Id appears in updateData. Entries
        /// in updateData with no matching map node are ignored. The icon size is applied again only
        /// for nodes that have a shape on the diagram.
        /// </summary>
        public void UpdateMapEntitiesData(MapData updateData)
        {
            foreach (var node in this.MapEntity.Nodes)
            {
                var updateEntry =
                    updateData.Nodes.FirstOrDefault(n => n.Id.Equals(node.Id));

                if (updateEntry != null)
                {
                    node.DiscoveryResult = updateEntry.DiscoveryResult;
                    RectangleShapes.TryGetValue(
                        node.Id,
                        out var nRectangleShape);

                    if (nRectangleShape != null)
                    {
                        this.SetNodeImageCustomSize(nRectangleShape);
                    }
                }
            }
        }

        /// <summary>
        /// The selection and the previous sizes are captured before the dialog runs, so the undo
        /// command can pair the sizes from before the change with those after it. For example,
        /// resizing a 32×32 node to 64×64 records (32, 32) and then (64, 64).
        /// </summary>
        private void UpdateSelectedNodesIconSize(SizeF newSize)
        {
            // History is paused so the many shape changes below are not recorded one at a time. A
            // single IconSizeChangedCommand stands for them afterwards.
            this.HistoryService.Pause();

            var selectedNodes = this.nDrawingView.Selection.Nodes.Filter(NFilters.Shape2D).OfType<NRectangleShape>().ToList();
            var prevBoundsSizes = selectedNodes.Select(x => new PointF(x.Width, x.Height)).ToList();

            ProgressDialog waitDialog = new ProgressDialog()
            {
                Text = Properties.Resources.LSGUICODE_VK0_1,
                LabelText = Properties.Resources.LSGUICODE_VK0_2,
                Action = (dlg) =>
                {
                    try
                    {
                        // The view is detached and shape events are disabled so the resize work
                        // does not redraw or run handlers for every change. Deselecting is
                        // marshalled to the UI thread.
                        DetachView();
                        DisableShapeFormEvents();
                        this.Invoke(new MethodInvoker(() =>
                    {
                        this.nDrawingView.Selection.Deselect(this.nDrawingView.Selection.Nodes);
                    }));

                        var affectedEdges = new List<NPathShape>();
                        foreach (var visualNode in selectedNodes)
                        {
                            var nodeData = visualNode.NodeData();
                            nodeData.Size = new SizeF(newSize.Width, newSize.Height);
                            // The position (X, Y) is kept, and only the width and height change to
                            // the new size.
                            visualNode.Bounds = new NRectangleF(visualNode.Bounds.X, visualNode.Bounds.Y, newSize.Width, newSize.Height);
                            // The label is repositioned and the node's edges are collected only
                            // when UpdateNodeIcon reports a change for this node.
                            if (this.UpdateNodeIcon(nodeData, visualNode, false, false))
                            {
                                this.AdjustLabelPostionNotSafe(visualNode);
                                UserControlNevron.GetConnectedEthechannels(visualNode, affectedEdges);
                            }
                        }
                        FixLinksForNodes(affectedEdges.Distinct().ToList());
                        this.EnableShapeFormEvents();
                        this.AttachView();
                    }
                    catch (Exception ex)
                    {
                        _log.Error("Error has occurred during updating icon size for selected nodes: ", ex);
                        this.HistoryService.Resume();
                    }
                    finally
                    {
                        // The dialog is closed through BeginInvoke on its own thread, and this
                        // runs whether or not the work above failed.
                        dlg.BeginInvoke(new MethodInvoker(dlg.Close));
                    }
                }
            };
            waitDialog.ShowDialog();

            // A dummy transaction named after the command is added before the command itself is
            // registered with the undo manager.
            this.AddDummyTransaction(IconSizeChangedCommand.Name);
            // The current widths and heights are read here, after the dialog has closed, to serve
            // as the "after" sizes.
            this.UndoRedoManager.AddCommand(new IconSizeChangedCommand(this, selectedNodes, prevBoundsSizes, selectedNodes.Select(x => new PointF(x.Width, x.Height)).ToList()));
            this.nDrawingView.Selection.MultiSelect(new NNodeList(selectedNodes));

            this.RefreshAllViews();
        }

        /// <summary>
        /// Appends to the caller's list the path shapes plugged into the node's bounds ports,
        /// leaving out the first port. An edge is appended once for each plug it has on these
        /// ports, so the list can hold duplicates. The callers run Distinct on it.
        /// </summary>
        internal static void GetConnectedEthechannels(NRectangleShape visualNode, List<NPathShape> affectedEdges)
        {
            var ports = visualNode.Ports.Children().Filter(NFilters.TypeNPort).OfType<NBoundsPort>().ToList();
            if (ports.Count > 0)
            {
                ports.RemoveAt(0);
            }
            foreach (var port in ports)
            {
                if (port.Plugs != null)
                {
                    foreach (var plug in port.Plugs)
                    {
                        if (plug is NStartPlug outPlug)
                        {
                            affectedEdges.Add(outPlug.Shape as NPathShape);
                        }
                        else if (plug is NEndPlug inPlug)
                        {
                            affectedEdges.Add(inPlug.Shape as NPathShape);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-lays every edge that is displayed now, not just the edges of selected nodes.
        /// </summary>
        public void FixLinksForNodes()
        {
            FixLinksForNodes(DisplayedEdges);
        }
    }
}
