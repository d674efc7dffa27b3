/*
 * Routes events from the map sidebars (network tree, node and edge display options, layout
 * buttons, MDI tabs) into the Nevron map control held in UserControlNevron. Tree nodes are linked
 * to map items in two ways: a node's Tag can hold a DiscoveredNodeEntry, matched by NodeID, and
 * its Key is split on '|' so that the second segment can be matched to a shape Name. Edge
 * visibility is set by ChangeEdgeFilterOptions, which compares each displayed edge with the result
 * of FilterShownEdges. Several handlers make their visibility changes between HistoryService.Pause
 * and Resume, and most end with RefreshAllViews to redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinTree;
using Nevron;
using Nevron.Dom;
using Nevron.Diagram;
using Nevron.Diagram.Filters;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using MapEndPoint = ValteMex.NTM.Client.UserControls.MapEndPoint;
using ValteMex.Net.ApplicationImprovementProgramLibrary;

namespace ValteMex.NTM.Client
{
    public partial class MainApp : Form
    {
        /// <summary>
        /// Adds the tree's node to a summary control on the map, or moves it into one, and records
        /// the change as a single undoable command.
        /// </summary>
        private void NetworkTreeSidebarControlNetworkTreeAfterAddToSummaryClick(object sender, NodeEventArgs e)
        {
            var selectedDiscoveredNode = e.TreeNode.Tag as DiscoveredNodeEntry;

            if (selectedDiscoveredNode == null)
                return;

            // A node whose Id is already in the map model is not added again; the control's
            // move-to-summary is run on the current selection instead.
            if (UserControlNevron.MapEntity.Nodes.Any(i => i.Id == selectedDiscoveredNode.NodeID))
            {
                //Node is already placed on map
                UserControlNevron.TryToMoveToSummarySelectedNodes();
            }
            else
            {
                //Add node to map
                var endpointId = UserControlNevron.SourceIdByEndpointId(selectedDiscoveredNode.NodeID);

                if (endpointId == null)
                    return;

                // A hosted WinForm shape for this endpoint means a summary control already exists;
                // when there is none, one must be built on the endpoint's rectangle shape.
                UserControlNevron.WinFormControlHostShapes.TryGetValue(endpointId.Value, out var winFormNevronShape);

                var newNodeData = Controller.MapController.ConvertToNodeData(new List<DiscoveredNodeEntry> { selectedDiscoveredNode }, UserControlNevron.MapEntity.MapPath).FirstOrDefault();

                var nodeList = new List<NodeData> { newNodeData };

                UndoRedo.IUndoRedoCommand undoRedoCommand;

                // Both branches mark the node as summarized and add it to MapEntity.Nodes before
                // attaching it to the control, so the model and the summary control list the same
                // node.
                if (winFormNevronShape == null)
                {
                    UserControlNevron.RectangleShapes.TryGetValue(endpointId.Value, out var endPointNevronShape);

                    if (endPointNevronShape == null)
                        return;

                    newNodeData.IsSummarized = true;

                    UserControlNevron.MapEntity.Nodes.Add(newNodeData);

                    var nWinFormControl = MapEndPoint.MapEndPointHelper.AddSummaryControlWithEndPoints(endPointNevronShape, nodeList, UserControlNevron, _nodesDrapDropManager, null, null);

                    // This command is built from the newly created summary control, so it holds
                    // everything it needs to undo the summarization.
                    undoRedoCommand = new UndoRedo.SummarizeCommand(endPointNevronShape, nodeList, new List<EdgeData>(), new List<NRectangleShape>(), new List<UndoRedo.UndoRedoEdge>(), UserControlNevron, _nodesDrapDropManager, nWinFormControl.Control as MapEndPoint.MapEndPoint, false, null);
                }
                else
                {
                    newNodeData.IsSummarized = true;

                    UserControlNevron.MapEntity.Nodes.Add(newNodeData);

                    var mapEndPoint = winFormNevronShape.Control as MapEndPoint.MapEndPoint;

                    MapEndPoint.MapEndPointHelper.AddNewNodeToMapEndPoint(mapEndPoint, newNodeData);

                    winFormNevronShape.Control = mapEndPoint;

                    // The control already existed, so the change is recorded as a move into it
                    // rather than a new summarization.
                    undoRedoCommand = new UndoRedo.MoveToSummaryControlCommand(mapEndPoint, nodeList, new List<EdgeData>(), new List<NRectangleShape>(), new List<UndoRedo.UndoRedoEdge>(), UserControlNevron, false);
                }

                // The command goes to the undo manager, and a named dummy transaction is opened
                // with its name; after that the toolbar buttons can reflect the new undo state.
                UserControlNevron.UndoRedoManager.AddCommand(undoRedoCommand);
                UserControlNevron.AddDummyTransaction(undoRedoCommand.CommandName);

                UpdateUndoRedoButtons();

                // Both sidebars update their check marks for this map so they show the node as
                // placed.
                discoveredNodesSidebarView.UpdateCheckMarks(UserControlNevron.MapEntity.Name, nodeList, null);
                nodesShortcutsSidebarView.UpdateCheckMarks(UserControlNevron.MapEntity.Name, nodeList, null);

                UserControlNevron.RefreshAllViews();
            }
        }

        /// <summary>
        /// Finds the double-clicked node on the map, selects it and zooms to 100% centred on it.
        /// </summary>
        private void NetworkTreeSidebarControlNetworkTreeAfterNodeDoubleClick(object sender, NodeEventArgs e)
        {
            var selections = e.TreeNode;

            var ultraTreeNodeInfo = selections.Key.Split('|').ElementAtOrDefault(1);

            var discoveredNodeEntry = selections.Tag as DiscoveredNodeEntry;

            if (discoveredNodeEntry == null)
                return;

            // Nodes from the tree that are not in the map model are ignored.
            if (!UserControlNevron.MapEntity.Nodes.ById.TryGetValue(discoveredNodeEntry.NodeID, out NodeData nodeData))
            {
                return;
            }

            // A node with its own rectangle shape is selected directly. Otherwise it sits inside a
            // summary control, and the hosting control is selected instead.
            if (UserControlNevron.RectangleShapes.TryGetValue(nodeData.Id, out var shape))
            {
                UserControlNevron.nDrawingView.Selection.ClickSelect(shape);

                UserControlNevron.Zoom(1.0f, new Nevron.GraphicsCore.NPointF(shape.Center.X, shape.Center.Y));
            }
            else
            {
                var sourceId = UserControlNevron.SourceIdByEndpointId(nodeData.Id);

                if (sourceId != null)
                {
                    var control = UserControlNevron.WinFormControlHostShapes[sourceId.Value];
                    UserControlNevron.nDrawingView.Selection.ClickSelect(control);

                    UserControlNevron.Zoom(1.0f, new Nevron.GraphicsCore.NPointF(control.Center.X, control.Center.Y));
                }
            }
        }

        /// <summary>
        /// Mirrors the tree selection onto the drawing. Each selected tree node adds its own key,
        /// its children's keys and its grandchildren's keys; deeper levels are not collected.
        /// </summary>
        private void NetworkTreeSidebarControlNetworkTreeAfterSelect(object sender, SelectEventArgs args)
        {
            if (args.NewSelections.Count == 0)
                return;

            // The drawing selection is cleared first, so the result replaces the old selection
            // instead of adding to it.
            UserControlNevron.nDrawingView.Selection.DeselectAll();

            var selectedKeys = new List<string>();

            foreach (var selection in args.NewSelections)
            {
                selectedKeys.Add(selection.Key);

                foreach (var child in selection.Nodes)
                {
                    selectedKeys.Add(child.Key);

                    foreach (var grandchild in child.Nodes)
                    {
                        selectedKeys.Add(grandchild.Key);
                    }
                }
            }

            // Duplicate keys are removed, and keys without a '|' are dropped; for a key such as
            // "a|42", only "42" is used below.
            var dictionary = selectedKeys.Distinct().Select(x => x.Split('|')).Where(x => x.Length > 1);

            var objectToSelect = new List<INNode>();

            var allElements =
                UserControlNevron.nDrawingView.Document.ActiveLayer.Children(NFilters.Shape2D).OfType<NRectangleShape>()
                    .ToList();

            foreach (var pair in dictionary)
            {
                var ultraTreeNodeKey = pair[1];

                // Matching is by shape Name against the second key segment, on rectangle shapes of
                // the active layer only. A key with no matching shape is skipped.
                var shape = allElements.FirstOrDefault(a => a.Name == ultraTreeNodeKey);

                if (shape != null)
                    objectToSelect.Add(shape);
            }

            // A single match uses ClickSelect; several matches use MultiSelect; no match leaves
            // the drawing with nothing selected.
            if (objectToSelect.Any())
            {
                if (objectToSelect.Count == 1)
                {
                    UserControlNevron.nDrawingView.Selection.ClickSelect(objectToSelect[0]);
                }
                else
                {
                    UserControlNevron.nDrawingView.Selection.MultiSelect(new NNodeList(objectToSelect));
                }
            }

            UserControlNevron.RefreshAllViews();
        }

        /// <summary>
        /// Clears the discovered-node filters and shows every node shape and edge, then re-applies
        /// the edge filter.
        /// </summary>
        private void NetworkTreeSidebarControlNetworkTreeAfterGroupSelect(object sender, EventArgs args)
        {
            UserControlNevron.HistoryService.Pause();

            UserControlNevron.MapEntity.FiltersManager.RemoveFilters<DiscoveredNodeEntry>();

            UserControlNevron.RectangleShapes.Select(i => i.Value).ToList().ForEach(n => n.Visible = true);

            UserControlNevron.DisplayedEdges.ToList().ForEach(n => n.Visible = true);
            // "Layer2" only passes the key check in ChangeEdgeFilterOptions, which then hides
            // again any edges that FilterShownEdges no longer returns.
            ChangeEdgeFilterOptions("Layer2");

            UserControlNevron.HistoryService.Resume();

            UpdateStatusBarForActiveMap();
            UserControlNevron.RefreshAllViews();
        }

        /// <summary>
        /// The clicked button's Name is passed on as the layout to apply, and senders that are not
        /// Buttons are ignored.
        /// </summary>
        private void MapLayoutChangeRaised(object sender, EventArgs args)
        {
            var button = sender as Button;
            if (button != null)
            {
                PerformLayoutForSelectedNodes(button.Name);
            }
        }

        #region Missing Events

        /// <summary>
        /// Collects every rectangle shape on the active layer and summarizes them together,
        /// skipping the call when the layer has none.
        /// </summary>
        private void SummarizeAllButtonClicked(object sender, EventArgs args)
        {
            var allEndpoints = UserControlNevron.NDrawDocument.ActiveLayer.Children(NFilters.Shape2D).OfType<NRectangleShape>();
            var summarizedEndpoints = allEndpoints.ToList();

            if (summarizedEndpoints.Any())
            {
                UserControlNevron.SummarizeEndpoints(summarizedEndpoints);
            }
        }

        private void UnsummarizeAllButtonClicked(object sender, EventArgs args)
        {
            var allEndpoints = UserControlNevron.NDrawDocument.ActiveLayer.Children(NFilters.Shape2D).OfType<NRectangleShape>();

            var allSummarizedEndpoints = allEndpoints.ToList();

            if (allSummarizedEndpoints.Any())
            {
                UserControlNevron.UnsummarizeEndpoints(allSummarizedEndpoints);
            }
        }
        #endregion

        /// <summary>
        /// Registers the Nevron license on the shared license manager, then locks it so that later
        /// calls cannot replace it.
        /// </summary>
        private void SetNevronDesktopLicense()
        {
            var license = new NLicense("YOUR-NEVRON-LICENSE-KEY");

            NLicenseManager.Instance.SetLicense(license);
            NLicenseManager.Instance.LockLicense = true;
        }

        /// <summary>
        /// While a map is opening or being drawn, the option change is applied directly. Otherwise
        /// it runs inside a modal progress dialog whose Action is the same method.
        /// </summary>
        private void NodeDisplayOptionsSelectionChanged(object sender, EventArgs args)
        {
            Log.Debug("NodeDisplayOptionsSelectionChanged: start");

            if (openningMap || drawingMap)
            {
                SelectUnselectOption(null);
            }
            else
            {
                var progressDialog = new ProgressDialog
                {
                    Text = Resources.LSGUICODE_VK0_1,
                    LabelText = Resources.LSGUICODE_VK0_2,
                    Action = SelectUnselectOption
                };

                progressDialog.ShowDialog();
            }

            UserControlNevron.RefreshAllViews();

            // Usage statistics and the detailed log line are written only when the event carries a
            // tree node.
            var eventArgs = args as NodeEventArgs;
            if (eventArgs != null)
            {
                StatStorage.Write(Resources.LSGUICODE_MG0_7,
                    StatStorage.CommonAppEvents.Edge, $"{eventArgs.TreeNode.Key} - {eventArgs.TreeNode.CheckedState}");

                Log.DebugFormat("NodeDisplayOptionsSelectionChanged: {0} - {1}", eventArgs.TreeNode.Key, eventArgs.TreeNode.CheckedState);
            }

            Log.Debug("NodeDisplayOptionsSelectionChanged: finish");
        }

        /// <summary>
        /// Events are ignored while the edge options tree is suspended, so batch updates to its
        /// check states do not trigger redraws.
        /// </summary>
        private void EdgeDisplayOptionsSelectionChanged(object sender, EventArgs args)
        {
            if (edgeDisplayOptionsSidebarView.IsSuspended)
                return;

            Log.Debug("EdgeDisplayOptionsSelectionChanged: start");

            try
            {
                // BeginInit and EndInit bracket the filter, label and layout changes so the view
                // applies them together.
                UserControlNevron.nDrawingView.BeginInit();

                // Direct cast: any other argument type throws, and the catch below logs it.
                var nodeEventArgs = (NodeEventArgs)args;

                var key = nodeEventArgs.TreeNode.Key;

                ChangeEdgeFilterOptions(key);

                UserControlNevron.DisplayFieldsForEdgeLabel =
                    GetMapDisplayFields(edgeDisplayOptionsSidebarView.UltraTree.Nodes.Cast<UltraTreeNode>());

                ChangeEdgeLayoutOptions();

                // Links are fixed after the layout change, which may have moved or reshaped edges.
                UserControlNevron.FixLinksForNodes();

                UserControlNevron.RefreshAllViews();

                UserControlNevron.nDrawingView.EndInit();

                StatStorage.Write(Resources.LSGUICODE_MG0_7,
                    StatStorage.CommonAppEvents.EdgeLayerView, $"{key} - {nodeEventArgs.TreeNode.CheckedState}");
            }
            catch (Exception exception)
            {
                Log.Error("Error has occurred during changing edge options: ", exception);
            }

            Log.Debug("EdgeDisplayOptionsSelectionChanged: finish");
        }

        /// <summary>
        /// Both calls run the same filtering pass, because the key only decides whether the pass
        /// runs.
        /// </summary>
        private void UpdateEdgesVisibilityByFilterOptions()
        {
            ChangeEdgeFilterOptions("Layer2");
            ChangeEdgeFilterOptions("Layer3");
        }

        /// <summary>
        /// The four listed keys start a full pass over the displayed edges, and any other key does
        /// nothing. The key is not used inside the pass.
        /// </summary>
        private void ChangeEdgeFilterOptions(string key)
        {
            if (key == "Layer2" || key == "Layer3"
                || key == "Virtualization" || key == "CustomConnections")
            {
                UserControlNevron.HistoryService.Pause();

                var filteredEdgesData = FilterShownEdges(UserControlNevron.MapEntity);

                foreach (var edgeShape in UserControlNevron.DisplayedEdges)
                {
                    var edgeLabelShapeTag = edgeShape.Tag as NevronForm.EdgeShapeTag;
                    var edgeDataOrigin = edgeLabelShapeTag.Edges;
                    var etherchannel = edgeLabelShapeTag.Etherchannel;

                    if (edgeDataOrigin != null)
                    {
                        // An edge shape is visible only when some filtered edge is DataEquals to
                        // the first entry of its tag's Edges list, so the other entries are not
                        // compared.
                        edgeShape.Visible = filteredEdgesData.Any(f => f.DataEquals(edgeDataOrigin[0]));

                        if (etherchannel != null)
                        {
                            if (etherchannel.Shape != null)
                            {
                                // The etherchannel shape takes the same visibility as its edge, so
                                // the two show and hide together.
                                etherchannel.Shape.Visible = edgeShape.Visible;
                            }
                        }
                    }
                }

                UserControlNevron.HistoryService.Resume();
            }
        }


        private void ChangeEdgeLayoutOptions()
        {
            var displayFields = GetMapDisplayFields(edgeDisplayOptionsSidebarView.UltraTree.Nodes.Cast<UltraTreeNode>());
            UserControlNevron.ChangeEdgeLayoutOptions(displayFields);
        }

        /// <summary>
        /// Enables the map-related menus, toolbar items and sidebars once a map tab is active.
        /// Print, save, export and atlas items also depend on LicenseHelper.AllowedByLicense().
        /// </summary>
        private void UltraTabbedMdiManagerOnTabActivated(object sender, MdiTabEventArgs mdiTabEventArgs)
        {
            printPreviewMenuItem.Enabled = printMenuItem.Enabled = print.Enabled = pNGPictureToolStripMenuItem.Enabled =
            networkAtlasToolStripMenuItem.Enabled = saveAsToolStripMenuItem.Enabled = saveToolStripMenuItem.Enabled = LicenseHelper.AllowedByLicense();
            pageSetupToolStripMenuItem.Enabled = PDFToolStripMenuItem.Enabled = LicenseHelper.AllowedByLicense();
            deleteToolStripMenuItem.Enabled = visio2010ToolStripMenuItem.Enabled = exportVisio.Enabled =
                IconSettingsToolStripMenuItem.Enabled = importBackgroundToolStripMenuItem.Enabled = removeBackgroundToolStripMenuItem.Enabled = mapPropertiesToolStripMenuItem.Enabled
                    = nodeDisplayOptionsSidebarView.Enabled = edgeDisplayOptionsSidebarView.Enabled = mapLayoutsSidebarView.Enabled = nodesShortcutsSidebarView.Enabled = discoveredNodesSidebarView.Enabled
                    = rescanThisNetworkToolStripMenuItem.Enabled = zoomInToolStripMenuItem.Enabled = zoomOutToolStripMenuItem.Enabled =
                    displayOptionsToolStripMenuItem.Enabled = nodePropertiesToolStripMenuItem.Enabled = newMapButton.Enabled = NewMapMenuItem.Enabled =
                    CloseScanMenuItem.Enabled = mapNavigatorToolStripMenuItem.Enabled =
                    mapLayoutToolStripMenuItem.Enabled = connectDevices.Enabled
                    = reScanNetwork.Enabled = select.Enabled = moveMap.Enabled = zoomIn.Enabled = zoomOut.Enabled =
                        zoom.Enabled = zoomValue.Enabled = mapSearchBox.Enabled = placeBackground.Enabled =
                            splitter1.Visible = customPropertyToolStripMenuItem.Enabled = selectAllToolStripMenuItem.Enabled = inventoryReportToolStripMenuItem.Enabled =
                                knownConnectionsReportToolStripMenuItem.Enabled = switchPortsReportToolStripMenuItem.Enabled = vLANsReportToolStripMenuItem.Enabled =
                                    stpReportToolStripMenuItem.Enabled = arpCacheReportToolStripMenuItem.Enabled = subnetsReportToolStripMenuItem.Enabled = true;

            // Open-in-atlas needs both a positive atlas status and the license check.
            openInNetworkAtlasToolStripMenuItem.Enabled = EnvironmentCheckHelper.CheckNetworkAtlasStatus() && LicenseHelper.AllowedByLicense();

            // && binds before || and ?: binds last. The panel is visible when display options are
            // enabled and checked, or when the navigator is visible. Otherwise it is visible only
            // when the navigator menu item is checked and mapNavigator is the SideBarPanel itself.
            SideBarPanel.Visible =
                displayOptionsToolStripMenuItem.Enabled && displayOptionsToolStripMenuItem.Checked ||
                SideBarPanel.IsNavigatorVisible
                    ? true
                    : mapNavigatorToolStripMenuItem.Checked && mapNavigator == SideBarPanel;

            sideBarNodeDetails.VisibleChanged += SideBarNodeDetailsVisibleChanged;
        }
    }
}
