/*
 * Handlers behind the diagram's context menu cover the background, zoom, fitting to content, label
 * placement, alignment, icon size, deletion, the node-details side bar and icon settings, and most
 * of them hand off to methods in other parts of this partial class. Where a diagram edit should
 * not be undone through Nevron's own history, HistoryService is paused around it; for alignment
 * and deletion, an app-level undo command is then built from state captured before the edit.
 * DeleteNodes detaches the change handlers, removes edges, nodes and endpoint summary controls,
 * resizes the document and reattaches the handlers, then returns an undo command whose type is
 * chosen by commandType.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Windows.Forms;
using Nevron.Diagram;
using Nevron.Diagram.WinForm;
using Nevron.GraphicsCore;
using ValteMex.Logging;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.IconsLayout;
using ValteMex.NTM.Client.MapDetails;
using ValteMex.NTM.Client.NevronForm.DragAndDrop;
using ValteMex.NTM.Client.UndoRedo;
using ValteMex.NTM.Client.UserControls.MapEndPoint;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.MapModel;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.MapModel.Interface;

namespace ValteMex.NTM.Client.NevronForm
{
    public partial class UserControlNevron : UserControl, IMapLayout, IUndoRedo
    {
        #region Background Controls

        private void SetBackgroundImageToolStripMenuItemClick(object sender, EventArgs args)
        {
            SetBackgroundWithDialog();
        }

        private void RemoveBackgroundToolStripMenuItemClick(object sender, EventArgs args)
        {
            RemoveBackground();
        }

        private void EditMapPropertiesToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (EditMapPropertiesClick != null)
            {
                EditMapPropertiesClick(this, e);
            }
        }

        private void FitBackgroundToScreenToolStripMenuItemClick(object sender, EventArgs args)
        {
             // A plain colour fill has no image to fit, so nothing happens; the cast below assumes
             // every other fill style here is an NImageFillStyle.
             if (NDrawDocument.BackgroundStyle.FillStyle is NColorFillStyle)
                 return;

            var ts = (NImageFillStyle) NDrawDocument.BackgroundStyle.FillStyle;
            // Tiled images are fitted to the screen, while every other texture layout is only
            // centred.
            if (ts.TextureMappingStyle.MapLayout == MapLayout.Tiled)
            {
                FitBackground();
            }
            else
            {
                CenterBackground();
            }
        }

        private void ZoomInToolStripMenuItemClick(object sender, EventArgs args)
        {
            ZoomIn();
        }

        private void ZoomOutToolStripMenuItemClick(object sender, EventArgs args)
        {
            ZoomOut();
        }

        #endregion

        #region FitToContent
        public void FitToContentToolStripMenuItemClick()
        {
            // Pausing history keeps the resize out of Nevron's undo transactions. The document is
            // fitted to the control's client size with a 5-unit margin, and only NShape elements
            // count toward its bounds.
            HistoryService.Pause();
            NDrawDocument.SizeToContent(
                sizeConstraint: new NSizeF(ClientSize),
                sizeMargins: new NMargins(5f),
                filter: Nevron.Diagram.Filters.NFilters.TypeNShape);
            HistoryService.Resume();
        }
        #endregion

        #region Text offset

        /// <summary>
        /// Only 2D rectangle shapes in the selection are handled, and connectors and other selected
        /// items are ignored. Missing label data is created on first use so that Offset can be
        /// stored.
        /// </summary>
        private void SetTextOffsetDependsOnPosition(TextPositionEnum position)
        {
            var nodes = nDrawingView.Selection.Nodes.Filter(Nevron.Diagram.Filters.NFilters.Shape2D).OfType<NRectangleShape>().ToList();

            foreach (var node in nodes)
            {
                var nodeData = node.NodeData();

                if (nodeData.Label == null)
                {
                    nodeData.Label = new LabelData();
                }
                var labelShape = node.LabelShape();
                // The new offset is saved in the node's label data before AdjustLabelPostion runs,
                // because that call is expected to place the label shape from the stored data.
                nodeData.Label.Offset = CalculateTextOffsetDependsOnPosition(node, labelShape, nodeData.Label, position);

                AdjustLabelPostion(node);
                // The label's horizontal alignment is copied from Label.TextAlignment as it stands
                // after the offset was calculated, cast directly to Nevron's HorzAlign, so the two
                // enums must keep matching values.
                labelShape.Style.TextStyle.StringFormatStyle.HorzAlign = (HorzAlign)nodeData.Label.TextAlignment;
            }
        }

        /// <summary>
        /// The "right of node" item passes TextPositionEnum.Left and the "left of node" item passes
        /// Right. Keep this pairing consistent with how CalculateTextOffsetDependsOnPosition reads
        /// the value.
        /// </summary>
        private void RightOfNodeToolStripMenuItemClick(object sender, EventArgs e)
        {
            SetTextOffsetDependsOnPosition(TextPositionEnum.Left);
        }

        private void LeftOfNodeToolStripMenuItemClick(object sender, EventArgs e)
        {
            SetTextOffsetDependsOnPosition(TextPositionEnum.Right);
        }

        private void TopOfNodeToolStripMenuItemClick(object sender, EventArgs e)
        {
            SetTextOffsetDependsOnPosition(TextPositionEnum.Top);
        }

        private void BottomOfNodeToolStripMenuItemClick(object sender, EventArgs e)
        {
            SetTextOffsetDependsOnPosition(TextPositionEnum.Bottom);
        }

        #endregion

        #region Align nodes
        /// <summary>
        /// Updates node`s layout according to frontend sending data
        /// </summary>
        /// <param name="selectedAlignment">Values from NodeAlignHelper class</param>
        public void AcceptAlignForSelectedNodes(NodeAlignment selectedAlignment)
        {
            try
            {
                var selectedNodes = nDrawingView.Selection.Nodes;
                // Alignment needs at least two selected nodes. The count includes every selected
                // node, so the filtered rectangle list below can still hold fewer than two, and
                // the finally block refreshes the views even on this early return.
                if (selectedNodes.Count <= 1)
                {
                    return;
                }

                var allSelectedNodes = selectedNodes.Filter(Nevron.Diagram.Filters.NFilters.Shape2D).OfType<NRectangleShape>().ToList();
                // The old locations are captured before aligning, in the same order as
                // allSelectedNodes, so that AlignmentCommand can pair nodes with their old and new
                // positions by index.
                var lastAlignment = allSelectedNodes.Select(node => node.Location).ToList();
                // History is paused so that the move is recorded only by the app's
                // AlignmentCommand and not as a separate Nevron transaction.
                HistoryService.Pause();
                NodeAlignHelper.AlignSelectedNodes(selectedAlignment, allSelectedNodes);
                HistoryService.Resume();
                AddDummyTransaction(AlignmentCommand.Name);
                UndoRedoManager.AddCommand(
                    new AlignmentCommand(this,
                        allSelectedNodes,
                        lastAlignment,
                        allSelectedNodes.Select(node => node.Location).ToList()));

                // The undo and redo buttons are refreshed after the command is pushed so that Undo
                // becomes available at once.
                UpdateUndoRedoButtons();
            }
            catch (Exception ex)
            {
                _log.Error("Error has occurred during accepting align for specified nodes: ", ex);
                // History is resumed here as well, so that an exception thrown inside
                // AlignSelectedNodes does not leave Nevron's history paused.
                HistoryService.Resume();
            }
            finally
            {
                RefreshAllViews();
            }
        }
        #endregion

        #region Change nodes' icon size

        private void SmallToolStripMenuItemClick(object sender, EventArgs e)
        {
            UpdateSelectedNodesIconSize(ImageHelper.SmallIconSize);
        }

        private void MediumToolStripMenuItemClick(object sender, EventArgs e)
        {
            UpdateSelectedNodesIconSize(ImageHelper.MediumIconSize);
        }

        private void LargeToolStripMenuItemClick(object sender, EventArgs e)
        {
            UpdateSelectedNodesIconSize(ImageHelper.LargeIconSize);
        }
        #endregion

        #region Delete node
        private void DeleteNodeToolStripMenuItemClick(object sender, EventArgs args)
        {
            DeleteSelectedNodes();
        }
        #endregion

        #region NodeDetailsSideBar
        private void NodeDetailsToolStripMenuItemClick(object sender, EventArgs args)
        {
            ShowNodeDetails(visible: true);
        }
        #endregion

        #region IconSettings
        /// <summary>
        /// Before opening the dialog, an icon rule is added for each machine type found on the map.
        /// The dialog opens for the first selected rectangle node, or without a node when nothing
        /// suitable is selected. If a node is selected but has no node data, no dialog is shown.
        /// </summary>
        public void DisplayIconSettingsWindow()
        {
            AddMissingMachineTypeRules();
            var selectedNode = nDrawingView
                .Selection
                .Nodes
                .Filter(Nevron.Diagram.Filters.NFilters.Shape2D)
                .OfType<NRectangleShape>()
                .ToList()
                .FirstOrDefault();

            if (selectedNode != null)
            {
                var nodeData = selectedNode.NodeData();

                if (nodeData != null)
                {
                    var iconEditorForm = new IconSettingsForm(IconManager.Instance, ConfigsLocationHolder.IconsConfigFilePath, nodeData);
                    // ShowDialog makes the form modal and owned by this control, so map
                    // interaction is blocked until it closes.
                    iconEditorForm.ShowDialog(this);
                }
            }
            else
            {
                var iconEditorForm = new IconSettingsForm(IconManager.Instance, ConfigsLocationHolder.IconsConfigFilePath);
                iconEditorForm.ShowDialog(this);
            }
        }

        private void IconSettingsToolStripMenuItemClick(object sender, EventArgs e)
        {
            DisplayIconSettingsWindow();
        }

        private void AddMissingMachineTypeRules()
        {
            var iconManager = IconManager.Instance;
            // The map data is grouped by machine type, and one machine type is taken from each
            // group's discovery result.
            var distinctMachineTypes = this._mapData.GetDistinctGroups(NodeFilterName.MachineType).Select(x => x.DiscoveryResult.MachineType);
            iconManager.AddMissingMachineTypeRules(distinctMachineTypes);
        }
        #endregion

        #region DetailForm Region


        /// <summary>
        /// The side bar receives the map data and two update callbacks. When no node is passed, the
        /// node is resolved from the current selection. If nothing subscribes to NodeDetailsAppear,
        /// the call does nothing.
        /// </summary>
        public void ShowNodeDetails(bool visible = false, DiscoveredNodeEntry node = null, MapEndPoint mapEndPoint = null)
        {
            NodeDetailsAppear?.Invoke(
                this,
                new SideBarNodeDetailsEventArgs
                {
                    MapData = _mapData,
                    DiscoveredNode = node ?? GetDiscoveredNodeBySelection(),
                    OnCustomPropertiesUpdated = OnCustomPropertiesUpdated,
                    OnNodeDetailsUpdated = OnNodeDetailsUpdated,
                    MakeVisible = visible,
                    MapEndPoint = mapEndPoint
                });
        }

        public void ClearNodeDetails()
        {
            NodeDetailsClear?.Invoke(this, new EventArgs());
        }

        #endregion

        #region UndoRedo
        /// <summary>
        /// Endpoint shapes store their endpoint-data id as their Name, so int.Parse throws if a
        /// name is not numeric. Each summary records the owning rectangle from Tag, the matching
        /// endpoint data (null when no entry has that id), the summarized nodes and the hosted
        /// MapEndPoint control.
        /// </summary>
        private List<UndoRedoEndPointSummary> GetUndoRedoEndPoints(List<NWinFormControlHostShape> endpointShapes)
        {
            var endpointChanges = new List<UndoRedoEndPointSummary>();

            foreach (var eps in endpointShapes)
            {
                int name = int.Parse(eps.Name);
                NRectangleShape epsNode = eps.Tag as NRectangleShape;
                EndPointData endPointData = _mapData.EndPointShapes.FirstOrDefault(x => x.EndPointDataId == name);
                List<NodeData> endpoints = SummarizedEndPointsByNodeId(name);

                endpointChanges.Add(new UndoRedoEndPointSummary(epsNode, endPointData, endpoints, eps.Control as MapEndPoint));
            }

            return endpointChanges;
        }

        private AddRemoveNodesBaseCommand DeleteNodes(List<NRectangleShape> nodes, List<NWinFormControlHostShape> endpointShapes, Type commandType = null)
        {
            // Node-removal, property-changed, selection and shape-form handlers are detached so
            // that the bulk removal below does not trigger them for each shape. They are
            // reattached near the end of the method.
            DisableShapeFormEvents();
            NDrawDocument.EventSinkService.NodeRemoving -= EventSinkServiceNodeRemoving;
            nDrawingView.PropertyChanged -= NDrawingViewOnPropertyChanged;
            DisableSelectionEvents();

            // Node data is captured before any shape is deleted, because the returned command
            // needs it to rebuild the nodes.
            var nodesData = nodes.Select(x => x.NodeData()).ToList();

            HistoryService.Pause();

            // Hiding the label connectors is done with history paused, so undo does not replay it
            // as a separate step.
            foreach (var node in nodes)
            {
                if (node.LabelConnector() != null)
                {
                    node.LabelConnector().Visible = false;
                }
            }
            HistoryService.Resume();

            // Distinct is needed because an edge between two deleted nodes is matched once for
            // each end.
            var edgesToRemove = nodesData
                .SelectMany(nodeData => MapEntity.Edges.Where(
                    e => e.TargetNodeId == nodeData.Id || e.SourceNodeId == nodeData.Id)
                ).Distinct().ToList();

            // AllowRemoveEdge is true only while these edges are deleted inside a
            // BeginInit/EndInit batch. DeleteEdge returns the undo data for each edge.
            AllowRemoveEdge = true;

            NDrawDocument.BeginInit();
            var undoRedoEdges = edgesToRemove.Select(x => mapEntityManager.DeleteEdge(x, DisplayedEdges)).ToList();
            NDrawDocument.EndInit();

            AllowRemoveEdge = false;

            nDrawingView.BeginInit();
            // 1. Get edges which should be removed
            var endpoints = endpointShapes
                .Union(nodes.Where(node => node.MapEndPoint() != null)
                    .Select(node => node.MapEndPoint().GetControlInNevronWrapper))
                .ToList();

            var allEndpoints = new List<NodeData>();
            foreach (var endpoint in endpoints)
            {
                // Edges of nodes summarized inside these endpoints are added to the removal list
                // but not to undoRedoEdges. Repeating Distinct then keeps each edge only once.
                allEndpoints.AddRange(SummarizedEndPointsByNodeId((endpoint.Tag as NRectangleShape).NodeData().Id));
            }
            edgesToRemove.AddRange(allEndpoints.SelectMany(nodeData => MapEntity.Edges.Where(
                e => e.TargetNodeId == nodeData.Id || e.SourceNodeId == nodeData.Id)));

            edgesToRemove = edgesToRemove.Distinct().ToList();

            // 2. Get Endpoints which should be updated
            var edgesPointsUpdater = GetUndoRedoEndPoints(endpoints);

            // 3. Handle map data update, and node rebind in EP. 
            if (commandType == null)
            {
                foreach (var edge in edgesToRemove)
                {
                    MapEntity.Edges.Remove(edge);
                }
            }

            foreach (var node in nodes)
            {
                mapEntityManager.DeleteNode(node);
                if (commandType == null)
                {
                    var nodeData = node.NodeData();
                    MapEntity.Nodes.Remove(nodeData);
                    // IsSummarized is cleared, so a node restored through undo does not keep its
                    // summarized flag.
                    nodeData.IsSummarized = false;
                }

                if (node.MapEndPoint() != null)
                {
                    // The last argument tells RemoveSummaryControl whether this is a plain delete,
                    // which it receives as the same commandType-null test used above.
                    MapEndPointHelper.RemoveSummaryControl(node, this, NodesDrapDropManager, MapEntity.EndPointShapes, commandType == null);
                }
            }

            foreach (var endpoint in endpoints)
            {
                // Endpoints whose ParentNode is null are skipped here.
                if (endpoint.ParentNode != null)
                {
                    MapEndPointHelper.RemoveSummaryControl(endpoint.Tag as NRectangleShape, this, NodesDrapDropManager, MapEntity.EndPointShapes, commandType == null);
                }
            }

            // The document is refitted with the same constraint and margin as
            // FitToContentToolStripMenuItemClick, so the canvas shrinks after shapes are removed.
            NDrawDocument.SizeToContent(
                sizeConstraint: new NSizeF(ClientSize),
                sizeMargins: new NMargins(5f),
                filter: Nevron.Diagram.Filters.NFilters.TypeNShape);

            nDrawingView.EndInit();

            UpdateStatusBar();
            NDrawDocument.EventSinkService.NodeRemoving += EventSinkServiceNodeRemoving;
            nDrawingView.PropertyChanged += NDrawingViewOnPropertyChanged;
            EnableSelectionEvents();
            EnableShapeFormEvents();
            // RunMapDataChangedEvent fires only after every handler is back in place.
            RunMapDataChangedEvent();
            // Summarize and move-to-summary return their own command types. Any other commandType,
            // null included, recomputes the map's endpoints from the current edges and nodes and
            // returns a RemoveNodesFromMapCommand.
            if (commandType == typeof(SummarizeCommand))
            {
                return new SummarizeCommand(null, nodesData, edgesToRemove, nodes, undoRedoEdges, this, null, null, false, null);
            }

            if (commandType == typeof(MoveToSummaryControlCommand))
            {
                return new MoveToSummaryControlCommand(null, nodesData, edgesToRemove, nodes, undoRedoEdges, this, false);
            }

            _mapData.EndPoints = MapEndPointHelper.GetMapEndPoints(_mapData.Edges, _mapData.Nodes.Select(x => x.DiscoveryResult).ToList());
            return new RemoveNodesFromMapCommand(nodesData, edgesToRemove, nodes, undoRedoEdges, this, edgesPointsUpdater);
        }

        #endregion
    }
}
