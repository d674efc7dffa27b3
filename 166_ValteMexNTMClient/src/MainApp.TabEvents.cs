/*
 * Handles the tab events of the tabbed MDI manager that hosts map tabs (NTMTab forms), and the
 * background jobs those events start. TabSelecting can cancel a switch and suspends the sidebar
 * views. TabSelected draws a newly created map on its first display and rebuilds a map that was
 * updated in the background. It then makes that tab's control the shared UserControlNevron and
 * starts the dirty-node and custom-connection updates in modal progress dialogs. TabClosing
 * refuses to close the last tab, and TabClosed disables every map-dependent command once no tab is
 * active. Work inside the wait screens and dialogs reaches the UI through Invoke/BeginInvoke, and
 * flags such as openningMap, forceClose and drawingMap decide when these handlers skip their work.
 */
using Infragistics.Win.UltraWinTabbedMdi;
using Nevron.Diagram;
using Nevron.Diagram.Filters;
using Nevron.Diagram.WinForm;
using Nevron.GraphicsCore;
using ValteMex.Licensing.Gen4;
using ValteMex.Logging;
using ValteMex.NTM.Client.Controller;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.UserControls;
using ValteMex.NTM.Client.UserControls.MapEndPoint;
using ValteMex.NTM.Client.UserControls.SidebarControls;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Discovery;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.Orion.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace ValteMex.NTM.Client
{
    public partial class MainApp : Form
    {
        /// <summary>
        /// Runs after a tab has closed, but does nothing while another tab is still active. Because
        /// TabClosing blocks closing the only map tab, this reset is reached when forceClose is set
        /// or when the closed tab's form is not an NTMTab. It disables menus, toolbar buttons,
        /// exports and reports, and clears the sidebar, tree, navigator, search and status bar.
        /// </summary>
        private void UltraTabbedMdiManagerOnTabClosed(object sender, MdiTabEventArgs mdiTabEventArgs)
        {
            if (tabbedMdiManager.ActiveTab == null)
            {
                SideBarPanel.Visible = false;
                splitter1.Visible = false;
                selectAllToolStripMenuItem.Enabled = false;
                customPropertyToolStripMenuItem.Enabled = false;
                saveToolStripMenuItem.Enabled = false;
                saveAsToolStripMenuItem.Enabled = false;
                IconSettingsToolStripMenuItem.Enabled = false;
                deleteToolStripMenuItem.Enabled = false;
                importBackgroundToolStripMenuItem.Enabled = false;
                removeBackgroundToolStripMenuItem.Enabled = false;
                mapPropertiesToolStripMenuItem.Enabled = false;
                nodeDisplayOptionsSidebarView.Enabled = false;
                edgeDisplayOptionsSidebarView.Enabled = false;
                mapLayoutsSidebarView.Enabled = false;
                rescanThisNetworkToolStripMenuItem.Enabled = false;
                discoveredNodesSidebarView.Enabled = false;
                nodesShortcutsSidebarView.Enabled = false;
                zoomInToolStripMenuItem.Enabled = false;
                zoomOutToolStripMenuItem.Enabled = false;
                undoToolStripMenuItem.Enabled = false;
                redoToolStripMenuItem.Enabled = false;
                mapNavigatorToolStripMenuItem.Enabled = false;
                displayOptionsToolStripMenuItem.Enabled = false;
                nodePropertiesToolStripMenuItem.Enabled = false;
                CloseScanMenuItem.Enabled = false;
                mapLayoutToolStripMenuItem.Enabled = false;
                reScanNetwork.Enabled = false;
                newMapButton.Enabled = false;
                NewMapMenuItem.Enabled = false;
                undo.Enabled = false;
                redo.Enabled = false;
                print.Enabled = false;
                printPreviewMenuItem.Enabled = false;
                printMenuItem.Enabled = false;
                pageSetupToolStripMenuItem.Enabled = false;
                exportVisio.Enabled = false;
                connectDevices.Enabled = false;
                select.Enabled = false;
                moveMap.Enabled = false;
                zoomIn.Enabled = false;
                zoomOut.Enabled = false;
                zoom.Enabled = false;
                zoomValue.Enabled = false;
                placeBackground.Enabled = false;
                mapSearchBox.Enabled = false;
                visio2010ToolStripMenuItem.Enabled = false;
                pNGPictureToolStripMenuItem.Enabled = false;
                networkAtlasToolStripMenuItem.Enabled = false;
                PDFToolStripMenuItem.Enabled = false;
                mapToolStripMenuItem.Enabled = false;
                inventoryReportToolStripMenuItem.Enabled = false;
                knownConnectionsReportToolStripMenuItem.Enabled = false;
                switchPortsReportToolStripMenuItem.Enabled = false;
                vLANsReportToolStripMenuItem.Enabled = false;
                stpReportToolStripMenuItem.Enabled = false;
                arpCacheReportToolStripMenuItem.Enabled = false;
                subnetsReportToolStripMenuItem.Enabled = false;
                if (nodeDisplayOptionsSidebarView != null)
                    nodeDisplayOptionsSidebarView.CleanCustomProperties();

                // Passing null refills the map tree with no map entity.
                FillMapTree(null);

                mapNavigator.CloseNavigator();
                // UserControlNevron still points to the control of the map that was last active,
                // so that control is the one flagged as closing.
                UserControlNevron.MapClosing = true;
                mapSearchBox.Deactivate();

                SideBarPanel.CollapseAll();

                UpdateStatusBarForEmptyWindow();
                
                // Hidden as well as cleared, so the node details panel shows nothing stale when a
                // map is opened again.
                sideBarNodeDetails.Visible = false;
                sideBarNodeDetails.ClearAll(null);
            }
        }

        /// <summary>
        /// Used as the Action of a ProgressDialog from TabSelected when custom connections are
        /// queued for adding or removing. It delegates to the overload that takes the current
        /// UserControlNevron and logs any exception instead of rethrowing it. The finally block
        /// always queues closing of the dialog on the UI thread, and a null dialog is tolerated.
        /// </summary>
        private void UpdateDirtyCustomConnections(WaitDialog dialog)
        {
            try
            {
                UpdateDirtyCustomConnections(UserControlNevron);
            }
            catch (Exception e)
            {
                Log.Error("Error has occurred during changing node options: ", e);
            }
            finally
            {
                BeginInvoke((MethodInvoker)(() =>
                {
                    dialog?.Close();
                }));
            }
        }

        /// <summary>
        /// Action of the progress dialog shown when UserControlNevron.DirtyNodes has entries, where
        /// each key is a node ID and each value is a list of strings. First, dirty nodes that are
        /// summarized inside a map endpoint are updated in that endpoint control, and any node
        /// returned by that update is moved out of the summary. Then the labels and sizes of the
        /// dirty shapes are recalculated inside one BeginInit/EndInit batch on the view and
        /// document, and connections and edge layout are refreshed. History recording is paused for
        /// the whole run and resumed in finally.
        /// </summary>
        private void UpdateDirtyNodes(WaitDialog dialog)
        {
            try
            {
                UserControlNevron.HistoryService.Pause();
                // Shapes are selected by DiscoveryResult.NodeID being a DirtyNodes key. The shape
                // loop below instead finds each shape's data by comparing NodeData.Id with the
                // shape name.
                List<NRectangleShape> nodesForUpdate = UserControlNevron.NDrawDocument.ActiveLayer
                    .Children(NFilters.Shape2D).OfType<NRectangleShape>()
                    .Where(x => UserControlNevron.DirtyNodes.Keys.Contains(x.NodeData().DiscoveryResult.NodeID)).ToList();
                foreach (KeyValuePair<int, List<string>> keyvalue in UserControlNevron.DirtyNodes)
                {
                    NodeData dirtyNodeData = UserControlNevron.MapEntity.Nodes.FirstOrDefault(x => x.DiscoveryResult.NodeID == keyvalue.Key);
                    // Property pattern: false for a null lookup result as well as for
                    // non-summarized nodes, so only summarized nodes take the endpoint path.
                    if (dirtyNodeData is { IsSummarized: true })
                    {
                        var endPoint = UserControlNevron.MapEntity.EndPoints.FirstOrDefault(x => x.Value.Any(i => i.NodeID == dirtyNodeData.Id));
                        // FirstOrDefault over a dictionary yields default(KeyValuePair), with key
                        // 0 and a null list, when no endpoint lists this node, so comparing to
                        // default detects "not found".
                        if (!endPoint.Equals(default(KeyValuePair<int, List<DiscoveredNodeEntry>>)))
                        {
                            NWinFormControlHostShape visualizationEndpoint;
                            // TryGetValue leaves the variable null for an unknown endpoint key,
                            // which the following check rejects.
                            UserControlNevron.WinFormControlHostShapes.TryGetValue(endPoint.Key, out visualizationEndpoint);
                            if (visualizationEndpoint != null && visualizationEndpoint.Control is MapEndPoint destinationControl)
                            {
                                Invoke((MethodInvoker)(() =>
                                {
                                    // Runs on the UI thread because it changes the endpoint
                                    // control. A non-null return means the node is detached from
                                    // the endpoint's source list and placed on the map on its own.
                                    var updatedEndpointNode = MapEndPointHelper.UpdateNodeInMapEndPoint(destinationControl, dirtyNodeData, keyvalue.Value);
                                    destinationControl.GetControlInNevronWrapper.Control = destinationControl;
                                    if (updatedEndpointNode != null)
                                    {
                                        var sourceId = UserControlNevron.SourceIdByEndpointId(updatedEndpointNode.Id);
                                        UserControlNevron.MapEntity.EndPoints[sourceId.Value].Remove(updatedEndpointNode.DiscoveryResult);
                                        UserControlNevron.NDrawDocument.BeginInit();
                                        // The moved node is placed 10 units to the right of the
                                        // endpoint control at its top edge. For example, a control
                                        // with Right 200 and Top 50 puts it at (210, 50).
                                        UserControlNevron.MoveNodesFromSummary(new PointF(destinationControl.Right + 10, destinationControl.Top), destinationControl, new List<NodeData> { updatedEndpointNode });
                                        UserControlNevron.NDrawDocument.EndInit();
                                    }
                                }));

                            }
                        }
                    }
                }

                // Opens the batch that is closed in the final Invoke, after all labels and
                // connections have been updated.
                Invoke((MethodInvoker)(() =>
                {
                    UserControlNevron.nDrawingView.BeginInit();
                    UserControlNevron.NDrawDocument.BeginInit();
                }));

                foreach (NRectangleShape node in nodesForUpdate)
                {
                    // Matching uses the invariant-culture text of NodeData.Id against the shape
                    // name, ignoring case, so a node with Id 42 matches a shape named "42". Data
                    // comes from the active tab's control, which TabSelected has just made the
                    // same as UserControlNevron.
                    NodeData nodeDetails = ((NTMTab)tabbedMdiManager.ActiveTab.Form).UserControlNevron.MapEntity.Nodes.
                        FirstOrDefault(i => i.Id.ToString(CultureInfo.InvariantCulture).Equals(node.Name, StringComparison.InvariantCultureIgnoreCase));

                    if (nodeDetails != null)
                    {
                        Invoke((MethodInvoker)(() =>
                        {
                            var labelText = MapDisplayOptionsHelper.GetNodeLabelByDisplayOptions(UserControlNevron.DisplayFieldsForNodeLabel, nodeDetails);
                            node.LabelShape().Text = labelText;
                            UserControlNevron.SetNodeImageCustomSize(node);
                            // The flag is raised only around AdjustSizeAndLabelPostion, so that
                            // call runs with label-offset setting suppressed and later calls get
                            // normal behaviour back.
                            UserControlNevron.SuppressSetLableOffset = true;
                            UserControlNevron.AdjustSizeAndLabelPostion(node);
                            UserControlNevron.SuppressSetLableOffset = false;
                        }));
                    }
                }

                Invoke((MethodInvoker)(() =>
                {
                    UserControlNevron.UpdateNodeConnections(false);
                    ChangeEdgeLayoutOptions();

                    UserControlNevron.nDrawingView.EndInit();
                    UserControlNevron.NDrawDocument.EndInit();
                }));

                // Reached only when every step above succeeded. After an exception the entries
                // stay queued, and the next selection of this tab shows the dialog again.
                UserControlNevron.DirtyNodes.Clear();
            }
            catch (Exception e)
            {
                Log.Error("Error has occurred during changing node options: ", e);
            }
            finally
            {
                UserControlNevron.HistoryService.Resume();
                this.BeginInvoke((MethodInvoker)(() =>
                {
                    dialog?.Close();
                }));
            }
        }

        /// <summary>
        /// Completes a tab switch. It does nothing while a map is being opened or the window is
        /// force-closing, and nothing for tabs whose form is not an NTMTab. All work runs inside a
        /// wait screen, and skipFillTree is read once before it starts, so a change during the wait
        /// does not affect this switch.
        /// </summary>
        private void UltraTabbedMdiManagerTabSelected(object sender, MdiTabEventArgs args)
        {
            if (openningMap || forceClose)
                return;

            // The search box is tied to one map, so it is turned off whenever there are other tabs
            // to switch between.
            if (GetTabsCount() > 1)
            {
                mapSearchBox.Deactivate();
            }

            if (!(args.Tab.Form is NTMTab mapForm))
                return;

            // The wait screen is centred on the main window. For example, Location (100, 100) with
            // size 800×600 gives a centre of (500, 400).
            var progressDialogVisualizer = new ProgressDialogVisualizer { ProgressDialogText = Resources.LSGUICODE_VK0_1, ProgressDialogLabelText = Resources.LSGUICODE_VK0_2, StartPosition = FormStartPosition.Manual }; 
            progressDialogVisualizer.Center = new Point(Location.X + Width / 2, Location.Y + Height / 2);
            Log.Debug("UltraTabbedMdiManagerTabSelected.ShowWaitScreen");
            var skipFilling = skipFillTree;
            progressDialogVisualizer.ShowWaitScreen(() =>
            {
                // A map that was only created and never drawn is drawn now. Shape events and the
                // four sidebar views are switched off so that drawing does not trigger their
                // handlers. DrawData fills addedNodes first, and DrawLayoutAndStyle then lays out
                // those same shapes, so the two Invoke calls must keep this order.
                if (mapForm.UserControlNevron.WasOnlyCreated)
                {
                    drawingMap = true;
                    mapForm.UserControlNevron.DisableShapeFormEvents();
                    discoveredNodesSidebarView.IsSuspended = true;
                    nodesShortcutsSidebarView.IsSuspended = true;
                    nodeDisplayOptionsSidebarView.IsSuspended = true;
                    edgeDisplayOptionsSidebarView.IsSuspended = true;

                    var addedNodes = new List<NRectangleShape>();
                    Invoke((MethodInvoker)(() =>
                    {
                        DrawData(mapForm.UserControlNevron, mapForm.UserControlNevron.MapEntity, addedNodes);
                    }));
                    
                    Invoke((MethodInvoker)(() =>
                    {
                        DrawLayoutAndStyle(mapForm.UserControlNevron, mapForm.UserControlNevron.MapEntity, addedNodes, mapForm);
                    }));

                    mapForm.UserControlNevron.EnableShapeFormEvents();

                    drawingMap = false;
                }

                Log.DebugFormat("Tab switching to {0}: start", mapForm.Text);
                Invoke((MethodInvoker)(() =>
                {
                    // With no node selected the details panel is cleared. Otherwise the details
                    // are refreshed, but only if that panel is visible.
                    if (!mapForm.UserControlNevron.nDrawingView.Selection.Nodes.OfType<NRectangleShape>().Any())
                        mapForm.UserControlNevron.ClearNodeDetails();
                    else if (sideBarNodeDetails.Visible)
                        mapForm.UserControlNevron.ShowNodeDetails(false, null);
                    // A map marked as updated in the background is regenerated from its saved path
                    // and ID, then its control is replaced and its state saved. If this fails, the
                    // flag stays set and the rebuild is tried again at the next selection.
                    if (mapForm.IsUpdatedInBackground)
                    {
                        try
                        {
                            MapData mapData = MapController.GenerateMapData(mapForm.UserControlNevron.MapEntity.MapPath, mapForm.UserControlNevron.MapEntity.ID);
                            mapForm.UserControlNevron = ExportHelper.RestoreNevronMapByMapData(mapData, mapForm.UserControlNevron);
                            DrawMapHistoryForSelectedTab(mapForm);
                            MapController.SaveMapState(mapData);
                            mapForm.IsUpdatedInBackground = false;
                        }
                        catch (Exception e)
                        {
                            Log.Error("Error occurs during the refreshing map, which was updated in background.", e);
                        }
                    }

                    // Called before UserControlNevron is switched, while it still refers to the
                    // control of the previously active tab.
                    SaveSidebarStateToMapEntity(false);
                    UserControlNevron = mapForm.UserControlNevron;
                    UserControlNevron.SharedDiscoveryNodes = _sharedDiscoveryNodes;
                    mapNavigator.DrawingView = UserControlNevron.nDrawingView;
                    UpdateZoomValue();
                    // WasOnlyCreated is still true here for a map drawn just now, because it is
                    // cleared only at the end of this callback.
                    if (!skipFilling)
                    FillMapTree(UserControlNevron.MapEntity, !UserControlNevron.WasOnlyCreated);

                    if (!isScanResultDialogActive)
                        UpdateStatusBarForActiveMap();
                    // The schedule is checked only for maps with a saved path that have not been
                    // checked yet. BeginInvoke queues the check until after the current UI work
                    // finishes.
                    if (!UserControlNevron.IsMapSchedulChecked && UserControlNevron.MapEntity.MapPath != null)
                    {
                        BeginInvoke(new Action(() => { CheckMapSchedule(UserControlNevron.MapEntity);}));
                    }
                    // Resumes the views suspended in TabSelecting or during the first draw above.
                    discoveredNodesSidebarView.IsSuspended = false;
                    nodesShortcutsSidebarView.IsSuspended = false;
                    nodeDisplayOptionsSidebarView.IsSuspended = false;
                    edgeDisplayOptionsSidebarView.IsSuspended = false;

                    UpdateUndoRedoButtons();
                    // The modal dialog runs UpdateDirtyNodes as its action, and that method closes
                    // the dialog when it is done.
                    if (UserControlNevron.DirtyNodes.Any())
                    {
                        var nodeAutoUpdate = new ProgressDialog
                        {
                            Text = Resources.LSGUICODE_VK0_1, 
                            LabelText = Resources.LSGUICODE_VK0_2,
                            Action = UpdateDirtyNodes
                        };
                        nodeAutoUpdate.ShowDialog();
                    }
                    // A pending copy-paste is dropped when any endpoint node it carries has a
                    // first sorted role that is a network device or can have endpoints. One such
                    // node is enough, so the loop stops there.
                    if (_copyPasteEventArgs != null && _copyPasteEventArgs.EndPointShapes.Any())
                    {
                        foreach (NodeData nodeData in _copyPasteEventArgs.EndPointShapes.SelectMany(i => i.Item2))
                        {
                            if (nodeData.DiscoveryResult.SortRoles().FirstOrDefault().IsNetworkDeviceOrCanHaveEndPoints())
                            {
                                _copyPasteEventArgs = null;
                                break;
                            }
                        }
                    }

                    if (UserControlNevron.CustomConnectionsToRemove.Any() || UserControlNevron.CustomConnectionsToAdd.Any())
                    {
                        var connectionAutoUpdate = new ProgressDialog
                        {
                            Text = Resources.LSGUICODE_VK0_1, 
                            LabelText = Resources.LSGUICODE_VK0_2,
                            Action = UpdateDirtyCustomConnections
                        };
                        connectionAutoUpdate.ShowDialog();
                    }
                    // Applies the cursor tool of the checked toolbar button to the newly active
                    // map; the three names are the strings SetMapCursorTool receives.
                    if (select.Checked)
                        UserControlNevron.SetMapCursorTool("Select");
                    else if (moveMap.Checked)
                        UserControlNevron.SetMapCursorTool("MoveMap");
                    else if (connectDevices.Checked)
                        UserControlNevron.SetMapCursorTool("ConnectDevices");

                    UserControlNevron.EnableShapeFormEvents();
                    UserControlNevron.ResumeOffsetCalculation();
                    UserControlNevron.WasOnlyCreated = false;
                }));
                // The matching click handler is also run with null arguments, outside the UI
                // Invoke, so the toolbar and tool state follow the checked button.
                if (select.Checked)
                    SelectClick(null, null);
                else if (moveMap.Checked)
                    MoveMapClick(null, null);
                else if (connectDevices.Checked)
                    ConnectDevicesClick(null, null);
                Log.DebugFormat("Tab switching to {0}: finish", mapForm.Text);
            });
        }

        /// <summary>
        /// Runs before a switch and can cancel it. A switch is refused while _disableTabSwitching
        /// is set, and within 100 ms of the outgoing tab's last undo or redo; for example, a switch
        /// 60 ms after an undo is cancelled.
        /// </summary>
        private void UltraTabbedMdiManagerTabSelecting(object sender, CancelableMdiTabEventArgs args)
        {
            if (_disableTabSwitching)
            {
                args.Cancel = true;
                return;
            }
            if (openningMap || forceClose)
                return;
            // TabGroup.SelectedTab is the tab that is still selected, so the checks below concern
            // the tab being left, not args.Tab.
            if (args.Tab == null || args.Tab.TabGroup == null || args.Tab.TabGroup.SelectedTab == null || args.Tab.TabGroup.SelectedTab.Form == null)
                return;

            if (!(args.Tab.TabGroup.SelectedTab.Form is NTMTab tab))
                return;

            var diff = DateTime.Now - tab.UserControlNevron.LastUndoRedoTime;
            
            if(diff.TotalMilliseconds < 100)
            {
                args.Cancel = true;
                return;
            }
            // A closing sidebar cancels exactly one switch: the flag is reset here, so the next
            // attempt goes through.
            if (sideBarNodeDetails.IsClosing)
            {
                sideBarNodeDetails.IsClosing = false;
                args.Cancel = true;
                return;
            }
            // The active map's sidebar state is stored before leaving it, and the sidebar views
            // stay suspended until TabSelected resumes them.
            if (tabbedMdiManager.ActiveTab.Form is NTMTab ntmTab)
            {
                sideBarNodeDetails.SetPreviousState(ntmTab.UserControlNevron.MapEntity);
                discoveredNodesSidebarView.IsSuspended = true;
                nodesShortcutsSidebarView.IsSuspended = true;
                nodeDisplayOptionsSidebarView.IsSuspended = true;
                edgeDisplayOptionsSidebarView.IsSuspended = true;
            }
            
        }

        /// <summary>
        /// Runs before a map tab closes and can cancel it. Forced closes and tabs that are not
        /// NTMTab forms pass unchanged. If the first tab group holds only one tab, the user is
        /// warned and the close is cancelled.
        /// </summary>
        private void UltraTabbedMdiManagerTabClosing(object sender, CancelableMdiTabEventArgs args)
        {
            var mapForm = args.Tab.Form as NTMTab;
            if (forceClose || mapForm == null)
                return;
            if (tabbedMdiManager.TabGroups[0].Tabs.Count == 1)
            {
                MessageBox.Show(Resources.LSGUICODE_MD0_29, Resources.LSGUICODE_YP0_50, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                args.Cancel = true;
                return;
            }

            // Records that the set of tabs changed. The closing map's saved sidebar state and its
            // shortcut branch are then removed, and the form is flagged as closing.
            _tabWasDeletedOrCreated = true;
            var mapData = mapForm.UserControlNevron.MapEntity;
            sideBarNodeDetails.RemoveState(mapData);
            mapForm.IsClosing = true;
            nodesShortcutsSidebarView.RemoveMapBranch(mapForm.UserControlNevron.MapEntity.Name);
        }
    }
}
