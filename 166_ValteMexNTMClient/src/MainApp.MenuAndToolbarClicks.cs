/*
 * Handles the main window's menu and toolbar commands. Most handlers hand the request to
 * UserControlNevron, open a modal dialog, or start a helper executable from the application
 * folder; failures are mostly logged and shown in a message box. Handlers that touch a map file
 * open a SQLiteConnectionProvider for that path, with the password supplied lazily from
 * CredentialsCache, and dispose it when the operation ends. The select, move and connect tool
 * buttons are kept mutually exclusive through their check states. Closing the scan closes every
 * tab in the first tab group while forceClose is set, after an optional unsaved-changes prompt.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinTree;
using ValteMex.Logging;
using ValteMex.NTM.Client.CustomProperties;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.MapDetails;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.SoftwareUpdate;
using ValteMex.NTM.Client.Tools;
using ValteMex.NTM.Client.Tools.DiscoveryIssueDetection;
using ValteMex.NTM.Client.UserControls;
using ValteMex.NTM.Client.UserControls.SidebarControls;
using ValteMex.NTM.Data;
using ValteMex.NTM.MapModel.DAL;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client
{
    public partial class MainApp : Form
    {
        #region Private methods

        /// <summary>
        /// Reloads the merging-filter flag for the open tabs from the database at mapPath. It
        /// clears the flag on every tab in the first tab group, loads all map rows, takes the first
        /// one whose HasDefaultMergingFilter is set, and sets the flag only on the tab whose
        /// MapEntity.ID matches it. At most one tab ends up flagged, and none if no stored map has
        /// the flag. Every tab form is cast to NTMTab, so any other form type throws.
        /// </summary>
        private void UpdateHasDefaultMergingFilter(string mapPath)
        {
            using (var connectionProvider
                = new SQLiteConnectionProvider(
                    mapPath,
                    ConfigurationManager.AppSettings["DBScriptLocation"],
                    () => CredentialsCache.Instance.GetMapPassword(mapPath)))
            {
                // Clearing first means a tab flagged before this call does not stay flagged when
                // the database no longer marks its map.
                foreach (MdiTab tab in tabbedMdiManager.TabGroups[0].Tabs)
                {
                    ((NTMTab)tab.Form).UserControlNevron.MapEntity.HasDefaultMergingFilter = false;
                }

                // Only the first flagged row counts; any further flagged rows are ignored.
                var mapWithFilters = new MapDataDAL(connectionProvider)
                    .LoadAllMapData(false)
                    .Where(x => x.HasDefaultMergingFilter)
                    .FirstOrDefault();

                if (mapWithFilters != null)
                {
                    foreach (MdiTab tab in tabbedMdiManager.TabGroups[0].Tabs)
                    {
                        MapData mapData = ((NTMTab)tab.Form).UserControlNevron.MapEntity;
                        mapData.HasDefaultMergingFilter = false;
                        // The loop stops at the first ID match, so tabs after it keep the false
                        // set by the earlier loop.
                        if (mapData.ID == mapWithFilters.ID)
                        {
                            mapData.HasDefaultMergingFilter = true;
                            break;
                        }
                    }
                }
            }
        }

        private void CustomPropertyEditorToolStripMenuItemClick(object sender, EventArgs args)
        {
            // The provider lives only while the modal editor is open, so the editor and its
            // CustomPropertiesUpdated subscribers must finish their database work before
            // ShowDialog returns.
            using (var connectionProvider = new SQLiteConnectionProvider(
                UserControlNevron.MapEntity.MapPath, string.Empty,
                () => CredentialsCache.Instance.GetMapPassword(UserControlNevron.MapEntity.MapPath)))
            {
                var customPropertyEditor = new CustomPropertiesEditor(connectionProvider);
                customPropertyEditor.CustomPropertiesUpdated += OnCustomPropertiesUpdated;
                customPropertyEditor.ShowDialog();
            }
        }

        private void CustomToolsManagerStripMenuItemClick(object sender, EventArgs e)
        {
            var customToolCreator = new CustomToolCreator();
            customToolCreator.ShowDialog();
        }

        private void FitInWindowToolStripMenuItemClick(object sender, EventArgs args)
        {
            UserControlNevron.FitToContentToolStripMenuItemClick();
        }

        /// <summary>
        /// Driven by the menu item's Checked state at the time of the click: checked shows the
        /// navigator, unchecked hides it.
        /// </summary>
        private void MapNavigatorToolStripMenuItemClick(object sender, EventArgs args)
        {
            // The as-cast yields null when the navigator is not a Sidebar, and the visibility
            // steps below are then skipped.
            var sidebar = mapNavigator as Sidebar;
            if (mapNavigatorToolStripMenuItem.Checked)
            {
                if (sidebar != null && !sidebar.Visible)
                {
                    sidebar.Visible = true;
                }

                mapNavigator.ShowNavigator(this);
            }
            else
            {
                // The whole side panel is hidden only when display options are also off, so
                // unchecking the navigator leaves the panel up for the display options.
                if (sidebar != null && !displayOptionsToolStripMenuItem.Checked)
                {
                    SideBarPanel.Visible = false;
                }

                mapNavigator.HideNavigator();
            }
        }

        /// <summary>
        /// Returns true when a tab in the active tab's group holds a map with the same path,
        /// compared case-insensitively, so "C:\Maps\A.db" matches "c:\maps\a.db". Any exception,
        /// including a null ActiveTab when no tab is open, is logged and gives false.
        /// </summary>
        private bool DoesMapOpenedInTab(string mapPath)
        {
            try
            {
                // If Tabs.All is not an MdiTab array, the as-cast gives null and the method
                // returns false without looking at any tab.
                var tabs = tabbedMdiManager.ActiveTab.TabGroup.Tabs.All as MdiTab[];

                if (tabs != null)
                    foreach (var tab in tabs)
                    {
                        var mainTab = tab.Form as NTMTab;
                        if (mainTab != null && string.Compare(mainTab.UserControlNevron.MapEntity.MapPath, mapPath, StringComparison.OrdinalIgnoreCase) == 0)
                            return true;
                    }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Failed to check if '{0}' isn't opened in Infragistics UltraWinTabs. Error details: {1}", mapPath, ex.Message);
            }

            return false;
        }

        private void ImportFromOrionNaToolStripMenuItemClick(object sender, EventArgs args)
        {
            ImportFromNA();
        }

        /// <summary>
        /// The only difference from the print preview handler is the last PrintForm argument: false
        /// here, true there.
        /// </summary>
        private void PrintToolStripMenuItemClick(object sender, EventArgs e)
        {
            var printForm = new PrintForm(UserControlNevron.MapEntity, UserControlNevron.nDrawingView, UserControlNevron.NDrawDocument, false);
            printForm.ShowDialog();
        }

        private void PrintPreviewToolStripMenuItemClick(object sender, EventArgs e)
        {
            var printForm = new PrintForm(UserControlNevron.MapEntity, UserControlNevron.nDrawingView, UserControlNevron.NDrawDocument, true);
            printForm.ShowDialog();
        }

        private void PageSetupToolStripMenuItemClick(object sender, EventArgs e)
        {
            PrintHelper.ShowPageSttings();
        }

        private void Visio2010ToolStripMenuItemClick(object sender, EventArgs e)
        {
            ExportToVisio();
        }

        private void ExportAsNetworkAtlasMapToolStripMenuItemClick(object sender, EventArgs e)
        {
            ExportToNA();
        }

        /// <summary>
        /// The map is opened only when ExportToNA returns a non-empty path, so a cancelled or
        /// failed export opens nothing.
        /// </summary>
        private void OpenMapInNetworkAtlasToolStripMenuItemClick(object sender, EventArgs e)
        {
            var exportedFilePath = ExportToNA();
            if (!string.IsNullOrEmpty(exportedFilePath))
            {
                ExportHelper.OpenMapInNa(exportedFilePath);
            }
        }

        /// <summary>
        /// Asks for a target file and exports the current drawing to Visio. Nothing happens when
        /// the dialog is not confirmed with OK.
        /// </summary>
        private void ExportToVisio()
        {
            var fd = new SaveFileDialog
            {
                Filter = Resources.LSGUICODE_VK0_5,
                AutoUpgradeEnabled = true,
                RestoreDirectory = true
            };

            if (fd.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // The fields come from the edge display options tree, so the export labels
                    // match the edge options currently chosen in the sidebar.
                    var displayFields = GetMapDisplayFields(edgeDisplayOptionsSidebarView.UltraTree.Nodes.Cast<UltraTreeNode>());
                    // The last argument is the negation of the license check, so it is true
                    // exactly when the license check fails.
                    VisioExportHelper.Export(fd.FileName, UserControlNevron.NDrawDocument, UserControlNevron.MapEntity, Font, displayFields, !LicenseHelper.AllowedByLicense());
                }
                catch (Exception ex)
                {
                    Log.Error("Failed to export to visio: " + ex.Message, ex);
                    // The inner exception's message is appended when there is one, otherwise an
                    // empty string.
                    MessageBox.Show(this, "Failed to export to Visio:\n\n" + ex.Message + "\n\n" + (ex.InnerException != null ? ex.InnerException.Message : ""), Resources.LSGUICODE_VK0_7, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Exports the drawing to the PNG file chosen in the dialog.
        /// </summary>
        private void PngPictureToolStripMenuItemClick(object sender, EventArgs e)
        {
            var sfd = new SaveFileDialog
            {
                Filter = Resources.LSGUICODE_MB0_13,
                AutoUpgradeEnabled = true,
                RestoreDirectory = true,
                Title = Resources.LSGUICODE_MB0_14
            };

            if (sfd.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // Only IOException is caught here; any other exception from the export reaches
                    // the caller.
                    ExportHelper.ExportToPng(sfd.FileName, UserControlNevron.NDrawDocument);
                }
                catch (IOException ioEx)
                {
                    Log.Error("Failed to export to PNG:" + ioEx);
                    MessageBox.Show(this, Resources.LSGUICODE_MB0_15, Resources.LSGUICODE_VK0_7, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void PDFToolStripMenuItemClick(object sender, EventArgs e)
        {
            ExportHelper.ExportToPdf(UserControlNevron.MapEntity, UserControlNevron.NDrawDocument);
        }

        private void HelpToolStripMenuItem1Click(object sender, EventArgs e)
        {
            OfflineHelpViewer.Show();
        }

        private void FAQsToolStripMenuItemClick(object sender, EventArgs e)
        {
            OfflineHelpViewer.Show("faqs");
        }

        /// <summary>
        /// Starts the license tool that fits the current license state, and shows an error box and
        /// logs the message if the path cannot be built or the process cannot start.
        /// </summary>
        private void LicensingToolStripMenuItemClick(object sender, EventArgs e)
        {
            try
            {
                string licenseManagerLocation;
                if (!LicenseHelper.AllowedByLicense())
                {
                    // Without a valid license, the registration tool in the SwLicReg subfolder is
                    // started with the "client" argument.
                    licenseManagerLocation = Path.Combine(Application.StartupPath, @"SwLicReg\SWLicReg.exe");
                    Process.Start(licenseManagerLocation, "client");
                }
                else
                {
                    // With a license, the configured LicenseManagerLocation is looked up under the
                    // user's Programs special folder. A missing setting makes Path.Combine throw,
                    // and that is handled by the catch below.
                    licenseManagerLocation = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.Programs),
                        ConfigurationManager.AppSettings.Get("LicenseManagerLocation"));
                    if (!File.Exists(licenseManagerLocation))
                    {
                        // Fallback when the configured location does not exist: the
                        // LicenseManager.exe shipped in the SwLicReg subfolder.
                        licenseManagerLocation = Path.Combine(Application.StartupPath, @"SwLicReg\LicenseManager.exe");
                    }

                    Process.Start(licenseManagerLocation);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(Resources.LSGUICODE_AK0_94, Resources.LSGUICODE_AK0_95,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                Log.ErrorFormat("Failed to open Licensing. Exception details: {0}", ex.Message);
            }
        }

        private void AipToolStripMenuItemClick(object sender, EventArgs e)
        {
            try
            {
                Process.Start(Path.Combine(Application.StartupPath, "ValteMex.Net.ApplicationImprovementProgramConfig.exe"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(Resources.LSGUICODE_AK0_93, Resources.LSGUICODE_AK0_96,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                Log.ErrorFormat("Failed to open ValteMex.Net.ApplicationImprovementProgramConfig.exe. Exception details: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Keeps the undo and redo buttons in step with the drawing's history after each committed
        /// transaction.
        /// </summary>
        private void UserControlNevronHistoryServiceOnTransactionCommited(object sender, EventArgs eventArgs)
        {
            UpdateUndoRedoButtons();
        }

        private void DisableTransactionCommitedHandler()
        {
            UserControlNevron.HistoryService.TransactionCommited -= UserControlNevronHistoryServiceOnTransactionCommited;
        }

        private void EnableTransactionCommitedHandler()
        {
            // Removing first keeps the handler attached only once, even if Enable is called
            // repeatedly; removing a handler that is not attached does nothing.
            DisableTransactionCommitedHandler();
            UserControlNevron.HistoryService.TransactionCommited += UserControlNevronHistoryServiceOnTransactionCommited;
        }

        private void PlaceBackgroundClick(object sender, EventArgs args)
        {
            UserControlNevron.SetBackgroundWithDialog();
        }

        /// <summary>
        /// Runs the map search on each text change and highlights the matches, fitting the view to
        /// them.
        /// </summary>
        private void MapSearchBoxTextChanged(object sender, EventArgs args)
        {
            // Skipped while the map is closing, because the search reads MapEntity and the sidebar
            // trees.
            if (UserControlNevron.MapClosing)
                return;

            var nodesForFit = new List<NodeData>();
            // Empty text leaves nodesForFit as an empty list and passes false as the last
            // argument, so no search runs for a cleared box.
            var isSearchActive = !string.IsNullOrEmpty(mapSearchBox.Text);

            if (isSearchActive)
            {
                // Matching uses the fields chosen in the node display options tree, so only the
                // displayed properties are searched.
                var displayFields = GetMapDisplayFields(nodeDisplayOptionsSidebarView.UltraTree.Nodes.Cast<UltraTreeNode>());
                nodesForFit = SearchHelper.Process(UserControlNevron.MapEntity.Nodes, displayFields, mapSearchBox.Text);
            }

            UserControlNevron.HighlightNodesAndFitView(nodesForFit, mapNavigator.GetViewportBand(), mapNavigator.UpdateMasterView, isSearchActive);
        }

        /// <summary>
        /// When the search loses focus, focus goes back to the active tab's drawing control, or to
        /// the main form when no tab is open.
        /// </summary>
        private void OnDeactivatedSearch(object sender, EventArgs args)
        {
            var activeTab = tabbedMdiManager.ActiveTab;
            if (activeTab != null)
            {
                ((NTMTab)activeTab.Form).UserControlNevron.Focus();
            }
            else
            {
                Focus();
            }
        }

        private void PrintClick(object sender, EventArgs e)
        {
            var printForm = new PrintForm(
                UserControlNevron.MapEntity,
                UserControlNevron.nDrawingView,
                UserControlNevron.NDrawDocument,
                false);
            printForm.ShowDialog();
        }

        private void ZoomInClick(object sender, EventArgs e)
        {
            UserControlNevron.ZoomIn();
        }

        private void ZoomOutClick(object sender, EventArgs e)
        {
            UserControlNevron.ZoomOut();
        }

        /// <summary>
        /// Turns the chosen item text into a zoom factor: "150%" splits at '%' into "150", which
        /// parses to 150 and divides to 1.5f. float.Parse uses the current culture and throws on
        /// text that is not a number.
        /// </summary>
        private void ZoomValueSelectedIndexChanged(object sender, EventArgs e)
        {
            UserControlNevron.nDrawingView.Zoom(float.Parse(zoomValue.SelectedItem.ToString().Split(new[] { '%' })[0]) / 100f);
        }

        private void ZoomValueKeyDown(object sender, KeyEventArgs e)
        {
            // Suppressing every key press blocks typing, so the zoom value can only change through
            // list selections handled above.
            e.SuppressKeyPress = true;
        }

        private void ZoomValueClick(object sender, EventArgs e)
        {
            zoomValue.DroppedDown = true;
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// The select, move and connect tool buttons act as a radio group. Clicking the tool that
        /// is already checked returns early, so a tool cannot be switched off by clicking it again.
        /// </summary>
        private void SelectClick(object sender, EventArgs e)
        {
            if (select.Checked)
                return;

            select.Checked = true;
            moveMap.CheckState = CheckState.Unchecked;
            connectDevices.CheckState = CheckState.Unchecked;

            Cursor = Cursors.Default;
            // The tool is chosen by the literal name "Select"; the move and connect handlers pass
            // "MoveMap" and "ConnectDevices".
            UserControlNevron.SetMapCursorTool("Select");
        }

        private void MoveMapClick(object sender, EventArgs e)
        {
            if (moveMap.Checked)
                return;

            moveMap.Checked = true;

            UserControlNevron.SetMapCursorTool("MoveMap");
            select.CheckState = CheckState.Unchecked;
            connectDevices.CheckState = CheckState.Unchecked;
        }

        /// <summary>
        /// Besides switching to the connector tool, makes sure the CustomConnections edge display
        /// option is checked before custom connectors are enabled.
        /// </summary>
        private void ConnectDevicesClick(object sender, EventArgs e)
        {
            if (connectDevices.Checked)
                return;

            // The connector cursor is set on the drawing control before the tool switch, unlike
            // select, which resets the form cursor.
            UserControlNevron.Cursor = NtmCreateConnectorTool.DefaultCursor;
            connectDevices.Checked = true;

            UserControlNevron.SetMapCursorTool("ConnectDevices");
            select.CheckState = CheckState.Unchecked;
            moveMap.CheckState = CheckState.Unchecked;

            var displayFields = GetMapDisplayFields(edgeDisplayOptionsSidebarView.UltraTree.Nodes.Cast<UltraTreeNode>());
            if (!displayFields.Contains("CustomConnections"))
            {
                // Only top-level nodes of the edge options tree are searched for the
                // "CustomConnections" key; if none exists, nothing is checked.
                var componentsNode = edgeDisplayOptionsSidebarView
                    .UltraTree
                    .Nodes
                    .Cast<UltraTreeNode>()
                    .FirstOrDefault(x => x.Key == "CustomConnections");
                if (componentsNode != null)
                {
                    componentsNode.CheckedState = CheckState.Checked;
                }
            }

            UserControlNevron.EnableCustomConnector();
        }

        private void ExportVisioClick(object sender, EventArgs e)
        {
            ExportToVisio();
        }

        private void AboutNtmToolStripMenuItemClick(object sender, EventArgs e)
        {
            var aboutDialog = new AboutDialog();
            aboutDialog.ShowDialog();
        }

        private void NtmForumToolStripMenuItemClick(object sender, EventArgs e)
        {
            Process.Start(Resources.LSGUICODE_MyD_4);
        }

        private void OnlineTutorialToolStripMenuItemClick(object sender, EventArgs e)
        {
            Process.Start(Resources.LSGUICODE_MyD_5);
        }

        private void SubmitTicketToolStripMenuItemClick(object sender, EventArgs e)
        {
            Process.Start(Resources.LSGUICODE_MyD_6);
        }

        private void SoftwareUpdateToolStripMenuIteClick(object sender, EventArgs e)
        {
            var updateCheckForm = new UpdateCheckForm();
            updateCheckForm.ShowDialog();
        }

        /// <summary>
        /// Starts the SnmpWalk tool from the application folder, and does nothing if the file is
        /// missing.
        /// </summary>
        private void GrabSnmpWalkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string snmpWalkLocation = Path.Combine(Application.StartupPath, @"SnmpWalk\SnmpWalk.exe");
            if (File.Exists(snmpWalkLocation))
            {
                Process.Start(snmpWalkLocation);
            }
        }

        /// <summary>
        /// Exceptions thrown while building or showing the form are reported with a message box and
        /// logged by message only.
        /// </summary>
        private void DiscoveryUtilityToolStripMenuItemClick(object sender, EventArgs e)
        {
            try
            {
                var discoveryIssueDetectionForm = new DiscoveryIssueDetectionForm();
                discoveryIssueDetectionForm.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(Resources.LSGUICODE_MG0_2, Resources.LSGUICODE_MG0_1,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                Log.ErrorFormat("Failed to open Discovery Log Utility. Exception details: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Same launch pattern as the other helper executables: the path is relative to
        /// Application.StartupPath, and a failure to start gives an error box and a log entry.
        /// </summary>
        private void LogAdjusterToolStripMenuItemClick(object sender, EventArgs e)
        {
            try
            {
                Process.Start(Path.Combine(Application.StartupPath, "LogAdjuster.exe"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(Resources.LSGUICODE_MyD_09, Resources.LSGUICODE_MyD_10,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                Log.ErrorFormat("Failed to open LogAdjuster.exe. Exception details: {0}", ex.Message);
            }
        }

        private void DiagnosticToolStripMenuItemClick(object sender, EventArgs e)
        {
            try
            {
                Process.Start(Path.Combine(Application.StartupPath, @"DiagnosticTool\ValtemexDiagnostics.exe"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(Resources.LSGUICODE_MyD_11, Resources.LSGUICODE_MyD_12,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                Log.ErrorFormat("Failed to open ValtemexDiagnostics.exe. Exception details: {0}", ex.Message);
            }
        }

        private void CustomStatusBarDsEventOnClick(object sender, EventArgs e)
        {
            ShowMapDiscoverySettingsDetails(false);
        }

        private void DisplayOptionsToolStripMenuItemCheckedChanged(object sender, EventArgs e)
        {
            ShowHideSidebar();
        }

        /// <summary>
        /// Shows or hides every collapsible sidebar control to match the display options item.
        /// </summary>
        private void ShowHideSidebar()
        {
            // _disableTabSwitching is true only while the visibilities change. An exception inside
            // this block would leave it set.
            _disableTabSwitching = true;
            foreach (var control in SideBarPanel.CollapsibleControls)
            {
                control.Visible = displayOptionsToolStripMenuItem.Checked;
            }

            if (!displayOptionsToolStripMenuItem.Checked)
            {
                // With display options off, the panel stays visible when the navigator is shown in
                // it, or when the navigator item is checked and the navigator is the side panel
                // itself.
                SideBarPanel.Visible = SideBarPanel.IsNavigatorVisible || (mapNavigatorToolStripMenuItem.Checked && mapNavigator == SideBarPanel);
            }
            else
            {
                SideBarPanel.Visible = true;
            }
            _disableTabSwitching = false;
        }

        private void NodePropertiesToolStripMenuItemClick(object sender, EventArgs e)
        {
            // Sets visibility to the opposite of the item's current Checked value.
            // SideBarNodeDetailsVisibleChanged then copies Visible back into Checked, so the two
            // stay in step however the panel is shown or hidden.
            sideBarNodeDetails.Visible = !nodePropertiesToolStripMenuItem.Checked;
        }

        private void SideBarNodeDetailsVisibleChanged(object sender, EventArgs e)
        {
            nodePropertiesToolStripMenuItem.Checked = sideBarNodeDetails.Visible;
        }

        /// <summary>
        /// Each align button's Name must match a NodeAlignment member exactly. Enum.TryParse here
        /// is case-sensitive, so a sender that is not a Button, or a name with no matching member,
        /// is ignored.
        /// </summary>
        private void AlignButtonsClick(object sender, EventArgs e)
        {
            var button = sender as Button;
            NodeAlignment selectedAlignment;
            if (button != null && Enum.TryParse(button.Name, out selectedAlignment))
            {
                PerformAlignForSelectedNodes(selectedAlignment);
            }
        }

        private void PerformAlignForSelectedNodes(NodeAlignment selectedAlignment)
        {
            // Center is the form's midpoint: a form at (100, 50) sized 800x600 gives (500, 350).
            var waitingDialog = new ProgressDialogVisualizer
            {
                ProgressDialogText = Resources.LSGUICODE_VK0_1,
                ProgressDialogLabelText = Resources.LSGUICODE_VK0_2,
                StartPosition = FormStartPosition.CenterScreen,
                Center = new Point(Location.X + (Width / 2), Location.Y + (Height / 2))
            };

            Log.Debug("PerformAlignForSelectedNodes.ShowWaitScreen");
            // The callback passed to the wait screen marshals the alignment onto the form's UI
            // thread with Invoke, which blocks until the alignment has finished.
            waitingDialog.ShowWaitScreen(() => this.Invoke(new MethodInvoker(() => UserControlNevron.AcceptAlignForSelectedNodes(selectedAlignment))));
        }

        /// <summary>
        /// Adds an empty map to the same database file as the active tab and opens it in a new tab.
        /// Nothing happens when no tab is active.
        /// </summary>
        private void NewMapButtonClick(object sender, EventArgs e)
        {
            var activeTab = tabbedMdiManager.ActiveTab;
            if (activeTab == null)
                return;

            var sourceMapData = UserControlNevron.MapEntity;
            // The path comes from the active tab's control, while the endpoints come from
            // UserControlNevron.MapEntity.
            var newMap = new MapData()
            {
                MapPath = ((NTMTab)activeTab.Form).UserControlNevron.MapEntity.MapPath,
                EndPoints = sourceMapData.EndPoints.ToDictionary(endPoint => endPoint.Key, endPoint => new List<ValteMex.NTM.Data.Models.Discovery.DiscoveredNodeEntry>(endPoint.Value)),
            };

            using (var connectionProvider
                = new SQLiteConnectionProvider(
                    newMap.MapPath,
                    ConfigurationManager.AppSettings["DBScriptLocation"],
                    () => CredentialsCache.Instance.GetMapPassword(newMap.MapPath)))
            {
                var mapDataStore = new MapDataDAL(connectionProvider);
                var tabNames = new List<string>();
                // The names of all tabs in the first group are passed to GenerateMapName with the
                // new map.
                foreach (MdiTab tab in tabbedMdiManager.TabGroups[0].Tabs)
                {
                    tabNames.Add(((NTMTab)tab.Form).UserControlNevron.MapEntity.Name);
                }

                newMap.Name = mapDataStore.GenerateMapName(newMap, tabNames);
            }

            DrawMap(newMap, true, true, null);

            if (!mapNavigatorToolStripMenuItem.Checked)
            {
                mapNavigator.HideNavigator();
            }
            else if (mapNavigator == SideBarPanel)
            {
                SideBarPanel.Visible = true;
            }
            // Setting this makes the close-scan prompt treat the session as changed even when no
            // tab reports IsChanged.
            _tabWasDeletedOrCreated = true;

            UpdateUndoRedoButtons();
        }

        private void IconSettingsToolStripMenuItemClick(object sender, EventArgs e)
        {
            UserControlNevron.DisplayIconSettingsWindow();
        }

        #endregion

        #region CloseScan Methods

        /// <summary>
        /// Asks for confirmation only when the product is licensed, the evaluation notice is
        /// hidden, and some tab has changes or a tab was created or deleted; otherwise it closes
        /// without asking. Answering No closes nothing.
        /// </summary>
        private void CloseScanToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (tabbedMdiManager.ActiveTab != null)
            {
                var isTabsContentChanged = MdiChildren.OfType<NTMTab>().ToList().Any(tab => tab.UserControlNevron.IsChanged()) || this._tabWasDeletedOrCreated;
                if (LicenseHelper.AllowedByLicense() && !evaluationNoticeBar.Visible && isTabsContentChanged)
                {
                    if (MessageBox.Show(Resources.LSGUICODE_YP0_52, Resources.LSGUICODE_YP0_50, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                    {
                        CloseScan();
                    }
                }
                else
                {
                    CloseScan();
                }

                // Without a valid license, user data is cleared once the prompt is handled,
                // whatever the user answered.
                if (!LicenseHelper.AllowedByLicense())
                {
                    CleanUpHelper.ClearUserData();
                }
            }
        }

        /// <summary>
        /// Closes every tab in the first tab group and resets the window title.
        /// </summary>
        private void CloseScan()
        {
            // Dropping the stored copy/paste arguments stops a later paste from using data from
            // the closed maps.
            _copyPasteEventArgs = null;
            forceClose = true;
            var tabsCount = tabbedMdiManager.TabGroups[0].Tabs.Count;
            // Tabs are closed from the last index down, because closing a tab removes it from the
            // collection and a forward loop would skip every other tab.
            for (var i = tabsCount - 1; i >= 0; i--)
            {
                tabbedMdiManager.TabGroups[0].Tabs[i].Close();
            }
            // forceClose is true only while these Close calls run.
            forceClose = false;

            Text = Resources.LSGUICODE_YP0_50;
        }

        #endregion
    }
}
