/*
 * Handles nodes dropped onto the diagram. It reads a NodesForDragDrop payload, hands drops from a
 * MapEndPoint summary control to DragNodesFromSummary, and otherwise adds only nodes not yet on
 * the map. New nodes go into _mapData first. Inside RunLongRunningMethod, endpoints are
 * recomputed, nodes are split into summarized and separate sets, shapes, edges and summaries are
 * created, and every step is gathered into one UndoRedoContainerCommand for UndoRedoManager.
 * Shape-form events, selection events and transaction commits are switched off for the batch and
 * switched back on near its end, between BeginInit and EndInit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Nevron.Collections;
using Nevron.Diagram;
using Nevron.Diagram.Filters;
using Nevron.Diagram.Layout;
using Nevron.Diagram.WinForm;
using Nevron.Dom;
using Nevron.GraphicsCore;
using ValteMex.Logging;
using ValteMex.NTM.Client.Controller;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.NevronForm.DragAndDrop;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.UndoRedo;
using ValteMex.NTM.Client.UserControls.MapEndPoint;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Discovery;
using ValteMex.NTM.MapModel.Comparers;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.MapModel.Interface;

namespace ValteMex.NTM.Client.NevronForm
{
    /// <summary>
    /// Handles, displays and interacts with map nodes
    /// </summary>
    public partial class UserControlNevron : UserControl, IMapLayout, IUndoRedo
    {
        /// <summary>
        /// Handles the DragDrop event of the controlDestination control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="DragEventArgs"/> instance containing the event data.</param>
        private void ControlDestinationDragDrop(object sender, DragEventArgs args)
        {
            _log.Debug("Drag and drop: start");
            var dataOnDrag = args.Data.GetData(typeof(NodesForDragDrop)) as NodesForDragDrop;
            // Drops whose data holds no NodesForDragDrop are ignored without logging.
            if (dataOnDrag == null)
            {
                return;
            }

            // NodeData is counted when present; otherwise the Nodes list is counted.
            _log.DebugFormat("Dropping {0} nodes", dataOnDrag.NodeData != null ? dataOnDrag.NodeData.Count : dataOnDrag.Nodes.Count);

            // The event's screen coordinates become client coordinates, then drawing-document
            // coordinates, so nodes land where the mouse was released.
            var mapPoint = PointToClient(new Point(args.X, args.Y));
            var location = CoordinateConverter.ConvertMouseToDrawingDocument(mapPoint.X, mapPoint.Y, nDrawingView, true);
            // A MapEndPoint source means the nodes are being dragged out of a summary control,
            // which follows a separate path.
            if (dataOnDrag.SourceControl is MapEndPoint mapEndPoint)
            {
                DragNodesFromSummary(dataOnDrag, location, mapEndPoint);
                return;
            }
            else
            {
                // Nodes whose NodeID is already a key in _mapData.Nodes.ById are dropped from the
                // list, so re-dropping existing nodes adds no duplicates; if every node is already
                // present, nothing happens.
                var nodesToDragDrop = dataOnDrag.Nodes.Where(x => !_mapData.Nodes.ById.ContainsKey(x.NodeID)).ToList();
                if (!nodesToDragDrop.Any())
                {
                    return;
                }

                // Captured before EndPoints is reassigned below, so EndpointsToMoveFromSummary can
                // compare the earlier grouping with the recomputed one.
                var endPointsBefore = _mapData.EndPoints;
                var newNodes = MapController.ConvertToNodeData(nodesToDragDrop, _mapData.MapPath);
                // The new nodes must be in _mapData.Nodes before the lambda runs, because the
                // endpoint recomputation reads discovery results from every node in that
                // collection.
                _mapData.Nodes.AddRange(newNodes);
                
                var newEdges = AddEdgesForNewNodesOnMap(newNodes);

                // Both lists are filled inside the lambda.
                var separateNodes = new List<NodeData>();
                var nodesForSummary = new List<NodeData>();
                RunLongRunningMethod(
                    () =>
                    {
                        var commandContainer = new UndoRedoContainerCommand();
                        var errorMessage = commandContainer.CommandName;
                        _mapData.EndPoints = MapEndPointHelper.GetMapEndPoints(_mapData.Edges,
                                _mapData.Nodes.Select(x => x.DiscoveryResult).ToList());

                        // Counts endpoints among the recomputed set for the new nodes only; this
                        // count is compared with the threshold below.
                        var endpointsCount = MapEndPointHelper.GetEndpointsCount(_mapData.EndPoints, newNodes);

                        var autoSummarizeEndpointsThreshold = AutoSummarizeEndpointsThreshold;
                        // An out argument is always overwritten by TryParse, so the failure branch
                        // restores the default. A setting of "25" gives 25; a missing or
                        // non-numeric setting gives AutoSummarizeEndpointsThreshold.
                        if (!int.TryParse(ConfigurationManager.AppSettings.Get("autoSummarizeEndpointsThreshold"), out autoSummarizeEndpointsThreshold))
                        {
                            autoSummarizeEndpointsThreshold = AutoSummarizeEndpointsThreshold;
                        }
                        // At or above the threshold, GetFilteredEndpoints picks the new nodes to
                        // summarize; below it, FilterEndpointBySummary decides using this control.
                        // With a threshold of 10, a count of 12 takes the first branch and 9 the
                        // second.
                        var summarizedEndpoints = endpointsCount >= autoSummarizeEndpointsThreshold
                            ? MapEndPointHelper.GetFilteredEndpoints(_mapData.EndPoints, newNodes)
                            : MapEndPointHelper.FilterEndpointBySummary(this, newNodes);

                        // Flattens the per-endpoint lists into one list of nodes that go into
                        // summaries.
                        nodesForSummary.AddRange(from x in summarizedEndpoints.Values from y in x select y);
                        // Every new node not in a summary, by NodeDataComparer equality, becomes a
                        // separate shape.
                        separateNodes.AddRange(newNodes.Except(nodesForSummary, new NodeDataComparer()));
                        
                        // Keeps new edges touching a separate node at either end; Distinct removes
                        // an edge matched twice when both of its ends are separate.
                        var edges4SeparateNodes = (from x in separateNodes
                            from y in newEdges
                            where y.SourceNodeId == x.Id || y.TargetNodeId == x.Id
                            select y)
                            .Distinct()
                            .ToList();
                        
                        // Refreshes the icons of the currently selected shapes using
                        // HasHiddenNeighbors, which now sees the added nodes; ToList takes a
                        // snapshot before any icon changes.
                        foreach (
                            var rectangleShape in nDrawingView.Selection.Nodes.Filter(NFilters.Shape2D).OfType<NRectangleShape>().ToList())
                        {
                            var nodeData = rectangleShape.NodeData();
                            UpdateNodeIcon(nodeData, rectangleShape, HasHiddenNeighbors(nodeData), false);
                        }

                        // Document changes are batched until EndInit, and the selection is cleared
                        // before new shapes are inserted.
                        NDrawDocument.BeginInit();
                        nDrawingView.Selection.DeselectAll();
                        DisableTransactionCommited();

                        _log.DebugFormat("{0}: start", errorMessage);
                        DisableShapeFormEvents();
                        DisableSelectionEvents();
                        // Separate nodes are placed around the drop location together with their
                        // edges; summarize commands follow, so undo covers both.
                        var addNodesCommand = AddNodesToMap(separateNodes, location, edges4SeparateNodes);
                        commandContainer.AddCommand(addNodesCommand);
                        var summarizeCommands = SummarizeNewNodes(summarizedEndpoints);
                        foreach (var command in summarizeCommands)
                        {
                            commandContainer.AddCommand(command);
                        }

                        // For endpoints whose membership changed, summarized nodes are moved out
                        // to a point 10 units right of the summary's top edge. A summary left with
                        // no nodes is deleted through Invoke on the control's thread.
                        foreach (var keyValuePair in EndpointsToMoveFromSummary(endPointsBefore, _mapData.EndPoints))
                        {
                            var nodesToMove = keyValuePair.Value.Where(x => x.IsSummarized).ToList();
                            if (nodesToMove.Any())
                            {
                                var summary = keyValuePair.Key;
                                commandContainer.AddCommand(MoveNodesFromSummary(new PointF(summary.Right + 10, summary.Top), summary, nodesToMove));
                                if (!summary.HasNodes)
                                {
                                    Invoke(
                                        (MethodInvoker)
                                        (() => commandContainer.AddCommand(DeleteNodes(new List<NRectangleShape>(),
                                            new List<NWinFormControlHostShape> {summary.GetControlInNevronWrapper}, null))));
                                }
                            }
                        }

                        // Only SummarizeCommand entries, which create new summary controls,
                        // trigger the layout; moves into existing summaries do not.
                        var resultCommand = summarizeCommands.Where(x => x is SummarizeCommand).Cast<SummarizeCommand>().ToList();
                        if (resultCommand.Any())
                        {
                            // The selection is built from the inserted shapes, the summary host
                            // controls and the shapes stored in their Tag, and the symmetrical
                            // layout is applied to that selection.
                            nDrawingView.Selection.DeselectAll();
                            nDrawingView.Selection.MultiSelect(
                                new NNodeList(addNodesCommand.InsertedNodes.ToList()));

                            var controls = resultCommand.Select(x => x.MapEndPoint.GetControlInNevronWrapper).ToList();
                            nDrawingView.Selection.MultiSelect(new NNodeList(controls));

                            var shapes = controls.Select(x => x.Tag as NShape).ToList();
                            nDrawingView.Selection.MultiSelect(new NNodeList(shapes));
                            var layout = LayoutHelper.AcceptLayoutForSelectedNodes("NevronSymmetricalLayout", this);
                            foreach (var command in resultCommand)
                            {
                                // The host control's Name is parsed as the endpoint id to find its
                                // EndPointShapes entry; a non-numeric Name makes int.Parse throw.
                                var id = int.Parse(command.MapEndPoint.GetControlInNevronWrapper.Name);
                                command.EndPointData =
                                    _mapData.EndPointShapes.FirstOrDefault(x => x.EndPointDataId == id);
                            }

                            commandContainer.AddCommand(layout);
                        }

                        AddDummyTransaction(errorMessage);
                        // The whole drop becomes a single undo step.
                        UndoRedoManager.AddCommand(commandContainer);
                        EnableSelectionEvents();
                        RunMapDataChangedEvent();
                        UpdateNetworkTreeChecks(_mapData.Name, newNodes, null);
                        UpdateEdgeDisplayOptions();
                        UpdateStatusBar();
                        EnableTransactionCommited();
                        EnableShapeFormEvents();

                        NDrawDocument.EndInit();
                        UpdateUndoRedoButtons();
                        _log.DebugFormat("{0}: end", errorMessage);
                    }, Resources.LSGUICODE_VK0_1, Resources.LSGUICODE_VK0_2);
            }
            _log.Debug("Drag and drop: finish");
        }

        /// <summary>
        /// Each key is looked up in RectangleShapes, and keys with no shape are skipped. An
        /// endpoint without a summary control gets a new one and a SummarizeCommand. Otherwise the
        /// nodes are marked IsSummarized and added to the existing control, with a
        /// MoveToSummaryControlCommand. A null dictionary gives an empty list.
        /// </summary>
        private List<IUndoRedoCommand> SummarizeNewNodes(Dictionary<int, List<NodeData>> endPointsDict)
        {
            var result = new List<IUndoRedoCommand>();
            if (endPointsDict == null)
            {
                return result;
            }

            foreach (var keyValuePair in endPointsDict)
            {
                RectangleShapes.TryGetValue(keyValuePair.Key, out var endPointShape);
                if (endPointShape != null)
                {
                    var mapEndPoint = endPointShape.MapEndPoint();
                    if (mapEndPoint == null)
                    {
                        var controlHost = MapEndPointHelper.AddSummaryControlWithEndPoints(endPointShape, keyValuePair.Value, this, NodesDrapDropManager);
                        result.Add(new SummarizeCommand(endPointShape, keyValuePair.Value, new List<EdgeData>(),
                            new List<NRectangleShape>(), new List<UndoRedoEdge>(), this, NodesDrapDropManager,
                            controlHost.Control as MapEndPoint, false));
                    }
                    else
                    {
                        foreach (var nodeData in keyValuePair.Value)
                        {
                            nodeData.IsSummarized = true;
                            MapEndPointHelper.AddNewNodeToMapEndPoint(mapEndPoint, nodeData);
                        }

                        mapEndPoint.GetControlInNevronWrapper.Control = mapEndPoint;
                        result.Add(new MoveToSummaryControlCommand(mapEndPoint, keyValuePair.Value, new List<EdgeData>(), new List<NRectangleShape>(), new List<UndoRedoEdge>(), this, false));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Creates shapes for the separate nodes, spreads them from the drop location, and writes
        /// their edges through a SQLite connection to the map file. The password comes from
        /// CredentialsCache, and the connection is disposed by the using block. Returns a command
        /// holding the nodes, edges, shapes and lines so the addition can be undone.
        /// </summary>
        private AddNodesToMapCommand AddNodesToMap(List<NodeData> separateNodes, PointF location, List<EdgeData> edges4SeparateNodes)
        {
            var addedShapes = AddNodes(separateNodes);
            if (addedShapes.Any())
            {
                // The calculator gets one copy of the drop location per shape, and
                // GetNextPlaceholderLocation is called once per shape to give each its own
                // position.
                var nodeLocationCalculator = new NodeLocationCalculator(addedShapes.Select(n => location).ToList());

                foreach (var nRectangleShape in addedShapes)
                {
                    var nodeData = nRectangleShape.NodeData();
                    nRectangleShape.Location = new NPointF(nodeLocationCalculator.GetNextPlaceholderLocation());
                    // The node's stored style location is kept equal to the shape's position, with
                    // its label set to the left before the label is repositioned.
                    nodeData.Style.Location = nRectangleShape.Location.ToPointF();
                    nodeData.Label.NearestCenterOfEdge = LabelNearestCenterOfEdge.Left;
                    AdjustLabelPostion(nRectangleShape);
                }
            }

            _log.DebugFormat("{0} separate nodes added", addedShapes.Count);

            var addedLines = new List<UndoRedoEdge>();
            using (var connectionProvider =
                new SQLiteConnectionProvider(_mapData.MapPath, null, () => CredentialsCache.Instance.GetMapPassword(_mapData.MapPath)))
            {
                var directDataAccessor = new DirectDataAccessorsFactory();
                directDataAccessor.Initialize(new DefaultStorage(connectionProvider));
                // Only edges returned by AddEdges are wrapped as UndoRedoEdge lines for the
                // command.
                addedLines.AddRange(
                    mapEntityManager.AddEdges(edges4SeparateNodes, directDataAccessor)
                        .Select(x => new UndoRedoEdge(x)).ToList());
            }

            _log.DebugFormat("{0} separate nodes added", addedLines.Count);
            return new AddNodesToMapCommand(separateNodes, edges4SeparateNodes, addedShapes, addedLines, this);
        }

        /// <summary>
        /// Handles the Click event of the AddNeighborsToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void AddNeighborsToolStripMenuItemClick(object sender, EventArgs e)
        {
            // Only rectangle shapes in the selection are passed on; other selected nodes are
            // ignored.
            var result = nDrawingView.Selection.Nodes.OfType<NRectangleShape>().ToList();
            AddNeighbors(result);
        }
    }
}
