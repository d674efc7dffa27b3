/*
 * Attaches a new or reused map tab to the main window and implements copy and paste of nodes
 * between map tabs. Copying keeps the event arguments in the shared _copyPasteEventArgs field.
 * Pasting reads that buffer into whatever control the UserControlNevron field holds at the time,
 * rebuilds any summarization endpoints and records the whole change as one undoable container
 * command. Before a manual connection is added, every open tab is checked for summarized ends, and
 * a buffer holding such a node is discarded. Other handlers repeat endpoint recalculation or
 * history refresh across all tabs, or rebuild the sidebar after custom properties change.
 */
using Infragistics.Win.UltraWinTabbedMdi;
using Nevron.Diagram;
using Nevron.Diagram.Filters;
using Nevron.Dom;
using Nevron.GraphicsCore;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.MapDetails;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.UndoRedo;
using ValteMex.NTM.Client.UserControls.MapEndPoint;
using ValteMex.NTM.MapModel.Comparers;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace ValteMex.NTM.Client
{
    public partial class MainApp : Form
    {
        #region Main app methods

        /// <summary>
        /// Reuses existingTab when one is given, otherwise creates a fresh NTMTab. The two handlers
        /// subscribed first attach to the tab's own control; every later subscription goes through
        /// the UserControlNevron field after it has been pointed at this tab.
        /// </summary>
        private void CreateNewMap(NTMTab existingTab = null)
        {
            TryToHideGetStartedWindow();
            var tab = existingTab ?? new NTMTab();
            tab.UserControlNevron.UpdateEdgeDisplayOptions += () => EdgeDisplayOptionsSelectionChanged(null, new Infragistics.Win.UltraWinTree.NodeEventArgs(edgeDisplayOptionsSidebarView.UltraTree.GetNodeByKey("Layer2")));
            tab.UserControlNevron.UpdateZoomValue += UpdateZoomValue;
            if (GetTabsCount() == 1)
            {
                SaveSidebarStateToMapEntity(false);
            }

            // The field is reassigned before Show, so the fit, the navigator hookup and every
            // subscription below act on this tab's control.
            UserControlNevron = tab.UserControlNevron;
            tab.Text = Resources.LSGUICODE_YP0_84;
            tab.MdiParent = this;
            tab.Show();
            Refresh();
            InitializeNotificationBar(null);

            UserControlNevron.FitToContentToolStripMenuItemClick();
            // The map navigator now follows this tab's drawing view.
            mapNavigator.DrawingView = UserControlNevron.nDrawingView;

            UserControlNevron.UpdateUndoRedoButtons += UpdateUndoRedoButtons;
            UserControlNevron.DisableTransactionCommited += DisableTransactionCommitedHandler;
            UserControlNevron.EnableTransactionCommited += EnableTransactionCommitedHandler;
            UserControlNevron.CustomPropertiesUpdated += OnCustomPropertiesUpdated;
            UserControlNevron.NodeDetailsUpdated += OnNodeDetailsUpdated;
            UserControlNevron.UpdateNetworkTree += discoveredNodesSidebarView.UpdateTree;
            UserControlNevron.UpdateNetworkTree += nodesShortcutsSidebarView.UpdateTree;
            UserControlNevron.UpdateNetworkTreeChecks += discoveredNodesSidebarView.UpdateCheckMarks;
            UserControlNevron.UpdateNetworkTreeChecks += nodesShortcutsSidebarView.UpdateCheckMarks;
            UserControlNevron.EditMapPropertiesClick += MapPropertiesToolStripMenuItemClick;
            UserControlNevron.NodeDetailsAppear += OnNodeDetailsAppear;
            UserControlNevron.NotifyRemoveCustomConnection += NotifyRemoveCustomConnection;
            UserControlNevron.NotifyAddCustomConnection += NotifyAddCustomConnection;
            UserControlNevron.MultiRemoveCustomConnection += MultiRemoveCustomConnection;
            UserControlNevron.MultiAddCustomConnection += MultiAddCustomConnection;
            UserControlNevron.MapDataChanged += (sender, e) => UserControlNevron_MapDataChanged(sender, e);
            // Reads the active tab when the event fires rather than capturing this tab. When there
            // is no active tab, or its form is not an NTMTab, ClearAll receives null.
            UserControlNevron.NodeDetailsClear += (sender, args) =>
            {
                if (sideBarNodeDetails.Visible)
                {
                    var ntmTab = tabbedMdiManager.ActiveTab == null ? null : tabbedMdiManager.ActiveTab.Form as NTMTab;
                    sideBarNodeDetails.ClearAll(ntmTab == null ? null : ntmTab.UserControlNevron.MapEntity);
                }
            };
            UserControlNevron.UpdateStatusBar += UpdateStatusBarForMapWithoutHistory;
            UserControlNevron.NodesCopy += OnNodesCopy;
            UserControlNevron.NodesPaste += OnNodesPaste;
            UserControlNevron.OnContextMenuOpening += OnContextMenuOpening;
            UserControlNevron.OnNeedToSetDragDropManager += OnNeedToSetDragDropManager;
            UserControlNevron.CheckIfNodeRoleCanBeUpdated += SideBarNodeDetailsCheckIfNodeRoleCanBeUpdated;
            UserControlNevron.RefreshHistoryForAllTabs += RefreshHistoryForAllTabs;
            UserControlNevron.RecalculateEndPointsForAllTabs += RecalculateEndPointsForAllTabs;
            // Registered through a setter rather than an event, so the control holds this single
            // callback that can veto a manual connection.
            UserControlNevron.SetOnManualConnectionAdding(OnManualConnectionAdding);
        }

        /// <summary>
        /// Visits every tab in every tab group. Forms that are not NTMTab are skipped by the
        /// null-conditional call.
        /// </summary>
        private void RecalculateEndPointsForAllTabs()
        {
            foreach (var group in tabbedMdiManager.TabGroups)
            {
                foreach (MdiTab mdiTab in group.Tabs)
                {
                    var ntmTab = mdiTab.Form as NTMTab;
                    ntmTab?.UserControlNevron.RecalculateEndpoints();
                }
            }
        }

        /// <summary>
        /// Refreshes history on every NTMTab in every group, then updates the undo/redo buttons
        /// once after the loop.
        /// </summary>
        private void RefreshHistoryForAllTabs()
        {
            foreach (var group in tabbedMdiManager.TabGroups)
            {
                foreach (MdiTab mdiTab in group.Tabs)
                {
                    var ntmTab = mdiTab.Form as NTMTab;
                    if (ntmTab != null)
                    {
                        ntmTab.UserControlNevron.RefreshHistory();
                    }
                }
            }

            UpdateUndoRedoButtons();
        }

        /// <summary>
        /// Returns false and fills message when either end node is summarized on any open map;
        /// otherwise returns true and leaves message unchanged. tabName maps each node id to the
        /// names of the maps where that node is summarized. For example, if the source is
        /// summarized on maps A and B, its list becomes A, B and the message line is formatted with
        /// "A,B".
        /// </summary>
        private bool OnManualConnectionAdding(int sourceNodeId, int targetNodeId, ref string message)
        {
            var tabName = new Dictionary<int, List<string>>
            {
                [sourceNodeId] = new List<string>(),
                [targetNodeId] = new List<string>()
            };

            var result = true;
            var sb = new StringBuilder();

            // Passed by ref on every tab, so whatever value the calls leave after the loop names
            // the summarizer in the message. If it is still null, the node's display name from the
            // active map is used instead.
            string sourceSummarizebBy = null;
            string targetSummarizeBy = null;

            foreach (var group in tabbedMdiManager.TabGroups)
            {
                foreach (MdiTab mdiTab in group.Tabs)
                {
                    var ntmTab = mdiTab.Form as NTMTab;
                    if (ntmTab == null)
                    {
                        continue;
                    }

                    if (ntmTab.UserControlNevron.NodeSummarizedOnMap(sourceNodeId, ref sourceSummarizebBy))
                    {
                        tabName[sourceNodeId].Add(ntmTab.UserControlNevron.MapEntity.Name);
                    }

                    if (ntmTab.UserControlNevron.NodeSummarizedOnMap(targetNodeId, ref targetSummarizeBy))
                    {
                        tabName[targetNodeId].Add(ntmTab.UserControlNevron.MapEntity.Name);
                    }

                    // Whether or not the connection is refused, the copy buffer is dropped when
                    // either node appears among the child nodes of a copied summarization
                    // endpoint.
                    if (_copyPasteEventArgs != null)
                    {
                        if (BufferContainsSummarizedNode(sourceNodeId) || BufferContainsSummarizedNode(targetNodeId))
                        {
                            _copyPasteEventArgs = null;
                        }
                    }
                }
            }

            if (tabName[sourceNodeId].Any())
            {
                sb.AppendFormat(Resources.LSGUICODE_MG0_12, sourceSummarizebBy ?? UserControlNevron.MapEntity.Nodes.FirstOrDefault(i => i.Id == sourceNodeId).DiscoveryResult.DisplayName, string.Join(",", tabName[sourceNodeId]));
                result = false;
            }
            if (tabName[targetNodeId].Any())
            {
                // Puts the source and target lines on separate lines only when both are present.
                if (sb.Length > 0)
                {
                    sb.AppendLine();
                }
                sb.AppendFormat(Resources.LSGUICODE_MG0_12, targetSummarizeBy ?? UserControlNevron.MapEntity.Nodes.FirstOrDefault(i => i.Id == targetNodeId).DiscoveryResult.DisplayName, string.Join(",", tabName[targetNodeId]));
                result = false;
            }
            // The closing resource line is appended only when at least one end was refused.
            if (!result)
            {
                sb.AppendLine();
                sb.AppendLine(Resources.LSGUICODE_MG0_13);
                message = sb.ToString();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Item2 of each EndPointShapes tuple holds the child nodes of one copied summarization.
        /// With no buffer the method returns false.
        /// </summary>
        private bool BufferContainsSummarizedNode(int nodeId)
        {
            return _copyPasteEventArgs != null && _copyPasteEventArgs.EndPointShapes.Any(i => i.Item2.Any(k => k.Id == nodeId));
        }

        /// <summary>
        /// Every control that raises this event receives the same shared drag-drop manager. A
        /// sender that is not a UserControlNevron is ignored.
        /// </summary>
        private void OnNeedToSetDragDropManager(object sender, EventArgs e)
        {
            var control = sender as UserControlNevron;
            if (control == null)
            {
                return;
            }
            control.SetNodesDragDropManager(_nodesDrapDropManager);
        }

        private void OnContextMenuOpening(object sender, EventArgs e)
        {
            // The paste menu item is enabled according to the current buffer.
            UserControlNevron.EnableDisablePasteMenuItem(BufferIsNotEmpty);
        }

        private void OnNodesCopy(object sender, CopyPasteEventArgs e)
        {
            // A copy that produced no NodesInBuffer leaves the earlier buffer in place.
            if (e.NodesInBuffer != null)
            {
                _copyPasteEventArgs = e;
            }
        }

        /// <summary>
        /// Pastes into the control in the UserControlNevron field, not into the sender. The work
        /// runs through RunLongRunningMethod together with two resource strings.
        /// </summary>
        private void OnNodesPaste(object sender, CopyPasteEventArgs e)
        {
            if (!BufferIsNotEmpty)
            {
                return;
            }

            UserControlNevron.RunLongRunningMethod(() =>
            {
                var nodeDataComparer = new NodeDataComparer();
                // Except with NodeDataComparer drops nodes that are already on the target map and
                // also removes duplicates. For example, a buffer of 1, 2, 3 pasted onto a map that
                // already holds 2 yields copies of 1 and 3. ShallowCopy gives the target map its
                // own node objects.
                var nodes = _copyPasteEventArgs.NodesInBuffer.Except(UserControlNevron.MapEntity.Nodes, nodeDataComparer).Select(node => node.ShallowCopy()).ToList();

                // Batches document changes until the EndInit call further down.
                UserControlNevron.NDrawDocument.BeginInit();

                // Takes the source document's bounds, so pasted node positions keep the same frame
                // as in the source map.
                UserControlNevron.NDrawDocument.Bounds = new NRectangleF(_copyPasteEventArgs.SourceNDrawDocumentBounds);

                foreach (var node in nodes)
                {
                    // The copied counters describe the source map, so they are cleared; edges are
                    // added again further down.
                    node.AttachedConnections = 0;
                }

                var addedShapes = UserControlNevron.AddNodes(nodes);

                foreach (NRectangleShape shape in addedShapes)
                {
                    UserControlNevron.AdjustLabelPostion(shape);
                }

                // Added to the map before the summarization loop, so the child Except below also
                // excludes these top-level nodes.
                UserControlNevron.MapEntity.Nodes.AddRange(nodes);
                var summarizeContainerCommand = new UndoRedoContainerCommand();
                var summarizedNodes = new List<NodeData>();
                if (_copyPasteEventArgs.EndPointShapes.Any())
                {
                    foreach (var summarizationItem in _copyPasteEventArgs.EndPointShapes)
                    {
                        NRectangleShape shape;
                        // shape stays null when the summarizing node has no rectangle shape on
                        // this map.
                        UserControlNevron.RectangleShapes.TryGetValue(summarizationItem.Item1.DiscoveryResult.NodeID, out shape);

                        var childNodes = summarizationItem.Item2.Except(UserControlNevron.MapEntity.Nodes, nodeDataComparer).Select(x => x.ShallowCopy()).ToList();
                        if (childNodes.Any())
                        {
                            UserControlNevron.MapEntity.Nodes.AddRange(childNodes);
                            summarizedNodes.AddRange(childNodes);
                            NWinFormControlHostShape summarizationEndPoint = null;
                            // When no endpoint control exists yet for the summarizing node, the
                            // copied endpoint is cloned and a new summary control is built,
                            // recorded as SummarizeCommand. Otherwise the children are marked
                            // summarized and appended to the existing endpoint, recorded as
                            // MoveToSummaryControlCommand.
                            if (!UserControlNevron.WinFormControlHostShapes.TryGetValue(summarizationItem.Item1.DiscoveryResult.NodeID, out summarizationEndPoint) || summarizationEndPoint == null)
                            {
                                // Cloned so the target map does not share the endpoint object held
                                // in the buffer.
                                var copiedSummarizationItemEndPoint = summarizationItem.Item3.Clone();
                                var endPointShape = MapEndPointHelper.AddSummaryControlWithEndPoints(shape, childNodes, UserControlNevron, _nodesDrapDropManager, null, copiedSummarizationItemEndPoint);
                                UserControlNevron.AddEndPointShape(copiedSummarizationItemEndPoint);
                                summarizeContainerCommand.AddCommand(new SummarizeCommand(shape, childNodes, new List<EdgeData>(), new List<NRectangleShape>(), new List<UndoRedoEdge>(), UserControlNevron, _nodesDrapDropManager, endPointShape.Control as MapEndPoint, false, copiedSummarizationItemEndPoint));
                            }
                            else
                            {
                                var endPointControl = summarizationEndPoint.Control as MapEndPoint;
                                foreach (var childNode in childNodes)
                                {
                                    childNode.IsSummarized = true;
                                    MapEndPointHelper.AddNewNodeToMapEndPoint(endPointControl, childNode);
                                }

                                // Reassigns the control into its wrapper after the children were
                                // added.
                                endPointControl.GetControlInNevronWrapper.Control = endPointControl;
                                summarizeContainerCommand.AddCommand(new MoveToSummaryControlCommand(endPointControl, childNodes, new List<EdgeData>(), new List<NRectangleShape>(), new List<UndoRedoEdge>(), UserControlNevron, false));
                            }
                        }
                    }
                }

                List<UndoRedoEdge> lines;
                // The union uses the same comparer, so a node found in both lists gets edges only
                // once. lines receives the drawn line shapes used for link fixing.
                var edges = UserControlNevron.AddEdgesForNewNodesOnMap(nodes.Union(summarizedNodes, nodeDataComparer).ToList(), out lines, _copyPasteEventArgs.EdgesStyleType);
                // Filter, layout and link fixes run only when top-level nodes were pasted.
                if (nodes.Any())
                {
                    UpdateEdgesVisibilityByFilterOptions();
                    ChangeEdgeLayoutOptions();
                    UserControlNevron.FixLinksForNodes(lines.Select(x => x.LineShape).ToList());
                }

                // Endpoints are recomputed from all edges and nodes of the map, not only the
                // pasted ones.
                UserControlNevron.MapEntity.EndPoints = MapEndPointHelper.GetMapEndPoints(UserControlNevron.MapEntity.Edges, UserControlNevron.MapEntity.Nodes.Select(x => x.DiscoveryResult).ToList());
                // Added last, after any summarization commands, inside the single container.
                summarizeContainerCommand.AddCommand(new AddNodesToMapCommand(nodes, edges, addedShapes, lines, UserControlNevron));

                // When summarization happened, both the children and the top-level nodes get check
                // marks in both sidebar trees.
                if (summarizedNodes.Any())
                {
                    summarizedNodes.AddRange(nodes);
                    discoveredNodesSidebarView.UpdateCheckMarks(UserControlNevron.MapEntity.Name, summarizedNodes, null);
                    nodesShortcutsSidebarView.UpdateCheckMarks(UserControlNevron.MapEntity.Name, summarizedNodes, null);
                }
                else
                {
                    discoveredNodesSidebarView.UpdateCheckMarks(UserControlNevron.MapEntity.Name, nodes, null);
                    nodesShortcutsSidebarView.UpdateCheckMarks(UserControlNevron.MapEntity.Name, nodes, null);
                }

                UpdateStatusBarForActiveMap();

                // A transaction with the container's name is pushed onto the history undo stack,
                // and the container goes to UndoRedoManager, so the paste undoes as one step.
                UserControlNevron.HistoryService.UndoStack.Add(new NTransaction(summarizeContainerCommand.CommandName));
                UserControlNevron.UndoRedoManager.AddCommand(summarizeContainerCommand);
                UpdateUndoRedoButtons();

                UserControlNevron.NDrawDocument.EndInit();
                // Runs after EndInit on a snapshot of the selected rectangle shapes, refreshing
                // each icon with its hidden-neighbour state.
                foreach (var shape in UserControlNevron.nDrawingView.Selection.Nodes.Filter(NFilters.Shape2D).OfType<NRectangleShape>().ToList())
                {
                    var nodeData = shape.NodeData();
                    UserControlNevron.UpdateNodeIcon(nodeData, shape, UserControlNevron.HasHiddenNeighbors(nodeData), false);
                }

                UserControlNevron.RefreshAllViews();

                // Scrolls and zooms so the pasted nodes are in view, using the navigator's
                // viewport band and master-view update.
                UserControlNevron.FitNodeToView(nodes, mapNavigator.GetViewportBand(), mapNavigator.UpdateMasterView);
            }, Resources.LSGUICODE_MG0_8, Resources.LSGUICODE_MB0_4);
        }

        /// <summary>
        /// Saves the sidebar state into the map, refills the discovered-nodes tree and restores the
        /// state. Both trees stay hidden while the refill runs. The document and view inits are
        /// opened in one order and closed in the reverse order. Selection and the "Layer2" edge
        /// filter are refreshed afterwards.
        /// </summary>
        private void CustomPropertiesUpdateAction()
        {
            UpdateDiscoveryNodesCustomProperties(UserControlNevron.MapEntity);
            SaveSidebarStateToMapEntity(true);
            UserControlNevron.NDrawDocument.BeginInit();
            UserControlNevron.nDrawingView.BeginInit();
            discoveredNodesSidebarView.HideTree();
            nodeDisplayOptionsSidebarView.UltraTree.Hide();
            discoveredNodesSidebarView.FillTree(UserControlNevron.MapEntity, _nodesDrapDropManager.Nodes, false);
            LoadSidebarStateFromMapEntity(UserControlNevron.MapEntity.SidebarState);
            discoveredNodesSidebarView.ShowTree();
            nodeDisplayOptionsSidebarView.UltraTree.Show();
            UserControlNevron.nDrawingView.EndInit();
            UserControlNevron.NDrawDocument.EndInit();
            UserControlNevron.UpdateSelection();
            ChangeEdgeFilterOptions("Layer2");
        }
        #endregion
    }
}
