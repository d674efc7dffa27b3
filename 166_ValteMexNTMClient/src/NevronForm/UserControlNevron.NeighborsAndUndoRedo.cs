/*
 * Adds discovered neighbours of chosen nodes to the diagram as one undoable step, and keeps the
 * diagram's HistoryService and the separate UndoRedoManager in step during undo and redo.
 * Neighbour adding reads the map database, adds nodes and edges, and refreshes icons, end points
 * and views. It then swaps the Nevron transaction it recorded for a dummy entry with the same
 * name, paired with an AddNodesToMapCommand in UndoRedoManager. Undo and Redo compare the top
 * history entry's Description with the manager's next command name to decide whether both
 * histories step or only HistoryService does. Both run under undoRedoLock and set
 * IsUndoInProgress, AllowRemoveNode and AllowRemoveEdge only while a step runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Nevron.Diagram;
using Nevron.Diagram.WinForm;
using Nevron.Dom;
using Nevron.GraphicsCore;
using ValteMex.NTM.Client.Controller;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.UndoRedo;
using ValteMex.NTM.Client.UserControls.MapEndPoint;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.MapModel.Interface;

// ReSharper disable RedundantExtendsListEntry

namespace ValteMex.NTM.Client.NevronForm
{
    using ValteMex.NTM.Client.UserControls;
    using ValteMex.NTM.Client.Properties;

    public partial class UserControlNevron : UserControl, IMapLayout, IUndoRedo
    {
        #region Private methods

        /// <summary>
        /// Adds neighbours for provided nodes
        /// </summary>
        /// <param name="nRectangleShapes">Nodes to add neighbours for</param>
        private void AddNeighbors(List<NRectangleShape> nRectangleShapes)
        {
            // The whole body runs inside RunLongRunningMethod, so a progress dialog with the two
            // resource texts is shown while the database is read and the diagram is changed.
            RunLongRunningMethod(() =>
            {
                _log.Debug("Add neighbours: start");

                // Node IDs of the selected shapes are the seed for the neighbour lookup.
                var initialNodes = nRectangleShapes.Select(x => x.NodeData().DiscoveryResult.NodeID).ToList();
                // Positions are captured before anything changes; NodeLocationCalculator later
                // uses them to place the new nodes.
                PointF[] currentPositions = nRectangleShapes.Select(n => n.Location.ToPointF()).ToArray();

                List<NodeData> nodes2add = new List<NodeData>();
                List<EdgeData> edges2add = new List<EdgeData>();

                // Opens the map's SQLite file with the password from CredentialsCache; the finally
                // block disposes it on every path, including exceptions and the case where nothing
                // is added.
                var provider = new SQLiteConnectionProvider(_mapData.MapPath, null, () => CredentialsCache.Instance.GetMapPassword(_mapData.MapPath));
                try
                {
                    DirectDataAccessorsFactory dataAccessors = new DirectDataAccessorsFactory();
                    dataAccessors.Initialize(new DefaultStorage(provider));
                    IEnumerable<int> neighborsIds = NodeNeighborsHelper.GetNeighbours(initialNodes, _mapData, dataAccessors);
                    // MapController fills nodes2add and edges2add, choosing only those shared
                    // discovery nodes whose NodeID is in the neighbour list.
                    MapController.AddNeighbors(_mapData, dataAccessors, nodes2add, edges2add,
                        SharedDiscoveryNodes.Where(i => neighborsIds.Contains(i.NodeID)).ToList());
                    _log.DebugFormat("Add neighbours: adding {0} nodes and {1} edges to map", nodes2add.Count, edges2add.Count);
                    mapEntityManager.SetPlaceForNewNodes(nodes2add);

                    // With no new nodes, no transaction is started and the diagram and history
                    // stay as they were.
                    if (nodes2add.Any())
                    {
                        // Paired with EnableTransactionCommited further down; the steps between
                        // them run inside the transaction opened on the next line.
                        DisableTransactionCommited();
                        HistoryService.StartTransaction(AddNodesToMapCommand.Name);
                        // BeginInit and EndInit bracket batches of shape changes; each BeginInit
                        // in this method has a matching EndInit.
                        NDrawDocument.BeginInit();

                        List<NRectangleShape> addedNodes = new List<NRectangleShape>();
                        foreach (NodeData nodeData in nodes2add)
                        {
                            NRectangleShape shape = mapEntityManager.AddNode(nodeData);
                            addedNodes.Add(shape);
                                AddNodeDataToMap(nodeData);
                        }

                        // AddEdges may yield null for an edge it did not create; those are dropped
                        // before wrapping the rest as UndoRedoEdge.
                        var UndoRedoEdges = AddEdges(edges2add, dataAccessors)
                            .Where(edge => edge != null)
                            .Select(mapEdge => new UndoRedoEdge(mapEdge))
                            .ToList();

                        // Collects existing shapes at either end of a new edge whose stroke is the
                        // selected style. Except with the added nodes plus a null entry removes
                        // both the new shapes and any port whose shape is not an NRectangleShape.
                        List<NRectangleShape> shapesToUpdateLabels = UndoRedoEdges
                            .Select(x => x.StartPort.Shape as NRectangleShape)
                            .Union(UndoRedoEdges.Select(x => x.EndPort.Shape as NRectangleShape))
                            .Distinct()
                            .Except(addedNodes.Union(new NRectangleShape[] { null }))
                            .Where(shape => shape.Style.StrokeStyle == _selectedStyle)
                            .ToList();

                        // End points are recomputed from all map edges and nodes before icons are
                        // refreshed, so icon updates see the new connections.
                        _mapData.EndPoints = MapEndPointHelper.GetMapEndPoints(_mapData.Edges, 
                                                                _mapData.Nodes.Select(x => x.DiscoveryResult).ToList());

                        foreach (NRectangleShape shape in shapesToUpdateLabels)
                        {
                            NodeData nodeData = shape.NodeData();
                            // The third argument is true while a node has fewer attached
                            // connections than its discovery result involves, e.g. 2 attached of 3
                            // involved gives true.
                            UpdateNodeIcon(nodeData, shape,
                                nodeData.AttachedConnections < nodeData.DiscoveryResult.InvolvedConnectionsCount, false);
                        }

                        NDrawDocument.EndInit();
                        RunMapDataChangedEvent();
                        
                        // Runs after EndInit and the map-data event, so the tree and edge display
                        // options see the finished node set.
                        UpdateNetworkTreeChecks(_mapData.Name, nodes2add, null);
                        NDrawDocument.BeginInit();
                        UpdateEdgeDisplayOptions();
                        NDrawDocument.EndInit();
                        UpdateStatusBar();
                        
                        // Each new node gets its label below it and the next placeholder position
                        // derived from the original selection's positions.
                        NodeLocationCalculator nodeLocationCalculator = new NodeLocationCalculator(currentPositions);

                        foreach (var addedNode in addedNodes)
                        {
                            addedNode.NodeData().Label.NearestCenterOfEdge =
                                LabelNearestCenterOfEdge.Bottom;
                            addedNode.Location = new NPointF(nodeLocationCalculator.GetNextPlaceholderLocation());
                        }

                        EnableTransactionCommited();
                        NDrawDocument.BeginInit();
                        // The originally selected nodes get their icons refreshed with false, as
                        // their neighbours are now on the map.
                        foreach (NRectangleShape nRectangleShape in nRectangleShapes)
                        {
                            UpdateNodeIcon(nRectangleShape.NodeData(), nRectangleShape, false, false); 
                        }
                        NDrawDocument.EndInit();
                        HistoryService.Commit();
                       
                        // The committed Nevron transaction named AddNodesToMapCommand.Name is
                        // removed only if it is on top of the stack. AddDummyTransaction and the
                        // AddNodesToMapCommand then take its place, so a later Undo matches the
                        // name to UndoRedoManager.NextUndoCommandName and runs the command.
                        if (HistoryService.UndoStack.Count > 0 && HistoryService.UndoStack[HistoryService.UndoStack.Count - 1].Description.Equals(AddNodesToMapCommand.Name))
                            HistoryService.UndoStack.RemoveAt(HistoryService.UndoStack.Count - 1);
                        AddDummyTransaction(AddNodesToMapCommand.Name);
                        UndoRedoManager.AddCommand(new AddNodesToMapCommand(nodes2add, edges2add, addedNodes, UndoRedoEdges, this));

                        UpdateUndoRedoButtons();
                        // Shape form events are re-enabled only on the path where nodes were
                        // added.
                        this.EnableShapeFormEvents();
                        _log.Debug("Add neighbours: finish");
                    }
                }
                finally
                {
                    if (provider != null) provider.Dispose();
                }
            }, Resources.LSGUICODE_VK0_1, Resources.LSGUICODE_VK0_2);
        }

        /// <summary>
        /// Runs the given action behind a wait screen with the given texts, centred on this
        /// control, e.g. Location (100, 50) and size 800x600 give Center (500, 350).
        /// </summary>
        public void RunLongRunningMethod(Action longRunningMethod, string progressDialogText, string progressDialogLabelText)
        {
            ProgressDialogVisualizer progress = new ProgressDialogVisualizer()
            {
                ProgressDialogText = progressDialogText,
                ProgressDialogLabelText = progressDialogLabelText,
                StartPosition = FormStartPosition.CenterScreen,
                Center = new Point(Location.X + Width/2, Location.Y + Height/2)
            };

            progress.ShowWaitScreen(() =>
            {
                // The action touches diagram controls, so it is marshalled to the UI thread with
                // Invoke, which blocks the wait-screen callback until the action returns.
                Invoke(new MethodInvoker(() =>
                {
                    longRunningMethod();
                }));
            });        
        }

        /// <summary>
        /// Calculate text offset for text shape depends on its position
        /// </summary>
        /// <param name="shape">Shape, that uses text shape</param>
        /// <param name="textShape">Text shape</param>
        /// <param name="label">Label</param>
        /// <param name="position">Text position</param>
        /// <returns>Point with position offset</returns>
        private PointF CalculateTextOffsetDependsOnPosition(
            NRectangleShape shape, NTextShape textShape, LabelData label, TextPositionEnum position)
        {
            // Sets the label's alignment and nearest edge for the chosen side and returns a 7-unit
            // offset towards that side, e.g. Left gives right alignment and (-7, 0). Any other
            // value returns (0, 0) and leaves the label unchanged.
            switch (position)
            {
                case TextPositionEnum.Right:
                    label.TextAlignment = LabelTextAlignment.Left;
                    label.NearestCenterOfEdge = LabelNearestCenterOfEdge.Right;
                    return new PointF(7, 0);
                case TextPositionEnum.Left:
                    label.TextAlignment = LabelTextAlignment.Rigth;
                    label.NearestCenterOfEdge = LabelNearestCenterOfEdge.Left;
                    return new PointF(-7, 0);
                case TextPositionEnum.Top:
                    label.TextAlignment = LabelTextAlignment.Center;
                    label.NearestCenterOfEdge = LabelNearestCenterOfEdge.Top;
                    return new PointF(0, -7);
                case TextPositionEnum.Bottom:
                    label.TextAlignment = LabelTextAlignment.Center;
                    label.NearestCenterOfEdge = LabelNearestCenterOfEdge.Bottom;    
                    return new PointF(0, 7);
                default:
                    return new PointF(0, 0);
            }
        }
        
        #endregion

        internal void AddMissingVlanLabels()
        {
            mapEntityManager.AddMissingVlanLabels();
        }

        /// <summary>
        /// Steps back one entry in both histories when they match, or only in HistoryService
        /// otherwise, then restores tool state and refreshes the views.
        /// </summary>
        public void Undo()
        {
            lock (undoRedoLock)
            {
                Console.WriteLine("Undo 1 HistoryService.Status = {0}", HistoryService.Status);
                // i always equals the last index, so the loop removes trailing entries that are
                // not NTransaction until an NTransaction is on top or the stack is empty.
                int i = HistoryService.UndoStack.Count - 1;

                while (i >= 0 && !(HistoryService.UndoStack[HistoryService.UndoStack.Count - 1] is NTransaction))
                {
                    HistoryService.UndoStack.RemoveAt(i);
                    i--;
                }

                // On initial opening of map there is problems with hotkey undo, so in this condition we added that undo will be called if only there is something to undo
                if (!UndoRedoManager.CanUndo() || HistoryService.UndoStack.Count == 0) return;

                // These flags are set for the duration of the undo and reset to false once it
                // finishes.
                IsUndoInProgress = AllowRemoveEdge = AllowRemoveNode = true;
                if (_edgeToolTip != null) _edgeToolTip.Hide();
                // The connector tool is disabled during undo and its previous Enabled value is
                // restored afterwards; AllowCreateDisconnected is always set back to true.
                var enabled = connectorTool.Enabled;
                connectorTool.Enabled = false;
                connectorTool.AllowCreateDisconnected = false;


                var transaction = HistoryService.UndoStack[HistoryService.UndoStack.Count - 1];

                if (transaction == null) return;
                var commandName = transaction.Description;

                // A matching name means the top entry is a dummy paired with an UndoRedoManager
                // command, so both histories step back together.
                if (commandName.Equals(UndoRedoManager.NextUndoCommandName))
                {
                    HistoryService.Undo();
                    UndoRedoManager.Undo();
                }
                else if (commandName.Equals(MoveElementsCommand.Name))
                {
                    // We need to add move node command in UndoRedoManager with label location from before move
                    UndoRedoManager.AddCommand(new MoveElementsCommand(this)); // This move node command came from HistoryService and lost label location, so re add it in UndoRedoManager
                    HistoryService.Undo();
                    UndoRedoManager.Undo();
                }
                else
                {
                    HistoryService.Undo();
                }

                // Label heights are re-synced before the flags are cleared and the views
                // refreshed.
                FixNodeTextHeights();
                AllowRemoveNode = false;
                IsUndoInProgress = false;
                AllowRemoveEdge = false;
                connectorTool.Enabled = enabled;
                connectorTool.AllowCreateDisconnected = true;
                RefreshAllViews();
                UpdateStatusBar();
                UpdateUndoRedoButtons();
                // Records when the last undo finished.
                LastUndoRedoTime = DateTime.Now;

                Console.WriteLine("Undo 2 HistoryService.Status = {0}", HistoryService.Status);
            }
        }

        public void AddEndPointShape(EndPointData data)
        {
            MapEntity.EndPointShapes.Add(data);
        }

        /// <summary>
        /// Mirrors Undo: steps both histories when the top redo entry's name matches
        /// UndoRedoManager.NextRedoCommandName, otherwise only HistoryService.
        /// </summary>
        public void Redo()
        {
            lock (undoRedoLock)
            {
                Console.WriteLine("Redo 1 HistoryService.Status = {0}", HistoryService.Status);
                // The buttons are refreshed even when nothing can be redone, so their state
                // matches the empty stacks.
                if (!UndoRedoManager.CanRedo() || HistoryService.RedoStack.Count == 0)
                {
                    // in order to UpdateUndoRedoButtons when we can't redo
                    UpdateUndoRedoButtons();
                    return;
                }

                if (_edgeToolTip != null) _edgeToolTip.Hide();
                var transaction = HistoryService.RedoStack.Count > 0 ?
                    HistoryService.RedoStack[HistoryService.RedoStack.Count - 1] : null;

                // This return comes before IsUndoInProgress, AllowRemoveNode and AllowRemoveEdge
                // are set, so it leaves them as they were.
                if (transaction == null) return;
                AllowRemoveNode = AllowRemoveEdge = IsUndoInProgress = true;
                string commandName = transaction.Description;

                if (commandName.Equals(UndoRedoManager.NextRedoCommandName))
                {
                    HistoryService.Redo();
                    UndoRedoManager.Redo();
                }
                else
                {
                    HistoryService.Redo();
                }
                // Redoing a layout also recalculates node connections and fits the view to the
                // content.
                if (commandName.Equals(LayoutCommand.Name))
                {
                    // Recalc connections for loaded map
                    UpdateNodeConnections(true);
                    FitToContentToolStripMenuItemClick();
                }
                FixNodeTextHeights();
                IsUndoInProgress = false;
                AllowRemoveNode = AllowRemoveEdge = false;
                RefreshAllViews();
                UpdateStatusBar();
                UpdateUndoRedoButtons();
                LastUndoRedoTime = DateTime.Now;

                Console.WriteLine("Redo 2 HistoryService.Status = {0}", HistoryService.Status);
            }
        }

        /// <summary>
        /// Re-measures the first text shape on the active layer and, if its height no longer
        /// matches the measured text height times LabelHeightCoeficient, resizes every node and its
        /// label.
        /// </summary>
        private void FixNodeTextHeights()
        {
            // Node text size changes after clicking undo/redo.
            // The description bar text does strange things when the node position is changed and you press undo.
            var textShape = NDrawDocument.ActiveLayer.Children(Nevron.Diagram.Filters.NFilters.Shape2D)
                .OfType<NTextShape>()
                .FirstOrDefault();
            if (textShape != null)
            {
                if (HistoryService != null)
                {
                    // History is paused so these size adjustments are not recorded as new undo
                    // entries; each Pause here is matched by a Resume.
                    HistoryService.Pause();
                }
                var textHeight = TextRenderer.MeasureText(textShape.Text, nDrawingView.Font).Height * LabelHeightCoeficient;
                if (textHeight != textShape.Height)
                {
                    if (HistoryService != null)
                    {
                        HistoryService.Pause();
                    }
                    // ToList takes a snapshot of the node shapes before they are adjusted.
                    foreach (NRectangleShape node in RectangleShapes.Select(i => i.Value).ToList())
                    {
                        AdjustSizeAndLabelPostion(node);
                    }
                    if (HistoryService != null)
                    {
                        HistoryService.Resume();
                    }
                }
                if (HistoryService != null)
                {
                    HistoryService.Resume();
                }
            }
        }

        /// <summary>
        /// The map counts as changed whenever the document history has something to undo.
        /// </summary>
        public bool IsChanged()
        {
            return NDrawDocument.HistoryService.CanUndo();
        }

        /// <summary>
        /// Both histories are cleared together, keeping the name pairing between them consistent.
        /// </summary>
        public void RefreshHistory()
        {
            NDrawDocument.HistoryService.Restart();
            UndoRedoManager.Reset();
        }

        /// <summary>
        /// This and the other Raise methods below forward to members of this control that do the
        /// work.
        /// </summary>
        internal void RaiseRefreshHistory()
        {
            RefreshHistoryForAllTabs();
        }

        /// <summary>
        /// Forwards to RecalculateEndPointsForAllTabs, which is named for updating end points
        /// across all tabs.
        /// </summary>
        internal void RaiseRecalculateEndPointsForAllTabs()
        {
            RecalculateEndPointsForAllTabs();
        }

        /// <summary>
        /// Forwards a single removed custom connection to NotifyRemoveCustomConnection.
        /// </summary>
        internal void RaiseNotifyRemoveCustomConnection(EdgeData edge)
        {
            NotifyRemoveCustomConnection(edge);
        }

        /// <summary>
        /// Forwards a single added custom connection to NotifyAddCustomConnection.
        /// </summary>
        internal void RaiseNotifyAddCustomConnection(EdgeData edge)
        {
            NotifyAddCustomConnection(edge);
        }

        /// <summary>
        /// Forwards a batch of added custom connections to MultiAddCustomConnection.
        /// </summary>
        internal void RaiseMultiAddCustomConnection(List<EdgeData> edges)
        {
            MultiAddCustomConnection(edges);
        }

        /// <summary>
        /// Lets other code refresh the status bar after changing the map.
        /// </summary>
        internal void RaiseUpdateStatusBar()
        {
            UpdateStatusBar();
        }

        /// <summary>
        /// Forwards a batch of removed custom connections to MultiRemoveCustomConnection.
        /// </summary>
        internal void RaiseMultiRemoveCustomConnection(List<EdgeData> edges)
        {
            MultiRemoveCustomConnection(edges);
        }

        /// <summary>
        /// Forwards to UpdateEdgeDisplayOptions, which AddNeighbors also calls inside a BeginInit
        /// and EndInit pair.
        /// </summary>
        internal void RaiseUpdateEdgeDisplayOptions()
        {
            UpdateEdgeDisplayOptions();
        }

        /// <summary>
        /// Lets other code refresh the undo and redo buttons, as Undo and Redo do after each step.
        /// </summary>
        internal void RaiseUpdateUndoRedoButtons()
        {
            UpdateUndoRedoButtons();
        }

        /// <summary>
        /// Passes nodes added and removed to the network tree for the named map; AddNeighbors calls
        /// the same method with null for removals.
        /// </summary>
        internal void RaiseUpdateNetworkTreeChecks(string mapName, List<NodeData> nodes2add, List<NodeData> nodes2remove)
        {
            UpdateNetworkTreeChecks(mapName, nodes2add, nodes2remove);
        }
    }
}
