/*
 * Expands summarized endpoint groups on the map back into separate node shapes, and handles the
 * events raised by endpoint summary controls. UnsummarizeEndpoints does its work through
 * RunLongRunningMethod. For each selected node that hosts a MapEndPoint control, it clears the
 * members' summary flags, places them around the node, adds their node and edge shapes inside one
 * document init block, and removes the summary control. All per-node undo commands are gathered
 * into one container and registered together. The event handlers select, zoom, show details for,
 * or delete members of a summary control, keeping _mapData, undo history and views in step.
 */
using System;
using Nevron.Diagram;
using System.Reflection;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using Nevron.Diagram.Shapes;
using System.Collections.Generic;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.UserControls;
using ValteMex.NTM.MapModel.Interface;
using ValteMex.NTM.Client.UndoRedo;
using ValteMex.NTM.Client.Controller;
using System.Linq;
using System.Drawing;
using ValteMex.NTM.Client.NevronForm.DragAndDrop;
using System.Windows.Forms;
using Nevron.Diagram.WinForm;
using Nevron.UI;
using Nevron.UI.WinForm.Controls;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Common;
using ValteMex.NTM.Client.UserControls.MapEndPoint;
using ValteMex.NTM.Discovery.Models;
using Infragistics.Win.UltraWinTree;
using ValteMex.Logging;
using Nevron.Diagram.Layout;

namespace ValteMex.NTM.Client.NevronForm
{
    /// <summary>
    /// Containt Map Control
    /// </summary>
    public partial class UserControlNevron : UserControl, IMapLayout, IUndoRedo
    {
        /// <summary>
        /// Unsummarize endpoint, show all members
        /// </summary>
        public void UnsummarizeEndpoints(List<NRectangleShape> selectedNodes)
        {
                RunLongRunningMethod(() =>
                {
                    // One container collects every per-node command, so unsummarizing several
                    // nodes is undone as a single step.
                    var command = new UndoRedoContainerCommand();
                    foreach (var node in selectedNodes)
                    {
                        NWinFormControlHostShape wrapShape;
                        var nodeData = node.NodeData();
                        // wrapShape stays null when no hosted control is registered for this node
                        // id.
                        WinFormControlHostShapes.TryGetValue(nodeData.Id, out wrapShape);
                        if (_mapData.EndPoints.ContainsKey(nodeData.Id) || wrapShape != null)
                        {
                            // Only a node with a hosted control does any work below; other nodes
                            // add nothing to the command.
                            if (wrapShape != null)
                            {
                                // A host whose control is not a MapEndPoint is skipped.
                                if (wrapShape.Control is MapEndPoint endpointControl)
                                {
                                    var endpointNodesData = endpointControl.GetEndPointsData();
                                    endpointNodesData.ForEach(i => i.IsSummarized = false);
                                    // The calculator is seeded with the summary node's own
                                    // location, and each member takes the next location it hands
                                    // out.
                                    var placeCalculator = new NodeLocationCalculator(new List<PointF> { nodeData.Style.Location });
                                    endpointNodesData.ForEach(n => n.Style.Location = placeCalculator.GetNextPlaceholderLocation());
                                    // Paired with EndInit further down, so every node and edge
                                    // shape added in between is grouped inside one init block.
                                    NDrawDocument.BeginInit();
                                    var nodes = AddNodes(endpointNodesData);
                                    
                                    foreach(var endpoint in nodes)
                                    {
                                        AdjustLabelPostion(endpoint);
                                    }

                                    // Picks only edges linking a member to the summary node
                                    // itself, in either direction: for member A and summary S,
                                    // both A→S and S→A are taken, while A→B is not.
                                    var edgesData = endpointNodesData.SelectMany(x => _mapData.Edges.Where(y => (y.SourceNodeId == x.Id && y.TargetNodeId == nodeData.Id) || (y.TargetNodeId == x.Id && y.SourceNodeId == nodeData.Id))).ToList();
                                    List<UndoRedoEdge> edges;

                                    // The SQLite connection to the map file uses the cached map
                                    // password and is disposed right after AddEdges, which reads
                                    // through accessors built on that storage.
                                    using (var connectionProvider = new SQLiteConnectionProvider(_mapData.MapPath, getPassword: () => CredentialsCache.Instance.GetMapPassword(_mapData.MapPath)))
                                    {
                                        var context = new DirectDataAccessorsFactory();
                                        context.Initialize(new DefaultStorage(connectionProvider));
                                        edges = AddEdges(edgesData, context).Select(x => new UndoRedoEdge(x)).ToList();
                                    }

                                    // Layout options are applied only to edges that produced a
                                    // line shape.
                                    ChangeEdgeLayoutOptions(DisplayFieldsForEdgeLabel, edges.Where(x => x.LineShape != null).Select(x => x.LineShape).ToList());
                                    UpdateEdgeDisplayOptions();
                                    FixLinksForNodes(edges.Select(x => x.LineShape).ToList());

                                    NDrawDocument.EndInit();

                                    // The endpoint shape is read before RemoveSummaryControl runs,
                                    // so the command receives it as it was while the summary was
                                    // still attached.
                                    var endPointShape = node.MapEndPoint();
                                    
                                    IUndoRedoCommand unsummarizingCommand = null;

                                    MapEndPointHelper.RemoveSummaryControl(node, this, NodesDrapDropManager, MapEntity.EndPointShapes, false);
                                    unsummarizingCommand = new SummarizeCommand(node, endpointNodesData, edgesData, nodes, edges, this, NodesDrapDropManager, endPointShape, true);

                                    command.AddCommand(unsummarizingCommand);

                                    // The tag is cast with as and used directly, so a node without
                                    // a NodeShapeTag would throw here.
                                    var tag = node.Tag as NodeShapeTag;
                                    tag.MapEndPoint = null;
                                    tag.MapEndPointConnector = null;
                                }
                            }
                        }
                    }
                  
                    // History, buttons, views and the cursor tool are updated only when at least
                    // one node was actually expanded.
                    if (command.HasCommands)
                    {
                        UndoRedoManager.AddCommand(command);
                        AddDummyTransaction(command.CommandName);
                        UpdateUndoRedoButtons();
                        RefreshAllViews();
                        SetMapCursorTool(MapMode);
                    }
                }, Resources.LSGUICODE_VK0_1, Resources.LSGUICODE_VK0_2);
        }

        #region DrawDrop

        /// <summary>
        /// Asks the owner to supply a manager, but only when none is set yet and a handler is
        /// subscribed.
        /// </summary>
        private void InitializeDragDropManager()
        {
            if (_nodesDrapDropManager == null && OnNeedToSetDragDropManager != null)
            {
                OnNeedToSetDragDropManager(this, new EventArgs());
            }
        }

        #endregion

        #region Endpoint's Events 

        /// <summary>
        /// Tree senders deselect the shape and zoom the control to the view's horizontal scale;
        /// tool strip senders make the shape the sole selection; any other sender is ignored.
        /// </summary>
        internal void OnMapEndPointGotFocus(object sender, MapEndPointEventArgs e)
        {
            if (sender is Infragistics.Win.UltraWinTree.UltraTree)
            {
                nDrawingView.Selection.Deselect(e.Shape);
                e.MapEndPoint.ZoomControl(nDrawingView.ScaleX);
            }
            else if (sender is ToolStrip)
            {
                nDrawingView.Selection.Deselect(e.Shape);
                nDrawingView.Selection.SingleSelect(e.Shape);
            }
        }

        /// <summary>
        /// Deleting the last member removes the whole hosted shape through DeleteNodes; otherwise
        /// only that member and its edges leave the map data.
        /// </summary>
        internal void OnMapEndPointNodeDelete(object sender, MapEndPointEventArgs e)
        {
            var nodeData = _mapData.Nodes.FirstOrDefault(i => i.Id == e.Node.Id);
            if (nodeData != null)
            {
                var control = e.Shape.Control as MapEndPoint;
                if (control.HasOnlyOneNode)
                {
                    //Trantaction should start before deselect all 
                    HistoryService.Pause();
                    nDrawingView.BeginInit();
                    nDrawingView.Selection.DeselectAll();
                    nDrawingView.EndInit();
                    HistoryService.Resume();

                    // The wrapper's Control is set back to this control before the wrapper is
                    // passed to DeleteNodes.
                    var wrapper = control.GetControlInNevronWrapper;
                    wrapper.Control = control;
                    isNodeDeleting = true;
                    // History is paused while the delete command runs on the UI thread through
                    // Invoke, which waits for it to finish; a dummy transaction with the command's
                    // name is then added.
                    HistoryService.Pause();
                    Invoke(new MethodInvoker(() =>
                    {
                        UndoRedoManager.AddCommand(DeleteNodes(new List<NRectangleShape>(), new List<NWinFormControlHostShape> { wrapper }));
                    }));
                    HistoryService.Resume();
                    AddDummyTransaction(RemoveNodesFromMapCommand.Name);
                    isNodeDeleting = false;
                }
                else
                {
                    nodeData.IsSummarized = false;
                    _mapData.Nodes.Remove(nodeData);
                    // Walking backwards keeps RemoveAt from shifting indices not yet visited: if
                    // edges 2 and 3 both match, removing 3 and then 2 misses neither.
                    for (int i = _mapData.Edges.Count - 1; i >= 0; i--)
                    {
                        if (_mapData.Edges[i].SourceNodeId == nodeData.Id ||
                            _mapData.Edges[i].TargetNodeId == nodeData.Id)
                        {
                            _mapData.Edges.RemoveAt(i);
                        }
                    }
                    MapEndPointHelper.RemoveNodeFromMapEndPoint(control, nodeData);
                    var undoRedoCommand = new DeleteNodeFromSummaryControlCommand(control, nodeData, this);
                    UndoRedoManager.AddCommand(undoRedoCommand);
                    AddDummyTransaction(undoRedoCommand.CommandName);
                }
                UpdateStatusBar();
                UpdateUndoRedoButtons();
                // The removed node is passed so the network tree can update its check state for
                // this map.
                UpdateNetworkTreeChecks(_mapData.Name, null, new List<NodeData>() { nodeData });
                RefreshAllViews();
            }
        }

        internal void OnMapEndPointNodePropertiesClick(object sender, MapEndPointEventArgs e)
        {
            // Unknown node ids are ignored, and no details are shown.
            var nodeData = _mapData.Nodes.FirstOrDefault(i => i.Id == e.Node.Id);
            if (nodeData != null)
            {
                ShowNodeDetails(true, nodeData.DiscoveryResult, e.MapEndPoint);
            }
        }

        internal void OnMapEndPointNodeSelected(object sender, MapEndPointEventArgs e)
        {
            var nodeData = _mapData.Nodes.FirstOrDefault(i => i.Id == e.Node.Id);
            if (nodeData != null)
            {
                // All map selection is cleared before the member's details are shown.
                nDrawingView.Selection.DeselectAll();
                ShowNodeDetails(false, nodeData.DiscoveryResult, e.MapEndPoint);
                RefreshAllViews();
            }
        }

        internal void OnMapEndPointNodePropertiesClear(object sender, MapEndPointEventArgs e)
        {
            ClearNodeDetails();
        }

        /// <summary>
        /// Resets the zoom to 1, undoing the scale-based zoom applied when a tree sender gave the
        /// control focus.
        /// </summary>
        internal void OnMapEndPointLostFocus(object sender, MapEndPointEventArgs e)
        {
            e.MapEndPoint.ZoomControl(1);
        }

        #endregion


        public bool ConnectorToolActivated { get; set; }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
