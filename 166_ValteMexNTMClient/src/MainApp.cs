/*
 * Draws a saved map into a tab, chooses which edges are shown, reacts to scheduled scan results
 * and keeps pending custom-connection changes in step across open tabs. DrawExistingMap marshals
 * its work onto the UI thread with two Invoke calls: the first creates the map control and draws
 * the data, the second hands the nodes it collected to DrawLayoutAndStyle for layout, tree,
 * labels, links and history. The drawingMap flag marks a draw in progress and the current map
 * control is reached through UserControlNevron. FilterShownEdges rebuilds the edge filter set from
 * the sidebar checkboxes on each call. The Notify methods record each custom-connection change on
 * every other tab as a pending add or remove, cancelling a matching opposite entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinTabbedMdi;
using Nevron.Dom;
using Nevron.Diagram;
using ValteMex.Logging;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.NetworkScan;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Client.UserControls.MapNotificationBar.MapHistory;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Common.Enums.Merging;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.MapModel;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using Enum = System.Enum;

namespace ValteMex.NTM.Client
{
    public partial class MainApp : Form
    {
       /// <summary>
       /// Expects DrawData to have run on the same control. Offset calculation and document init
       /// are opened here and closed near the end, so all layout, label and link work is batched
       /// between them.
       /// </summary>
       private void DrawLayoutAndStyle(UserControlNevron nevron, MapData mapData, List<NRectangleShape> addedNodes, NTMTab tab)
       {
           nevron.SuspendOffsetCalculation();
           nevron.NDrawDocument.BeginInit();

           Log.Trace("DrawMap: about to nevron.RefreshAllViews");
           nevron.RefreshAllViews();
           Log.Trace("DrawMap: nevron.RefreshAllViews done");

           // All is true for an empty node list too. If every node sits at the origin, the map has
           // no saved positions and gets an automatic layout. For example, two nodes both at (0,0)
           // are laid out, while one node at (10,5) keeps every stored position.
           var isNewMap = mapData.Nodes.All(i => i.Style.Location == new PointF(0, 0));

           if (isNewMap)
           {
               Log.Trace("DrawMap: isNewMap is true");
               Log.Trace("DrawMap: about to nevron.AcceptLayout");

               // Labels of the nodes just drawn are set to the top edge before layout, so
               // AcceptLayout and the label adjustment start from that position.
               foreach (var rectangleShape in addedNodes)
               {
                   rectangleShape.NodeData().Label.NearestCenterOfEdge = LabelNearestCenterOfEdge.Top;
               }

               nevron.AcceptLayout(true);
               nevron.AdjustLabelPostions();

               Log.Trace("DrawMap: nevron.AcceptLayout done");
           }

           // The map tree is refreshed only for a control that was drawn, not merely created.
           if (!nevron.WasOnlyCreated)
           {
               Log.Trace("DrawMap: about to FillMapTree");
               FillMapTree(mapData, false);
               Log.Trace("DrawMap: FillMapTree done");
           }

           Log.Trace("DrawMap: about to AdjustLabelPostions");
           nevron.AdjustLabelPostions();
           Log.Trace("DrawMap: AdjustLabelPostions done");
           Log.Trace("DrawMap: about to FixLinksForNodes");
           nevron.FixLinksForNodes();
           Log.Trace("DrawMap: FixLinksForNodes done");
           // Closes the BeginInit above, only after labels and links are final.
           nevron.NDrawDocument.EndInit();

           Log.Trace("DrawMap: highLightMergeStatus is false");
           Log.Trace("DrawMap: about to DrawMapHistoryForActiveTab");
           DrawMapHistoryForSelectedTab(tab);
           Log.Trace("DrawMap: DrawMapHistoryForActiveTab done");

           // Subscribed after EndInit, so history transactions made while drawing happen before
           // the handler is attached and do not reach it.
           nevron.HistoryService.TransactionCommited += UserControlNevronHistoryServiceOnTransactionCommited;
           nevron.ResumeOffsetCalculation();
           nevron.EnableShapeFormEvents();
       }

        /// <summary>
        /// May be called off the UI thread because all control work goes through Invoke. With
        /// onlyCreateTab the tab is created, titled and given its data, but nothing is drawn or
        /// laid out. Failures are logged and shown to the user rather than rethrown.
        /// </summary>
        private void DrawExistingMap(MapData mapData, NTMTab tab, bool onlyCreateTab)
        {
            try
            {
                Log.Trace("DrawMap: isNewMap = false");
                var addedNodes = new List<NRectangleShape>();

                // drawingMap is set inside the UI-thread call, so UI-thread handlers see it before
                // any shape is created.
                this.Invoke(new MethodInvoker(() =>
                {
                    // The current map's events are held while drawing; before the first map there is none.
                    UserControlNevron?.DisableShapeFormEvents();
                    drawingMap = true;
                    Log.Trace("DrawMap: drawingMap = true successful");

                    Log.Trace("DrawMap: about to mapNavigator.Hide");
                    Log.Trace("DrawMap: mapNavigator.Hide done");

                    Log.Trace("DrawMap: isNewWindow is true");
                    Log.Trace("DrawMap: about to create new map");
                    CreateNewMap(tab);
                    Log.Trace("DrawMap: new map created");

                    Log.Trace("DrawMap: setting ActiveTab");
                    (tab ?? tabbedMdiManager.ActiveTab.Form).Text = mapData.Name;

                    Log.Trace("DrawMap: assigning mapData");

                    // The data is attached before DrawData so the control already holds its map
                    // entity while shapes are built.
                    UserControlNevron.MapEntity = mapData;
                    UserControlNevron.WasOnlyCreated = onlyCreateTab;

                    if (!onlyCreateTab)
                    {
                        // addedNodes is passed to DrawData and then to DrawLayoutAndStyle, which
                        // uses it to place the labels of a new map.
                        DrawData(UserControlNevron, mapData, addedNodes);                        
                    }
                }));

                if (!onlyCreateTab)
                {
                    // With no tab given, the active tab's form is used, matching the title
                    // assignment above.
                    this.Invoke(new MethodInvoker(() => DrawLayoutAndStyle(UserControlNevron, mapData, addedNodes, tab ?? tabbedMdiManager.ActiveTab.Form as NTMTab)));
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error has occurred during drawing map: ", ex);
                MessageBox.Show(Resources.LSGUICODE_AK0_27, Resources.LSGUICODE_VB0_8, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Log.Trace("DrawMap: about to UserControlNevron.RefreshHistory");
                // Runs after an error as well, so history is refreshed and drawingMap is always
                // cleared.
                UserControlNevron.RefreshHistory();
                Log.Trace("DrawMap: UserControlNevron.RefreshHistory done");
                drawingMap = false;
                Log.Trace("DrawMap: drawingMap = false");
            }

            // Outside the try, so events are re-enabled even when drawing failed and the error was
            // reported.
            UserControlNevron.EnableShapeFormEvents();
        }

        /// <summary>
        /// Starts by adding a filter for every edge category, then removes the filter for each
        /// category checked in the sidebar; the edges that pass what remains are returned. Shape
        /// names are read as node ids, so a shape name that is not an integer makes Convert.ToInt32
        /// throw.
        /// </summary>
        private IList<EdgeData> FilterShownEdges(MapData mapData)
        {
            var hiddenNodesId = UserControlNevron.NDrawDocument.ActiveLayer.Children(Nevron.Diagram.Filters.NFilters.Shape2D)
                .OfType<NRectangleShape>()
                .Where(n => !n.Visible)
                .Select(n => Convert.ToInt32(n.Name)).ToList();

            // No checkbox removes this filter, so an edge touching a hidden node is never
            // returned.
            UserControlNevron.MapEntity.FiltersManager.AddFilter(new Client.Filters.GenericFilter<EdgeData>("FilterEdgeToHiddenNode", e => hiddenNodesId.Contains(e.SourceNodeId) || hiddenNodesId.Contains(e.TargetNodeId)));
            UserControlNevron.MapEntity.FiltersManager.AddFilter(new Client.Filters.GenericFilter<EdgeData>("FilterEdgeLayer2", e => e.ConnectionType == ConnectionType.Layer2));
            UserControlNevron.MapEntity.FiltersManager.AddFilter(new Client.Filters.GenericFilter<EdgeData>("FilterEdgeLayer3", e => e.ConnectionType == ConnectionType.Layer3));
            UserControlNevron.MapEntity.FiltersManager.AddFilter(new Client.Filters.GenericFilter<EdgeData>("FilterEdgeCustomConnections", e => e.ConnectionType == ConnectionType.Custom));
            // The two virtualization-dependent filters are dropped first and added back below only
            // when Virtualization is checked.
            UserControlNevron.MapEntity.FiltersManager.RemoveFilter<EdgeData>("FilterEdgeNetworkToNonTopmostHost");
            UserControlNevron.MapEntity.FiltersManager.RemoveFilter<EdgeData>("FilterEdgeNetworkToGuest");
            UserControlNevron.MapEntity.FiltersManager.AddFilter(new Client.Filters.GenericFilter<EdgeData>("FilterEdgeVirtualization", e => e.ConnectionType == ConnectionType.Virtualization));


            if (edgeDisplayOptionsSidebarView.UltraTree.Nodes["CustomConnections"].CheckedState == CheckState.Checked)
            {
                UserControlNevron.MapEntity.FiltersManager.RemoveFilter<EdgeData>("FilterEdgeCustomConnections");
            }
            if (edgeDisplayOptionsSidebarView.UltraTree.Nodes["Layer2"].CheckedState == CheckState.Checked)
            {
                UserControlNevron.MapEntity.FiltersManager.RemoveFilter<EdgeData>("FilterEdgeLayer2");
            }
            if (edgeDisplayOptionsSidebarView.UltraTree.Nodes["Layer3"].CheckedState == CheckState.Checked)
            {
                UserControlNevron.MapEntity.FiltersManager.RemoveFilter<EdgeData>("FilterEdgeLayer3");
            }
            if (edgeDisplayOptionsSidebarView.UltraTree.Nodes["Virtualization"].CheckedState == CheckState.Checked)
            {
                UserControlNevron.MapEntity.FiltersManager.RemoveFilter<EdgeData>("FilterEdgeVirtualization");

                // With virtualization links shown, the other edges of VMware or Hyper-V guests are
                // filtered, so guests are joined to the map only through their virtualization
                // links.
                var guests = mapData.Nodes.Where(n => n.DiscoveryResult.Roles.Any(r => r == NodeRole.VmWareGuest || r == NodeRole.HyperVGuest))
                    .Select(n => n.Id).ToList();
                UserControlNevron.MapEntity.FiltersManager.AddFilter(new Client.Filters.GenericFilter<EdgeData>("FilterEdgeNetworkToGuest", e => e.ConnectionType != ConnectionType.Virtualization && (guests.Contains(e.SourceNodeId) || guests.Contains(e.TargetNodeId))));

                var dataCenters = mapData.Nodes.Where(n => n.DiscoveryResult.Roles.Any(r => r == NodeRole.VmWareDataCenter))
                    .Select(n => n.Id).ToList();
                var esx = mapData.Nodes.Where(n => n.DiscoveryResult.Roles.Any(r => r == NodeRole.VmWareHost))
                    .Select(n => n.Id).ToList();
                // Because && binds tighter than ||, a host is kept when it has an edge to a data
                // center in either direction. For example, a host with id 7 joined to data center
                // 3 stays in the list, while a host with id 9 and no data center edge is dropped.
                // Non-virtualization edges of the kept hosts are then filtered.
                esx = esx.Where(e => mapData.Edges.Any(edge => edge.SourceNodeId == e && dataCenters.Contains(edge.TargetNodeId) || edge.TargetNodeId == e && dataCenters.Contains(edge.SourceNodeId))).ToList();
                UserControlNevron.MapEntity.FiltersManager.AddFilter(new Client.Filters.GenericFilter<EdgeData>("FilterEdgeNetworkToNonTopmostHost", e => e.ConnectionType != ConnectionType.Virtualization && (esx.Contains(e.SourceNodeId) || esx.Contains(e.TargetNodeId))));
            }

            return UserControlNevron.MapEntity.FiltersManager.ApplyFiltersToList(mapData.Edges);
        }

        /// <summary>
        /// Adds a handler to the given tab, or to the active tab when none is given; does nothing
        /// if neither is an NTMTab. Each call adds another handler to that tab's event.
        /// </summary>
        private void InitializeNotificationBar(NTMTab existingTab = null)
        {
            var currentTab = existingTab ?? tabbedMdiManager.ActiveTab.Form as NTMTab;
            if (currentTab == null) return;
            currentTab.MergeScheduledResults += (sender, e) =>
            {
                // A sender that is not an NTMTab, such as a map history item, always goes to the
                // active-map path below.
                if (sender is NTMTab)
                {
                    var tab = sender as NTMTab;
                    if (!tab.Equals(tabbedMdiManager.ActiveTab.Form as NTMTab))
                    {
                        ApplyScanResultsForInactiveMap(tab);
                        return;
                    }
                }
                JobProfile profile = DiscoveryProfileHelper.GetProfile(UserControlNevron.MapEntity.MapPath);
                UpdateStatusBarForMapWithoutHistory();
                using (new StopTimerHelper(scheduleRefreshTimer))
                {
                    // Unsaved changes are offered for saving before the merge replaces map
                    // content.
                    if (UserControlNevron.IsChanged() && LicenseHelper.AllowedByLicense())
                    {
                        if (System.Windows.Forms.MessageBox.Show(string.Format(Resources.LSGUICODE_AC0_10, profile.Name), Resources.LSGUICODE_AK0_42, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1) ==
                            DialogResult.Yes)
                        {
                            SaveToolStripMenuItemClick(null, null);
                        }
                    }

                    // Automatic mode merges without asking and then refreshes the window title for
                    // the map path.
                    if (profile.DiscoverySavingMode.Equals(DiscoverySavingMode.Automatically))
                    {
                        RunAutomaticMergingDiscoveryResults(UserControlNevron.MapEntity.MapPath, false);
                        SetMainAppTitle(UserControlNevron.MapEntity.MapPath);
                    }
                    else
                    {
                        // Keeps true when the license check fails, since the dialog is then not
                        // shown; otherwise it takes the dialog's DontUpdateCustomProps value.
                        bool updateCustomProps = true;
                        if (LicenseHelper.AllowedByLicense())
                        {
                            var mapActionDialog = new NetworkScanMapActionDialog(profile.Name);
                            mapActionDialog.ShowDialog(this);
                            if (mapActionDialog.MapAction == MapActionResult.BackupAndUpdate)
                            {
                                this.SaveMapBeforeMerging();
                            }
                            updateCustomProps = mapActionDialog.DontUpdateCustomProps;
                        }
                        if (profile.DiscoverySavingMode.Equals(DiscoverySavingMode.Manually))
                        {
                            // A manual merge needs the history item's OID, so for any other sender
                            // nothing is merged in manual mode.
                            var mapHistoryItem = sender as MapHistoryItem;
                            if (mapHistoryItem != null)
                            {
                                RunManualMergingDiscoveryResults(mapHistoryItem.OID, UserControlNevron.MapEntity.MapPath,
                                                                 ScanType.Scheduled, updateCustomProps);
                            }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Skipped for a tab with unsaved changes or for the active tab, since those are handled
        /// through the interactive path. The path is read on the calling thread, so the worker
        /// never touches the tab's controls.
        /// </summary>
        private void ApplyScanResultsForInactiveMap(NTMTab tab)
        {
            if (tab.UserControlNevron.IsChanged() || tab.Equals(tabbedMdiManager.ActiveTab.Form as NTMTab))
                return;

            var mapPath = tab.UserControlNevron.MapEntity.MapPath;
            // The tab is marked before the worker starts, so it is already flagged while the
            // results are applied.
            tab.IsUpdatedInBackground = true;

            var thread = new Thread(() =>
            {
                // The shared lock serializes this with any other discovery work that takes
                // syncRootForDiscovery; errors are logged and the thread ends.
                lock (syncRootForDiscovery)
                {
                    try
                    {
                        ScheduledMapHelper.ApplyResultsForAutomaticScan(mapPath);
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Error has occurred during applying job results for inactive map.", ex);
                    }
                }
            });
            // The apartment state must be set before Start, or SetApartmentState throws.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// The active tab is skipped because the removal was made there. On each other tab, a
        /// matching pending add is cancelled; otherwise the edge is queued for removal. For
        /// example, an edge added and then removed while another tab is open leaves both pending
        /// lists of that tab unchanged.
        /// </summary>
        private void NotifyRemoveCustomConnection(EdgeData edge)
        {
            var activeTab = (NTMTab)tabbedMdiManager.ActiveTab.Form;
            // The cast throws if the active form is not an NTMTab; other tabs of another type are
            // skipped with as.
            foreach (MdiTabGroup tabGroup in tabbedMdiManager.TabGroups)
            {
                foreach (MdiTab mdiTab in tabGroup.Tabs)
                {
                    var tab = mdiTab.Form as NTMTab;
                    if (tab == null || tab == activeTab)
                        continue;

                    // DataEquals compares edge data, so a different EdgeData instance for the same
                    // connection still matches.
                    var edgeToMark = tab.UserControlNevron.CustomConnectionsToAdd.FirstOrDefault(x => x.DataEquals(edge));

                    if (edgeToMark == null)
                    {
                        tab.UserControlNevron.CustomConnectionsToRemove.Add(edge);
                    }
                    else
                    {
                        tab.UserControlNevron.CustomConnectionsToAdd.Remove(edgeToMark);
                    }
                }
            }
        }

        /// <summary>
        /// Each edge is passed to the single-edge method in list order, so duplicates in the list
        /// are applied one after another.
        /// </summary>
        private void MultiAddCustomConnection(List<EdgeData> edges)
        {
            foreach (var edge in edges)
            {
                NotifyAddCustomConnection(edge);
            }
        }

        private void MultiRemoveCustomConnection(List<EdgeData> edges)
        {
            foreach (var edge in edges)
            {
                NotifyRemoveCustomConnection(edge);                
            }
        }

        /// <summary>
        /// Mirrors the removal method: a matching pending removal on another tab is cancelled,
        /// otherwise the edge is queued for adding there.
        /// </summary>
        private void NotifyAddCustomConnection(EdgeData edge)
        {
            var activeTab = (NTMTab)tabbedMdiManager.ActiveTab.Form;
            foreach (MdiTabGroup tabGroup in tabbedMdiManager.TabGroups)
            {
                foreach (MdiTab mdiTab in tabGroup.Tabs)
                {
                    var tab = mdiTab.Form as NTMTab;
                    if (tab == null || tab == activeTab)
                        continue;

                    var edgeToMark = tab.UserControlNevron.CustomConnectionsToRemove.FirstOrDefault(x => x.DataEquals(edge));

                    if (edgeToMark == null)
                    {
                        tab.UserControlNevron.CustomConnectionsToAdd.Add(edge);
                    }
                    else
                    {
                        tab.UserControlNevron.CustomConnectionsToRemove.Remove(edgeToMark);
                    }
                }
            }
        }
    }
}
