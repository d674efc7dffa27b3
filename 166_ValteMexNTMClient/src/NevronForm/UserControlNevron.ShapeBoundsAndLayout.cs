/*
 * Handles this map control's node deletion, how it reacts to shape bounds changes, automatic
 * layouts and selection helpers. Deletion gathers the selected rectangle nodes and endpoint host
 * shapes, then runs the removal as an undoable command inside RunLongRunningMethod, with the
 * command itself executed on the UI thread. The bounds-change handlers, attached through
 * EnableShapeFormEvents, copy moved or resized shape geometry back into node and endpoint data.
 * Before those writes they skip work during undo or bitmap changes. Layout methods reposition
 * shapes and then fix edges, channel ports and etherchannel shapes. Programmatic selection changes
 * are wrapped in HistoryService.Pause and Resume.
 */
namespace ValteMex.NTM.Client.NevronForm
{
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Drawing.Imaging;
    using System.Linq;
    using System.Windows.Forms;

    using Nevron.Collections;
    using Nevron.Diagram;
    using Nevron.Diagram.Filters;
    using Nevron.Diagram.Shapes;
    using Nevron.Diagram.WinForm;
    using Nevron.Dom;
    using Nevron.GraphicsCore;

    using ValteMex.Logging;
    using ValteMex.NTM.Client.Controller;
    using ValteMex.NTM.Client.Helpers;
    using ValteMex.NTM.Client.Properties;
    using ValteMex.NTM.Client.UndoRedo;
    using ValteMex.NTM.Common.Enums;
    using ValteMex.NTM.Data;
    using ValteMex.NTM.MapModel;
    using ValteMex.NTM.MapModel.DataAbstractionLayer;
    using ValteMex.NTM.MapModel.Interface;
    using ValteMex.NTM.Strings;

    using Model = ValteMex.NTM.MapModel.DataAbstractionLayer;
    using Resources = ValteMex.NTM.Client.Properties.Resources;
    using ValteMex.Net.ApplicationImprovementProgramLibrary;

    public partial class UserControlNevron : UserControl, IMapLayout, IUndoRedo
    {
        /// <summary>
        /// Takes deleteNodesLock so that two delete requests cannot collect and remove the same
        /// selection at once; the whole long-running deletion is started while the lock is held.
        /// </summary>
        public void DeleteSelectedNodes()
        {
            List<NRectangleShape> nodes;
            List<NWinFormControlHostShape> endpointShapes;
            lock (this.deleteNodesLock)
            {
                // The Shape2D filter drops connectors, so the two lists hold only rectangle nodes
                // and control-host endpoint shapes.
                var selectedNodes = this.nDrawingView.Selection.Nodes.Filter(NFilters.Shape2D);
                nodes = selectedNodes.OfType<NRectangleShape>().ToList();
                endpointShapes = selectedNodes.OfType<NWinFormControlHostShape>().ToList();
                // An empty selection exits before history is paused or the view is touched.
                if (!nodes.Any() && !endpointShapes.Any())
                {
                    return;
                }

                // The selection is cleared with history paused and before the shapes are removed,
                // so the deselection happens outside the recorded history.
                this.HistoryService.Pause();
                this.nDrawingView.BeginInit();
                this.nDrawingView.Selection.DeselectAll();
                this.nDrawingView.EndInit();
                this.HistoryService.Resume();

                if (this.connectorTool.Enabled && this.connectorTool.IsActive)
                {
                    this.connectorTool.Deactivate();
                }

                // The logged count covers only rectangle nodes; endpoint shapes are not included.
                this._log.DebugFormat("{0}({1}): start", ValteMex.NTM.Client.UndoRedo.RemoveNodesFromMapCommand.Name, nodes.Count);
                this.RunLongRunningMethod(
                    () =>
                        {
                            // isNodeDeleting stays true from here until the last step of the
                            // lambda, marking the span of the deletion.
                            this.isNodeDeleting = true;
                            this.HistoryService.Pause();
                            // childDataNodes collects the data of every affected node, including
                            // summarized endpoints, for the later network tree update.
                            var childDataNodes = nodes.Select(x => x.NodeData()).ToList();
                            foreach (var e in endpointShapes)
                            {
                                // The endpoint shape's Name must hold an integer node id;
                                // int.Parse throws for any other text.
                                childDataNodes.AddRange(this.SummarizedEndPointsByNodeId(int.Parse(e.Name)));
                            }

                            foreach (var n in nodes)
                            {
                                // Rectangle nodes that carry a map endpoint also contribute that
                                // node's summarized endpoints.
                                if (n.MapEndPoint() != null)
                                {
                                    childDataNodes.AddRange(this.SummarizedEndPointsByNodeId(n.NodeData().Id));
                                }
                            }

                            // Invoke
                            this.Invoke(
                                new MethodInvoker(
                                    () =>
                                        {
                                            // Control.Invoke runs the removal on the UI thread and
                                            // blocks this worker until it returns; the resulting
                                            // command is then registered for undo.
                                            var command = this.DeleteNodes(nodes, endpointShapes, null);
                                            this.UndoRedoManager.AddCommand(command);
                                        }));
                            // After the command exists, history resumes and a dummy transaction
                            // named after the command is recorded. The tree, buttons, views,
                            // status bar and cursor tool are then refreshed in that order.
                            this.HistoryService.Resume();
                            this.AddDummyTransaction(ValteMex.NTM.Client.UndoRedo.RemoveNodesFromMapCommand.Name);
                            this.UpdateNetworkTreeChecks(this._mapData.Name, null, childDataNodes);
                            this.UpdateUndoRedoButtons();
                            this.nDrawingView.Selection.DeselectAll();
                            this.RefreshAllViews();
                            this.UpdateStatusBar();
                            this.SetMapCursorTool(this.MapMode);
                            this.isNodeDeleting = false;
                        },
                    Resources.LSGUICODE_VK0_1,
                    Resources.LSGUICODE_VK0_2);
                this._log.DebugFormat("{0}({1}): end", ValteMex.NTM.Client.UndoRedo.RemoveNodesFromMapCommand.Name, nodes.Count);
            }
        }

        /// <summary>
        /// Detaches first so repeated calls never stack duplicate subscriptions, because removing a
        /// handler that is not attached has no effect in C#.
        /// </summary>
        internal void EnableShapeFormEvents()
        {
            this.DisableShapeFormEvents();
            this.NDrawDocument.EventSinkService.NodeBoundsChanged += this.ShapeOnBoundsChanged;
            this.NDrawDocument.EventSinkService.NodeTransformChanged += this.EventSinkServiceOnNodeTransformChanged;
            this.NDrawDocument.EventSinkService.NodeBoundsChanging += this.ShapeOnBoundsChanging;
        }

        internal void DisableShapeFormEvents()
        {
            this.NDrawDocument.EventSinkService.NodeBoundsChanged -= this.ShapeOnBoundsChanged;
            this.NDrawDocument.EventSinkService.NodeTransformChanged -= this.EventSinkServiceOnNodeTransformChanged;
            this.NDrawDocument.EventSinkService.NodeBoundsChanging -= this.ShapeOnBoundsChanging;
        }

        /// <summary>
        /// Dispatches on the changed node's type. Document changes are ignored. Outside undo,
        /// connectors relink their neighbouring edges and stop there. Text labels may be
        /// left-aligned. Endpoint and rectangle shapes write their geometry back into model data.
        /// </summary>
        private void ShapeOnBoundsChanged(NNodeEventArgs args)
        {
            if (args.Node is NDocument)
            {
                return;
            }
            if (args.Node is NLineShape || args.Node is NStep2Connector)
            {
                if (!this.IsUndoInProgress)
                {
                    NPathShape lineShape = args.Node as NPathShape;
                    // Matches every displayed edge that shares either end shape with the changed
                    // connector, checking all four from/to pairings.
                    FixLinksForNodes(this.DisplayedEdges.Where(e => e.FromShape == lineShape.FromShape ||
                                                                            e.ToShape == lineShape.ToShape ||
                                                                            e.FromShape == lineShape.ToShape ||
                                                                            e.ToShape == lineShape.FromShape).ToList());
                    return;
                }
            }

            var text = args.Node as NTextShape;
            // A text shape that changes while no rectangle node is selected is treated as a label
            // moved on its own. Its alignment is set to Left in both the shape style and the label
            // data.
            if (text != null && !(this.nDrawingView.Selection.Nodes.Filter(NFilters.Shape2D).OfType<NRectangleShape>().Any()))
            {
                text.Style.TextStyle.StringFormatStyle.HorzAlign = HorzAlign.Left;
                text.NodeShape().NodeData().Label.TextAlignment = LabelTextAlignment.Left;
            }


            // During undo the rectangle's default inward port is re-centred vertically; for
            // example, a height of 40 gives an offset of (0, 20).
            if (this.IsUndoInProgress)
            {
                NRectangleShape pShape = args.Node as NRectangleShape;
                if (pShape != null && pShape.Ports.DefaultInwardPort != null)
                {
                    pShape.Ports.DefaultInwardPort.Offset = new NSizeF(0, pShape.Bounds.Height / 2);
                }
            }

            // From here on nothing runs during undo or while the bitmap is changing, so model data
            // is written only for other bounds changes.
            if (this.IsUndoInProgress || this._isBitmapChanging)
            {
                return;
            }

            // The endpoint shape's Tag must hold its owning rectangle node. The endpoint location
            // is stored relative to that node: an endpoint at (300,150) with the node at (200,100)
            // stores (100,50).
            if (args.Node is NWinFormControlHostShape endpointShape)
            {
                var nodeShapeForEndpoint = endpointShape.Tag as NRectangleShape;
                this.AdjustMapEndPointConnector(nodeShapeForEndpoint);
                nodeShapeForEndpoint.MapEndPoint().EndPointData.Location =
                    new PointF(endpointShape.Location.X - nodeShapeForEndpoint.Location.X,
                               endpointShape.Location.Y - nodeShapeForEndpoint.Location.Y);
                nodeShapeForEndpoint.MapEndPoint().EndPointData.Size = endpointShape.Bounds.Size.ToSizeF();
            }

            // Endpoint host shapes are not rectangle shapes, so they stop here; only rectangle
            // nodes continue.
            if (!(args.Node is NRectangleShape nodeShape))
            {
                return;
            }

            // The node's absolute location is copied into its style data. The label is
            // repositioned only when SetNodeImageCustomSize reports true.
            nodeShape.NodeData().Style.Location = nodeShape.Location.ToPointF();
            if (this.SetNodeImageCustomSize(nodeShape))
            {
                this.AdjustLabelPostion(nodeShape);
            }
        }

        /// <summary>
        /// Vetoes resizing an endpoint host shape below 175 wide or 75 high. Either dimension alone
        /// is enough, so 200 by 60 is cancelled. Other shapes are unrestricted.
        /// </summary>
        private void ShapeOnBoundsChanging(NNodeBoundsCancelEventArgs args)
        {
            if (args.Node is NWinFormControlHostShape)
            {
                if (args.NewBounds.Width < 175 || args.NewBounds.Height < 75)
                {
                    args.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Recomputes the etherchannel's rotation and centre from its links. A null tag or link
        /// list leaves the shape untouched.
        /// </summary>
        private void UpdateEtherchanelPosition(EtherchannelShapeData tag)
        {
            if (tag == null || tag.Links == null)
            {
                return;
            }

            var etherchannelShape = tag.Shape;
            this.mapEntityManager.CalculateEtherchannel(tag.Links, out var rotation, out var location,
                                               out var sideLength);

            // An unchanged rotation, within 0.0001, only moves the centre. Otherwise the old
            // rotation is undone, the shape is moved, and the new rotation is applied. For
            // example, from 30 to 45 it rotates by 330 for a net 0, moves, then rotates by 45 and
            // stores 45.
            if (Math.Abs(tag.Rotation - rotation) < 0.0001)
            {
                etherchannelShape.Center = new NPointF(location);
            }
            else
            {
                etherchannelShape.Rotate(CoordinateSystem.Container, 360 - tag.Rotation, etherchannelShape.Center);
                etherchannelShape.Center = new NPointF(location);
                etherchannelShape.Rotate(CoordinateSystem.Container, rotation, etherchannelShape.Center);
                tag.Rotation = rotation;
            }

            this.mapEntityManager.SetEtherchannelLabelOffsets(tag);
        }

        /// <summary>
        /// Measures the distance from the label centre to the midpoints of the rectangle's four
        /// sides and returns the side with the smallest distance. The midpoint at Location.Y +
        /// Height maps to Top, and the one at Location.Y maps to Bottom.
        /// </summary>
        private LabelNearestCenterOfEdge GetTheNearestEdge(NTextShape label, NRectangleShape rect)
        {
            PointF labelCenter = label.Center.ToPointF();

            double topCenter = this.CalculateDistanceBetweenTwoPoints(labelCenter,
                                                                 new PointF(
                                                                     rect.Location.X + rect.Width / 2,
                                                                     rect.Location.Y + rect.Height));
            double topCenterDown = this.CalculateDistanceBetweenTwoPoints(labelCenter,
                                                                     new PointF(
                                                                         rect.Location.X + rect.Width / 2,
                                                                         rect.Location.Y));
            double leftCenter = this.CalculateDistanceBetweenTwoPoints(labelCenter,
                                                                  new PointF(rect.Location.X,
                                                                             rect.Location.Y + rect.Height / 2));
            double rightCenter = this.CalculateDistanceBetweenTwoPoints(labelCenter,
                                                                   new PointF(
                                                                       rect.Location.X + rect.Width,
                                                                       rect.Location.Y + rect.Height / 2));

            double min = new double[] { topCenter, topCenterDown, leftCenter, rightCenter }.Min();

            // Exact equality works because Min returns one of the same values. Ties resolve in the
            // order Top, Bottom, Left, Right.
            if (min == topCenter)
            {
                return LabelNearestCenterOfEdge.Top;
            }
            if (min == topCenterDown)
            {
                return LabelNearestCenterOfEdge.Bottom;
            }
            if (min == leftCenter)
            {
                return LabelNearestCenterOfEdge.Left;
            }
            if (min == rightCenter)
            {
                return LabelNearestCenterOfEdge.Right;
            }

            // This line is reached only when a distance is NaN, since Enumerable.Min then returns
            // NaN and no comparison holds.
            return LabelNearestCenterOfEdge.Top;
        }

        /// <summary>
        /// Euclidean distance; for example, (0,0) and (3,4) give 5.
        /// </summary>
        private double CalculateDistanceBetweenTwoPoints(PointF point1, PointF point2)
        {
            return Math.Sqrt(Math.Pow(point2.X - point1.X, 2) + Math.Pow(point2.Y - point1.Y, 2));
        }

        /// <summary>
        /// Runs the symmetrical layout over a component wrapping the view. It then updates edge
        /// labels, fixes edges, re-offsets the ports of channel edges and updates etherchannel
        /// shapes. Any exception is logged and swallowed, and fit-to-content still runs when
        /// requested.
        /// </summary>
        public void AcceptLayout(bool fitToContentToScreen)
        {
            try
            {
                this._log.Trace("AcceptLayout: about to get new NevronComponent");
                ValteMex.NTM.Client.NevronLayout.NevronComponent nevronComponent =
                    new ValteMex.NTM.Client.NevronLayout.NevronComponent(this.nDrawingView, this);
                this._log.Trace("AcceptLayout: getting new NevronComponent done");

                this._log.Trace("AcceptLayout: about to new NevronSymmetricalLayout().PerformLayout");
                new ValteMex.NTM.Client.NevronLayout.NevronSymmetricalLayout().PerformLayout(
                    nevronComponent);
                this._log.Trace("AcceptLayout: new NevronSymmetricalLayout().PerformLayout done");

                this._log.TraceFormat(
                    "AcceptLayout: about to DisplayedEdges.ToList().ForEach: count: {0}", this.DisplayedEdges.Count());
                this.DisplayedEdges.ToList().ForEach(this.mapEntityManager.UpdateEdgeLabelsPosition);

                LayoutHelper.FixEdgesAfterLayout(this.DisplayedEdges);
                foreach (var e in this.DisplayedEdges)
                {
                    // Every displayed edge is expected to carry an EdgeShapeTag; any other tag
                    // fails here and lands in the catch.
                    var tag = e.Tag as EdgeShapeTag;
                    if (tag.IsInChannel)
                    {
                        var positionVector =
                            this.mapEntityManager.VectorAngles(tag.BeginPort.Shape as NRectangleShape,
                                                          tag.EndPort.Shape as NRectangleShape);
                        // Only the begin port's Tag is checked, but both port Tags are unboxed as
                        // float; a Tag of another type throws InvalidCastException, which is
                        // caught below.
                        if (tag.BeginPort.Tag != null)
                        {
                            var linePositionInChannel = (float)tag.BeginPort.Tag;
                            // Shifts the port perpendicular to the vector between the two nodes,
                            // starting from the shape's vertical centre. With vector (1,0),
                            // channel position 5 and height 40, the offset is (0, 25).
                            tag.BeginPort.Offset = new NSizeF(linePositionInChannel * -positionVector.Y,
                                             tag.BeginPort.Shape.Bounds.Height / 2 +
                                             linePositionInChannel * positionVector.X);
                            linePositionInChannel = (float)tag.EndPort.Tag;
                            tag.EndPort.Offset = new NSizeF(linePositionInChannel * -positionVector.Y,
                                             tag.EndPort.Shape.Bounds.Height / 2 +
                                             linePositionInChannel * positionVector.X);
                        }
                    }
                }
                LayoutHelper.UpdateEtherchannelShapes(this);
                this._log.Trace("AcceptLayout: DisplayedEdges.ToList().ForEach done");
                ValteMex.Net.ApplicationImprovementProgramLibrary.StatStorage.Write(
                    "NTM",
                    StatStorage.CommonAppEvents.reportShown,
                    $"Default layout applied at {DateTime.Now}");
            }
            catch (Exception e)
            {
                this._log.Error("Error has occurred during accepting layout: ", e);
            }

            if (fitToContentToScreen)
            {
                this.FitToContentToolStripMenuItemClick();
            }
        }

        /// <summary>
        /// Records the layout as an undoable command only when the helper returns one. The
        /// undo/redo buttons are refreshed either way. On failure the view is reattached, edges are
        /// deselected and all views are redrawn.
        /// </summary>
        public void AcceptLayoutForSelectedNodes(string layoutName)
        {
            try
            {
                LayoutCommand layoutCommand = LayoutHelper.AcceptLayoutForSelectedNodes(layoutName, this);
                if (layoutCommand != null)
                {
                    this.UndoRedoManager.AddCommand(layoutCommand);
                    this.AddDummyTransaction(ValteMex.NTM.Client.UndoRedo.LayoutCommand.Name);
                }

                this.RaiseUpdateUndoRedoButtons();
            }
            catch (Exception e)
            {
                this._log.Error("Error has occurred during accepting layout for specified nodes: ", e);
                this.AttachView();
                this.DeselectAllEdges();
                this.RefreshAllViews();
            }
        }

        /// <summary>
        /// Deselects all displayed edges in one call.
        /// </summary>
        internal void DeselectAllEdges()
        {
            this.nDrawingView.Selection.Deselect(new NNodeList(this.DisplayedEdges.ToArray()));
        }

        /// <summary>
        /// Moves every rectangle node with nothing on its inward ports to placeholder spots.
        /// NodeLocationCalculator picks the spots from the locations of connected nodes, handing
        /// them out in the order RectangleShapes is enumerated.
        /// </summary>
        internal void SetLocationsForUnconnectedNodes()
        {
            var unconnectedNodes = this.RectangleShapes.Where(
                                           n => n.Value.GetShapesConnectedToInwardPorts().Count == 0)
                                       .ToList();
            if (unconnectedNodes.Count() != 0)
            {
                var nodeLocationCalculator = new NodeLocationCalculator(
                    this.RectangleShapes.Where(n => n.Value.GetShapesConnectedToInwardPorts().Count > 0)
                        .Select(n => n.Value.Location.ToPointF()).ToArray());

                foreach (var n in unconnectedNodes)
                {
                    n.Value.Location = new NPointF(nodeLocationCalculator.GetNextPlaceholderLocation());
                }
            }
        }

        /// <summary>
        /// Adds to the selection the tagged edges around the selected nodes. When a node has more
        /// than one such edge, only edges with both ends selected are kept; a single edge is kept
        /// even if its far end is unselected. Edges already selected are skipped.
        /// </summary>
        internal void SelectEdgesConnectedToSpecificNodes(NNodeList selection)
        {
            var selectedNodes = selection.Filter(NFilters.Shape2D).OfType<NRectangleShape>().ToList();
            var edgesToSelect = new List<NPathShape>();
            foreach (var node in selectedNodes)
            {
                var edges = node.GetShapesConnectedToInwardPorts().OfType<NPathShape>()
                                .Where(x => x.Tag != null).ToList();

                // all edges connected to any of selected nodes
                if (edges.Count > 1)
                {
                    // Edges whose both ends are selected nodes
                    edges = edges.Where(e => selectedNodes.Contains(e.FromShape) &&
                                             selectedNodes.Contains(e.ToShape)).ToList();
                }

                edgesToSelect.AddRange(edges.Where(edge => !selection.Contains(edge)));
            }

            // Nothing is selected unless at least two nodes were selected.
            if (edgesToSelect.Count > 0 && selectedNodes.Count > 1)
            {
                this.SelectMapEntities(edgesToSelect);
            }
        }

        /// <summary>
        /// Multi-selects the given entities with history paused.
        /// </summary>
        public void SelectMapEntities(ICollection entities)
        {
            this.HistoryService.Pause();
            this.nDrawingView.Selection.MultiSelect(new NNodeList(entities));
            this.HistoryService.Resume();
        }

        /// <summary>
        /// Deselects the given entities with history paused.
        /// </summary>
        public void DeselectMapEntities(ICollection entities)
        {
            this.HistoryService.Pause();
            this.nDrawingView.Selection.Deselect(new NNodeList(entities));
            this.HistoryService.Resume();
        }

        /// <summary>
        /// Removes existing children from active layer and clears the shape lookups.
        /// Resets map data if needed.
        /// </summary>
        /// <param name="refreshMapData">The refresh map data. <value>True</value> - if map data should be refreshed. <value>False</value> if not.</param>
        public void RemoveAllChildren(bool refreshMapData)
        {
            // Both flags are raised only while the layer is cleared and lowered again afterwards.
            this.AllowRemoveNode = this.AllowRemoveEdge = true;
            this.NDrawDocument.ActiveLayer.RemoveAllChildren();
            this.RectangleShapes.Clear();
            this.WinFormControlHostShapes.Clear();
            this.AllowRemoveNode = this.AllowRemoveEdge = false;
            if (refreshMapData)
            {
                // The fresh MapData keeps only the previous ID.
                this._mapData = new MapData { ID = this._mapData.ID };
            }
        }

        /// <summary>
        /// Reattaches edges that lost an end by parsing the "from_to" ids in their Name and looking
        /// up the two shapes. The shape with the smaller Id becomes FromShape.
        /// </summary>
        public void UpdateNodeConnections(bool updateVisibility = true)
        {
            this.HistoryService.Pause();
            foreach (NPathShape edge in this.DisplayedEdges)
            {
                if (edge.FromShape == null || edge.ToShape == null)
                {
                    try
                    {
                        string[] connections = edge.Name.Split('_');
                        // A missing id leaves the shape null, which throws at the Id comparison;
                        // that case removes the edge and logs it. Only NullReferenceException is
                        // caught, so a name that fails to parse propagates.
                        this.RectangleShapes.TryGetValue(int.Parse(connections[0]), out var fromShape);
                        this.RectangleShapes.TryGetValue(int.Parse(connections[1]), out var toShape);

                        if (fromShape.Id < toShape.Id)
                        {
                            edge.FromShape = fromShape;
                            edge.ToShape = toShape;
                        }
                        else
                        {
                            edge.FromShape = toShape;
                            edge.ToShape = fromShape;
                        }

                        this.LockEdge(edge);

                        if (updateVisibility)
                        {
                            // An edge is shown only when both of its end shapes are visible.
                            edge.Visible = edge.FromShape.Visible && edge.ToShape.Visible;
                        }
                    }
                    catch (NullReferenceException e)
                    {
                        this.RemoveChildNode(edge);
                        this._log.ErrorFormat("Edge re-connection failed: {0}", e);
                    }
                }
            }

            this.HistoryService.Resume();
        }

        /// <summary>
        /// Click-selects the first active-layer shape whose Name equals the id and whose Text
        /// equals the node name. It does nothing when no shape matches.
        /// </summary>
        internal void HighlightNode(string nodeName, int nodeId)
        {
            var nShapes = this.nDrawingView.Document.ActiveLayer.Children(NFilters.TypeNShape).OfType<NShape>().ToList();
            if (nShapes.Count == 0)
            {
                return;
            }

            var node = nShapes.FirstOrDefault(t => t.Name == nodeId.ToString() && t.Text == nodeName);

            if (node != null)
            {
                this.nDrawingView.Selection.ClickSelect(node);
            }
        }
    }
}
