/*
 * Moves nodes out of summary endpoint controls back onto the diagram as separate shapes, and also
 * restores default icon sizes and clears node shadows. ControlDestinationDragOver accepts node
 * drag data unless the pointer is over the source endpoint's own host shape. DragNodesFromSummary
 * suspends history and events, then calls MoveNodesFromSummary, which adds the shapes, lays them
 * out, writes their edges to the map database and removes the nodes from the endpoint. All of that
 * becomes one undo command. EndpointsToMoveFromSummary compares per-endpoint discovery snapshots
 * to find which nodes left each endpoint.
 */
using Nevron.Collections;
using Nevron.Diagram;
using Nevron.Diagram.Filters;
using Nevron.GraphicsCore;
using ValteMex.NTM.Client.Controller;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.IconsLayout;
using ValteMex.NTM.Client.NevronForm.DragAndDrop;
using ValteMex.NTM.Client.UndoRedo;
using ValteMex.NTM.Client.UserControls.MapEndPoint;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.MapModel.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.NevronForm
{
    public partial class UserControlNevron : UserControl, IMapLayout, IUndoRedo
    {
        /// <summary>
        /// Clears the shadow style of every rectangle node shape, then refreshes the views and
        /// history once, after the loop rather than per shape.
        /// </summary>
        internal void DeleteNodeBackground()
        {
            foreach (var nodeShape in RectangleShapes)
            {
                nodeShape.Value.Style.ShadowStyle = null;
            }

            RefreshAllViews();
            RefreshHistory();
        }

        private void RestoreDefaultSizeStripMenuItemClick(object sender, EventArgs e)
        {
            try
            {
                var selectedNodesShapes = nDrawingView.Selection.Nodes.Filter(NFilters.Shape2D).OfType<NRectangleShape>().ToList();
                // Old sizes are captured before any change and match selectedNodesShapes by index,
                // so the undo command can pair each shape with its previous width and height.
                var lastSelectedIconSize = selectedNodesShapes.Select(x => new PointF(x.Width, x.Height)).ToList();
                HistoryService.StartTransaction(IconSizeChangedCommand.Name);
                foreach (NRectangleShape shape in selectedNodesShapes)
                {
                    SizeF defaultSize = IconManager.Instance.GetDefaultIconSize(shape.NodeData());
                    // Only the Width assignment runs with _suppressNodeBoundsChanged raised;
                    // Height is set with it cleared, so bounds-change handling that honours the
                    // flag reacts once, when both dimensions already hold the default.
                    _suppressNodeBoundsChanged = true;
                    shape.Width = defaultSize.Width;
                    _suppressNodeBoundsChanged = false;
                    shape.Height = defaultSize.Height;

                    // fix for cable edges nodes size
                    var connectedEdges = new List<NPathShape>();
                    // Distinct guards against the same connected edge being collected more than
                    // once before the links are adjusted.
                    GetConnectedEthechannels(shape, connectedEdges);
                    FixLinksForNodes(connectedEdges.Distinct().ToList());
                }
                HistoryService.Commit();

                // The transaction just committed is popped from the Nevron undo stack and replaced
                // by a dummy entry, so undo goes through IconSizeChangedCommand with the recorded
                // old and new sizes.
                HistoryService.UndoStack.RemoveAt(HistoryService.UndoStack.Count - 1);
                AddDummyTransaction(IconSizeChangedCommand.Name);
                // New sizes are read here, after the loop, so they are the defaults actually
                // applied.
                UndoRedoManager.AddCommand(new IconSizeChangedCommand(this, selectedNodesShapes, lastSelectedIconSize, selectedNodesShapes.Select(x => new PointF(x.Width, x.Height)).ToList()));
            }
            catch (Exception exception)
            {
                _log.Error("Error has occurred during updating icon size for selected nodes: ", exception);
                // On failure the open history transaction is aborted; the finally block still
                // refreshes the views in both cases.
                HistoryService.AbortTransaction();
            }
            finally
            {
                RefreshAllViews();
            }
        }

        private void ControlDestinationDragOver(object sender, DragEventArgs args)
        {
            NodesForDragDrop dragData = args.Data.GetData(typeof(NodesForDragDrop)) as NodesForDragDrop;
            if (dragData?.SourceControl != null)
            {
                MapEndPoint mapEndPoint = dragData.SourceControl as MapEndPoint;
                if (mapEndPoint != null)
                {
                    // Screen coordinates become client coordinates and then drawing-document
                    // coordinates, because the host shape bounds are in document space.
                    Point point = PointToClient(new Point(args.X, args.Y));
                    PointF position = CoordinateConverter.ConvertMouseToDrawingDocument(point.X, point.Y, nDrawingView, false);
                    // Dropping onto the endpoint the nodes were dragged from is refused.
                    if (mapEndPoint.GetControlInNevronWrapper.Bounds.Contains(new NPointF(position)))
                    {
                        args.Effect = DragDropEffects.None;
                        return;
                    }
                }
            }

            // Any other NodesForDragDrop payload may be copied; data of another type is rejected.
            args.Effect = dragData != null ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void DragNodesFromSummary(NodesForDragDrop dragData, PointF location, MapEndPoint mapEndPoint)
        {
            List<NodeData> nodeForChanging = dragData.NodeData;
            // Only nodes flagged as summarized are moved; if there are none, nothing is paused or
            // changed.
            List<NodeData> summarizedNodes = nodeForChanging.Where(i => i.IsSummarized).ToList();
            if (!summarizedNodes.Any())
                return;

            RunLongRunningMethod(() =>
            {
                // History, view initialisation, transaction notifications and shape and selection
                // events are suspended for the whole move and switched back on at the end of this
                // delegate.
                HistoryService.Pause();
                nDrawingView.BeginInit();
                nDrawingView.Selection.DeselectAll();

                DisableTransactionCommited();
                _log.Debug("DragNodesFromSummary: start");
                DisableShapeFormEvents();
                DisableSelectionEvents();

                // The drag source's follow-up action runs before any node is moved.
                if (dragData.ActionAfterDragDrop != null)
                    dragData.ActionAfterDragDrop();

                UndoRedoContainerCommand commandContainer = new UndoRedoContainerCommand();
                commandContainer.AddCommand(MoveNodesFromSummary(location, mapEndPoint, summarizedNodes));

                // If the endpoint has no nodes left, its host shape is deleted on the control's
                // thread through Invoke. That delete joins the same container, so one undo
                // restores both the endpoint and the moved nodes.
                if (!mapEndPoint.HasNodes)
                {
                    Invoke((MethodInvoker)(() =>
                    {
                        commandContainer.AddCommand(DeleteNodes(new List<NRectangleShape>(), new List<NWinFormControlHostShape>() { mapEndPoint.GetControlInNevronWrapper }, null));
                    }));

                }

                // A dummy history transaction is recorded alongside the container command, as in
                // the icon-size path.
                AddDummyTransaction(commandContainer.CommandName);
                UndoRedoManager.AddCommand(commandContainer);

                EnableSelectionEvents();
                RunMapDataChangedEvent();

                UpdateEdgeDisplayOptions();
                UpdateStatusBar();
                EnableTransactionCommited();
                EnableShapeFormEvents();
                UpdateEdgeDisplayOptions();
                nDrawingView.EndInit();
                HistoryService.Resume();
                UpdateUndoRedoButtons();

                _log.Debug("DragNodesFromSummary: end");

            }, Client.Properties.Resources.LSGUICODE_VK0_1, Client.Properties.Resources.LSGUICODE_VK0_2);
        }

        internal MoveToSummaryControlCommand MoveNodesFromSummary(PointF location, MapEndPoint mapEndPoint, List<NodeData> nodeForChanging)
        {
            List<NRectangleShape> list = AddNodes(nodeForChanging);
            if (list.Any())
            {
                // The calculator receives one copy of the drop location per new shape, and each
                // GetNextPlaceholderLocation call yields the next position for the next shape.
                NodeLocationCalculator nodeLocationCalculator = new NodeLocationCalculator(list.Select(n => location).ToList());
                foreach (NRectangleShape item in list)
                {
                    item.Location = new NPointF(nodeLocationCalculator.GetNextPlaceholderLocation());
                    // The shape location is copied back into the node's style, so the model
                    // matches the drawing.
                    item.NodeData().Style.Location = item.Location.ToPointF();
                    item.NodeData().Label.NearestCenterOfEdge = LabelNearestCenterOfEdge.Right;
                    AdjustLabelPostion(item);
                }
            }
            _log.DebugFormat("MoveNodesFromSummary: {0} nodes added", list.Count);

            // The summarized flag is cleared on every passed node, including when AddNodes
            // returned no shapes.
            nodeForChanging.ForEach(i => i.IsSummarized = false);

            // This collects every map edge touching a moved node, per node. For example, if moved
            // nodes A and B share edge A–B, that edge appears in the list twice.
            List<EdgeData> edgesToCreate = nodeForChanging.SelectMany(node => _mapData.Edges.Where(x => x.TargetNodeId == node.Id || x.SourceNodeId == node.Id)).ToList();
            List<UndoRedoEdge> edgesAdded = new List<UndoRedoEdge>();

            // A SQLite connection to the map file is opened with the cached map password and
            // disposed after the edges are written. The returned entities are wrapped as
            // UndoRedoEdge for the command.
            using (SQLiteConnectionProvider sQLiteConnectionProvider = new SQLiteConnectionProvider(_mapData.MapPath, null, () => CredentialsCache.Instance.GetMapPassword(_mapData.MapPath)))
            {
                DirectDataAccessorsFactory dataAccessorFactory = new DirectDataAccessorsFactory();
                dataAccessorFactory.Initialize(new DefaultStorage(sQLiteConnectionProvider));
                edgesAdded.AddRange(mapEntityManager.AddEdges(edgesToCreate, dataAccessorFactory).Select(x => new UndoRedoEdge(x)).ToList());
            }

            // The logged count is the number of edges requested, not the number AddEdges returned.
            _log.DebugFormat("MoveNodesFromSummary: {0} edges added", edgesToCreate.Count);

            foreach (NodeData nodeData in nodeForChanging)
            {
                // The nodes are removed from the endpoint only after their shapes and edges exist
                // on the map.
                mapEndPoint.RemoveNodeById(nodeData.Id);
            }

            mapEndPoint.GetControlInNevronWrapper.Control = mapEndPoint;
            return new MoveToSummaryControlCommand(mapEndPoint, nodeForChanging, edgesToCreate, list, edgesAdded, this, true);
        }

        /// <summary>
        /// This returns, for each hosted MapEndPoint, the nodes present in the before snapshot but
        /// absent from the after snapshot, keyed by the host shape id.
        /// </summary>
        internal Dictionary<MapEndPoint, List<NodeData>> EndpointsToMoveFromSummary(Dictionary<int, List<DiscoveredNodeEntry>> endPointsBefore, Dictionary<int, List<DiscoveredNodeEntry>> endPointsAfter)
        {
            Dictionary<MapEndPoint, List<NodeData>> mapEndpointWithNodes = new Dictionary<MapEndPoint, List<NodeData>>();
            foreach (KeyValuePair<int, NWinFormControlHostShape> item in WinFormControlHostShapes)
            {
                MapEndPoint mapEndpoint = item.Value.Control as MapEndPoint;
                if (mapEndpoint != null)
                {
                    int mapEndpointId = item.Key;
                    List<DiscoveredNodeEntry> movedNodeIds = new List<DiscoveredNodeEntry>();
                    // Example: before {7: [a, b, c]} and after {7: [b]} gives a and c. Except
                    // compares entries by their equality and drops duplicates.
                    if (endPointsBefore.ContainsKey(mapEndpointId) && endPointsAfter.ContainsKey(mapEndpointId))
                    {
                        movedNodeIds.AddRange(endPointsBefore[mapEndpointId].Except(endPointsAfter[mapEndpointId]));
                    }
                    else if (endPointsBefore.ContainsKey(mapEndpointId) && !endPointsAfter.ContainsKey(mapEndpointId))
                    {
                        // If the id is missing from the after snapshot, every earlier entry counts
                        // as moved. If it is missing from the before snapshot, the list stays
                        // empty.
                        movedNodeIds.AddRange(endPointsBefore[mapEndpointId]);
                    }
                    List<NodeData> nodeData = movedNodeIds.Select(nodeEntry => _mapData.Nodes.ById[nodeEntry.NodeID]).ToList();
                    // Every hosted endpoint gets an entry, even when its list is empty.
                    mapEndpointWithNodes.Add(mapEndpoint, nodeData);
                }
            }

            return mapEndpointWithNodes;
        }
    }
}
