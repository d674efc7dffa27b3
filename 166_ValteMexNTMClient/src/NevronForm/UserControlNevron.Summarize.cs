/*
 * Supports copy/paste and summarizing for the map drawing view. Copy collects the selected
 * rectangle shapes, the tagged edges touching them and the summarized nodes of any selected
 * endpoint controls, then hands them to the NodesCopy subscriber; paste only raises NodesPaste.
 * Summarizing either folds an endpoint's nodes into a new summary control or moves unsummarized
 * nodes into an existing one. Each batch is wrapped in one UndoRedoContainerCommand, so a single
 * undo reverses the whole operation, and the view is then refreshed and deselected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Nevron.Diagram;
using Nevron.Diagram.Filters;
using Nevron.Diagram.WinForm;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.MapDetails;
using ValteMex.NTM.Client.NevronForm.DragAndDrop;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.UndoRedo;
using ValteMex.NTM.Client.UserControls;
using ValteMex.NTM.Client.UserControls.MapEndPoint;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.MapModel;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.MapModel.Interface;
using Point = System.Drawing.Point;

// ReSharper disable RedundantNameQualifier

namespace ValteMex.NTM.Client.NevronForm;

public partial class UserControlNevron : UserControl, IMapLayout, IUndoRedo
{
    internal void RaiseCopyMenuClick()
    {
        // Nothing is gathered unless a copy handler is attached.
        if (NodesCopy != null)
        {
            var edgesData = new Dictionary<int, string>();

            var selectedNodes = nDrawingView.Selection.Nodes.OfType<NRectangleShape>().ToList();
            // An edge is kept if either end is selected, so edges leading to unselected shapes are
            // included; edges without a Tag are skipped.
            var ePairs = DisplayedEdges.Where(i =>(selectedNodes.Contains(i.FromShape) || selectedNodes.Contains(i.ToShape)) && i.Tag != null).ToList();
            foreach (var pair in ePairs)
            {
                // Keyed by edge tag Id, so an edge reached twice is stored once, mapping its Id to
                // the edge's runtime type name.
                edgesData[(pair.Tag as EdgeShapeTag).Id] = pair.GetType().ToString();
            }

            var nodes = selectedNodes.Select(x => x.NodeData().ShallowCopy()).ToList();

            // Selected endpoint controls carry their rectangle shape in Tag; hosts whose Tag is
            // not a rectangle shape become null and are dropped.
            var endPoints = nDrawingView.Selection.Nodes.OfType<NWinFormControlHostShape>().ToList().Select(x => x.Tag as NRectangleShape).Where(x => x!=null).ToList();
            var tempEndPoints = new List<Tuple<NodeData, List<NodeData>, EndPointData>>();
            
            foreach (var endPoint in endPoints)
            {
                var endPointNodeSummary = endPoint.NodeData().ShallowCopy();

                // Prevents a duplicate entry when the endpoint's own rectangle was also selected
                // directly.
                if (nodes.FirstOrDefault(i => i.Id == endPointNodeSummary.Id) == null)
                {
                    nodes.Add(endPointNodeSummary);
                }
                
                var endPointNodes = EndPointsByNodeId(endPointNodeSummary.Id);

                if (endPointNodes != null)
                {
                    // Each tuple pairs the endpoint node with copies of only its summarized child
                    // nodes and the matching EndPointShapes entry, which is null if none matches
                    // the discovery NodeID.
                    tempEndPoints.Add(new Tuple<NodeData, List<NodeData>, EndPointData>(endPointNodeSummary, endPointNodes.Where(x => x.IsSummarized).Select(i => i.ShallowCopy()).ToList(), _mapData.EndPointShapes.FirstOrDefault(x => x.EndPointDataId == endPointNodeSummary.DiscoveryResult.NodeID)));
                }
            }

            NodesCopy(this, new CopyPasteEventArgs { NodesInBuffer = nodes, EdgesStyleType = edgesData, SourceNDrawDocumentBounds = NDrawDocument.Bounds.ToRectangleF(),EndPointShapes = tempEndPoints});
        }
    }

    internal void RaisePasteMenuClick()
    {
        if (NodesPaste != null)
        {
            // Unlike copy, paste sends empty arguments and fills no buffer here.
            NodesPaste(this,new CopyPasteEventArgs());
        }
    }

    internal void SetNodesDragDropManager(DragAndDrop.NodesDrapDropManager manager)
    {
        _nodesDrapDropManager = manager;
    }
    
    #region Summarize/Unsummarize

    private void NDrawingViewMouseClick(object sender, MouseEventArgs e)
    {
        if (!isNodeDeleting)
        {
            // The cursor tool is restored only when the move tool is disabled and the map is not
            // in move mode, and never while a node deletion is in progress.
            if (!nDrawingView.Controller.Tools.GetToolByName(NDWFR.ToolMove).Enabled && !MapMode.Equals(MoveMapMode))
            {
                SetMapCursorTool(MapMode);
            }
        }
    }

    internal bool OnCheckIfNodeRoleCanBeUpdated(int id, ref string message)
    {
        // Copying the delegate to a local keeps the null check and the call on the same handler;
        // with no subscriber the role update is allowed.
        var temp = CheckIfNodeRoleCanBeUpdated;
        return temp == null || temp(id, ref message);
    }

    private void SummarizetoolStripMenuItemClick(object sender, EventArgs e)
    {
        var selectedShapes = nDrawingView.Selection.Nodes.Filter(NFilters.Shape2D).OfType<NRectangleShape>().ToList();
        if (!selectedShapes.Any())
            return;

        SummarizeEndpoints(selectedShapes);
    }

    public void SummarizeEndpoints(List<NRectangleShape> selectedShapes)
        {
        RunLongRunningMethod(() =>
        {
            var summaryCommands = new UndoRedoContainerCommand();

            //We need to deactivate Nevron's history service, because otherwise they create it's own commands even if we set "UpdateHistory"  argument to false
            HistoryService.Pause();
            foreach (var endpointShape in selectedShapes)
            {
                var nodeData = endpointShape.NodeData();

                // Null means the node is not an endpoint, and the shape is skipped.
                var nodesInEndPoint = EndPointsByNodeId(nodeData.Id);
                // An endpoint that already shows a summary control only absorbs its nodes that are
                // not yet summarized; otherwise a new summary is built from all its nodes.
                if (endpointShape.MapEndPoint() != null && nodesInEndPoint != null)
                {
                    // Intersect keeps endpoint nodes that are also unsummarized nodes of the map,
                    // comparing by the entries' equality.
                    var nodesAreNotInSummary = nodesInEndPoint.Intersect(MapEntity.Nodes.Where(i => !i.IsSummarized)).ToList();
                    MoveNodesToSummary(RectangleShapes.Where(i => nodesAreNotInSummary.Select(k => k.Id).Contains(i.Key)).Select(j => j.Value).ToList(), nodeData.Id);
                }
                else if (nodesInEndPoint != null && nodesInEndPoint.Any())
                {
                    var ids = nodesInEndPoint.Select(i => i.Id);
                    var endpointNodeShapes = RectangleShapes.Where(i => ids.Contains(i.Key)).Select(j => j.Value).ToList();

                    SummarizeCommand command = null;
                    // Invoke runs the deletion synchronously on the control's thread, so command
                    // is assigned before the null check below.
                    this.Invoke((MethodInvoker)(() =>
                    {
                        // The command type is passed so DeleteNodes builds a SummarizeCommand; the
                        // cast yields null for any other result, and that endpoint is then left
                        // unsummarized.
                        command = DeleteNodes(endpointNodeShapes, new List<NWinFormControlHostShape>(), typeof(SummarizeCommand)) as SummarizeCommand;
                    }));

                    if (command != null)
                    {
                        command.TrySetSourceNode(endpointShape);
                        command.TrySetDrapDropManager(NodesDrapDropManager);
                        var shape = MapEndPointHelper.AddSummaryControlWithEndPoints(endpointShape, nodesInEndPoint, this, NodesDrapDropManager);
                        command.MapEndPoint = shape.Control as MapEndPoint;

                        summaryCommands.AddCommand(command);
                    }
                }
            }
            // Resumed before the batch is registered, so only the container command below enters
            // the undo history.
            HistoryService.Resume();

            // If no endpoint produced a command, nothing is recorded and the view is not
            // refreshed.
            if (summaryCommands.HasCommands)
            {
                UndoRedoManager.AddCommand(summaryCommands);
                AddDummyTransaction(summaryCommands.CommandName);
                UpdateUndoRedoButtons();

                RefreshAllViews();
                SetMapCursorTool(MapMode);
                nDrawingView.Selection.DeselectAll();
            }
        }, Resources.LSGUICODE_VK0_1, Resources.LSGUICODE_VK0_2);
    }

    private void MoveToSummarizeToolStripMenuItemClick(object sender, EventArgs e)
    {
        TryToMoveToSummarySelectedNodes();
    }

    private void MoveNodesToSummary(List<NRectangleShape> selectedNodes, int? sourceNodeID = null)
    {
        // && binds tighter than ||: returns on an empty list, or when a source id is given but is
        // not a key of EndPoints.
        if (!selectedNodes.Any() || sourceNodeID.HasValue && !MapEntity.EndPoints.ContainsKey(sourceNodeID.Value))
            return;

        var moveCommands = new UndoRedoContainerCommand();
        foreach (var shape in selectedNodes)
        {
            var nodeData = shape.NodeData();
            int id;
            if (!sourceNodeID.HasValue)
            {
                // Without a source id, the owning endpoint is the first entry whose node list
                // contains this node's Id.
                var endpoints = MapEntity.EndPoints.FirstOrDefault(x =>
                    x.Value.Any(i => i.NodeID == nodeData.Id));
                
                // FirstOrDefault yields a default pair (key 0, null list) when no endpoint owns
                // the node, so such nodes are skipped.
                if (endpoints.Equals(new KeyValuePair<int, List<DiscoveredNodeEntry>>()))
                {
                    continue;
                }

                id = endpoints.Key;
            }
            else
            {
                // With a source id, a node not listed under that endpoint is skipped rather than
                // moved.
                if (!MapEntity.EndPoints[sourceNodeID.Value].Contains(nodeData.DiscoveryResult))
                    continue;
                id = sourceNodeID.Value;
            }
            
            // Nodes whose endpoint has no host shape, or whose host is not a MapEndPoint, are
            // skipped.
            WinFormControlHostShapes.TryGetValue(id, out NWinFormControlHostShape endpointShape);
            if (endpointShape == null)
                continue;
            
            var mapEndPoint = endpointShape.Control as MapEndPoint;
            if (mapEndPoint == null)
                continue;

            // The flag is set before deletion, so it stays set even if the returned command is not
            // a MoveToSummaryControlCommand.
            nodeData.IsSummarized = true;
            var moveToSummaryCommand = DeleteNodes(new List<NRectangleShape> { shape }, new List<NWinFormControlHostShape>(), typeof(MoveToSummaryControlCommand)) as MoveToSummaryControlCommand;
            if (moveToSummaryCommand != null)
            {
                moveToSummaryCommand.TrySetMapEndPointControl(mapEndPoint);
                MapEndPointHelper.AddNewNodeToMapEndPoint(mapEndPoint, nodeData);
                // Assigning the control back to its wrapper host makes the host pick up the node
                // just added.
                mapEndPoint.GetControlInNevronWrapper.Control = mapEndPoint;
                moveCommands.AddCommand(moveToSummaryCommand);
            }
        }

        if (moveCommands.HasCommands)
        {
            UndoRedoManager.AddCommand(moveCommands);
            AddDummyTransaction(moveCommands.CommandName);
            UpdateUndoRedoButtons();
            nDrawingView.Selection.DeselectAll();
            RefreshAllViews();
            SetMapCursorTool(MapMode);
        }
        
    }

    internal void TryToMoveToSummarySelectedNodes()
    {
        // The selection is read before the long-running work starts, so later selection changes do
        // not affect which nodes move.
        var selectedNodes = nDrawingView.Selection.Nodes.Filter(NFilters.Shape2D).OfType<NRectangleShape>().ToList();
        RunLongRunningMethod(() =>
        {
            MoveNodesToSummary(selectedNodes);
        }, Resources.LSGUICODE_VK0_1, Resources.LSGUICODE_VK0_2);
    }

    private void UnSummarizeToolStripMenuItemClick(object sender, EventArgs e)
    {
        // Only 2D rectangle shapes are considered; an empty selection does nothing.
        var selectedShapes = nDrawingView.Selection.Nodes.Filter(NFilters.Shape2D).OfType<NRectangleShape>().ToList();
        if (!selectedShapes.Any())
            return;

        UnsummarizeEndpoints(selectedShapes);
    }
    #endregion
}
