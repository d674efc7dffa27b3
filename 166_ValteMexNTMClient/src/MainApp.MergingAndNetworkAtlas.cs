/*
 * Merges a finished discovery scan into an existing map file and redraws the affected tabs, and
 * also handles saving a map copy before merging, scheduled-job map links, tab counting, zoom
 * display and the close prompt. A merge opens both map databases through SQLite providers whose
 * passwords come from the credentials cache, folds the new results into the old map, then rebuilds
 * map data from the old map path. It redraws every tab after a rescan and only the active map for
 * other scan types. Network Atlas export and import each run inside a ProgressDialog whose action
 * reports errors and closes the dialog through BeginInvoke on the form. Import first resolves a
 * password with GetPasswordIfRequired, which tells two protected-archive formats apart and keeps
 * prompting until a valid password or cancel.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Nevron.GraphicsCore;
using Nevron.UI.WinForm.Controls;
using ValteMex.NTM.BusinessLayer.Jobs.MergingJobResults;
using ValteMex.NTM.Client.Controller;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.MapFilesMapper;
using ValteMex.NTM.Client.NetworkScan;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.UserControls;
using ValteMex.NTM.Client.UserControls.MapNotificationBar;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Enums.Merging;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.MapModel.DiscoveryNetwork;
using ValteMex.NTM.NAIntegrationLogic.Helpers;

namespace ValteMex.NTM.Client
{
    public partial class MainApp : Form
    {
        /// <summary>
        /// Merges the scan stored at newMapPath into the map at oldMapPath, then rebuilds the UI
        /// from oldMapPath. The whole body runs under syncRootForDiscovery, so only one merge at a
        /// time touches the shared discovery fields. dontUpdateCustomProps is inverted before it
        /// reaches SaveResults, so the default true means custom properties are not updated. Any
        /// exception is logged and shown in a message box instead of propagating, so callers get no
        /// failure signal.
        /// </summary>
        private void RunNowAutomaticMergingDiscoveryResults(string newMapPath, string oldMapPath, ScanType scanType, bool dontUpdateCustomProps = true)
        {
            lock (syncRootForDiscovery)
            {
                try
                {
                    _copyPasteEventArgs = null;

                    using (var providerOld = new SQLiteConnectionProvider(oldMapPath, getPassword: () => Helpers.CredentialsCache.Instance.GetMapPassword(oldMapPath)))
                    {
                        var factory = new DirectDataAccessorsFactory();
                        factory.Initialize(new DefaultStorage(providerOld));
                        // Takes the first job profile stored in the old map. First throws when the
                        // map has none, and that exception lands in the catch below. The profile's
                        // Id is used after the merge to clear notification-bar rejections for that
                        // profile.
                        var jobProfile = factory.GetDataAccessor<IJobProfileDataAccessor>().GetProfiles().First();

                        // The password for the new map is looked up by oldMapPath, so both
                        // connections open with the password cached for the old map.
                        using (var providerNew = new SQLiteConnectionProvider(newMapPath, getPassword: () => Helpers.CredentialsCache.Instance.GetMapPassword(oldMapPath)))
                        {
                            var merging = new MergingDiscoveryResults(providerNew, providerOld);
                            merging.MergeMapFiles();
                            merging.SaveResults(true, true, !dontUpdateCustomProps);
                        }

                        NotificationBarMessageRejection1Helper.RemoveProfileId(jobProfile.Id.ToString());
                    }

                    // A rescan regenerates data for every map in the file and redraws each open
                    // tab, while other scan types only generate data for the currently shown map.
                    if (scanType == ScanType.Rescan)
                    {
                        _sharedDiscoveryNodes = null;
                        // _sharedDiscoveryNodes is cleared and then refilled through the out
                        // parameter. The drag-drop manager gets the fresh list before the null
                        // check, so it is updated even when no map data comes back.
                        var mapsData = Controller.MapController.GenerateAllMapData(oldMapPath, out _sharedDiscoveryNodes, false);
                        _nodesDrapDropManager.Nodes = _sharedDiscoveryNodes;
                        if (mapsData == null)
                            return;
                        var currentTab = this.tabbedMdiManager.ActiveTab;
                        // Walks the circular tab list from the active tab until it wraps back to
                        // it, so each open tab is visited once. This needs an active tab and
                        // assumes every tab's form is an NTMTab. UserControlNevron is reassigned
                        // for each tab and is set back to the active tab's control after the loop.
                        do
                        {
                            UserControlNevron = ((NTMTab)currentTab.Form).UserControlNevron;
                            UserControlNevron.SharedDiscoveryNodes = _sharedDiscoveryNodes;

                            // Picks the regenerated map whose ID and Name both match the tab's
                            // map. If none matches, the tab is redrawn from its existing
                            // MapEntity.
                            var differences = mapsData.FirstOrDefault(i =>
                                i.ID == UserControlNevron.MapEntity.ID &&
                                i.Name == UserControlNevron.MapEntity.Name);

                            DrawMap(differences ?? UserControlNevron.MapEntity, false, false, currentTab);

                            currentTab = currentTab.GetNextTab(true);
                        }
                        while (currentTab != tabbedMdiManager.ActiveTab);
                        UserControlNevron = ((NTMTab)tabbedMdiManager.ActiveTab.Form).UserControlNevron;
                        // Only the active tab's map tree is refilled after all tabs are redrawn.
                        FillMapTree(UserControlNevron.MapEntity, false);
                    }
                    else
                    {
                        var currentNTMTab = tabbedMdiManager.ActiveTab?.Form as NTMTab;
                        var userControlNevron = currentNTMTab?.UserControlNevron;
                        // Falls back to map ID 1 when there is no active NTMTab or it has no
                        // control.
                        var currentMapId = userControlNevron?.MapEntity.ID ?? 1;

                        _sharedDiscoveryNodes = null;
                        var mapData = Controller.MapController.GenerateMapData(oldMapPath, out _sharedDiscoveryNodes, currentMapId, false);

                        // For a new scan with no map open, the fresh node list goes to the
                        // drag-drop manager and the current control before the null check, so both
                        // are set even if no map data is produced.
                        if (scanType.Equals(ScanType.NewScan) && string.IsNullOrEmpty(CurrentMapPath))
                        {
                            _nodesDrapDropManager.Nodes = _sharedDiscoveryNodes;
                            if (userControlNevron != null) userControlNevron.SharedDiscoveryNodes = _sharedDiscoveryNodes;
                        }
                        if (mapData == null)
                            return;

                        // Only the first discovery settings entry is consulted, and only when it
                        // is a DiscoverySettingsWizardAdapter.
                        var settings = DiscoverySettingsList.FirstOrDefault() as DiscoverySettingsWizardAdapter;

                        if (!scanType.Equals(ScanType.NewScan) && settings != null)
                        {
                            // For every scan type other than a new scan, a merging filter stored
                            // against the map with EmptyId is copied onto the regenerated map
                            // data.
                            var mapToUnlock = settings.MapsWithFilter.FirstOrDefault(i => i.ID == MapModel.DataAbstractionLayer.MapData.EmptyId);
                            if (mapToUnlock != null)
                            {
                                mapData.MergingFilter = mapToUnlock.MergingFilter;
                            }
                        }

                        if (ScanType.NewScan.Equals(scanType))
                        {
                            // When a map is already open, the new scan's data is saved to its map
                            // state and a new-scan database is started from oldMapPath. This
                            // returns early and skips the redraw, the core update and the
                            // merged-status step below.
                            if (!string.IsNullOrEmpty(CurrentMapPath))
                            {
                                MapController.SaveMapState(mapData, false);
                                StartNewScanDb(oldMapPath);
                                return;
                            }
                            // skipFillTree is true only while CreateNewMap runs and is reset right
                            // after.
                            skipFillTree = true;
                            CreateNewMap(null);
                            skipFillTree = false;
                        }
                        DrawMap(mapData, false, false, null);
                        // Saves through the same handler as the Save menu item, passing null
                        // sender and event args.
                        SaveToolStripMenuItemClick(null, null);
                    }

                    // Send Core update
                    SendCoreUpdate(oldMapPath);

                    // Set Merged status to known
                    SetNodesMergedStatusToKnown(newMapPath, oldMapPath);
                }
                catch (Exception e)
                {
                    Log.Error("Error has occurred during saving job results: ", e);
                    MessageBox.Show(Resources.LSGUICODE_AK0_1, Resources.LSGUICODE_VB0_8, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// Sets every discovered node in the map at mapPath whose MergedStatus is not Known to
        /// Known, then stores only those changed nodes. passMapPath only chooses which cached
        /// password opens the database. The merge passes oldMapPath here, so the new map is opened
        /// with the old map's password.
        /// </summary>
        private void SetNodesMergedStatusToKnown(string mapPath, string passMapPath)
        {
            using (var providerNew = new SQLiteConnectionProvider(mapPath, getPassword: () => Helpers.CredentialsCache.Instance.GetMapPassword(passMapPath)))
            {
                var factoryNew = new DirectDataAccessorsFactory();
                factoryNew.Initialize(new DefaultStorage(providerNew));
                var discoveredNodesDataAccessorNew = factoryNew.GetDataAccessor<IDiscoveredNodesDataAccessor>();
                var nodes = discoveredNodesDataAccessorNew.GetAllNodes().Where(i => i.MergedStatus != MergedStatus.Known).ToList();
                nodes.ForEach(i => i.MergedStatus = MergedStatus.Known);
                discoveredNodesDataAccessorNew.StoreDiscoveredNodes(nodes);
            }
        }

        /// <summary>
        /// Collects the keys of checked tree nodes depth first. Each checked child is added with
        /// its parent's key as a prefix, so a checked parent P with a checked child C gives P and
        /// P_C, and deeper levels chain the prefixes. An unchecked node hides its whole subtree.
        /// Layer2 is handled differently: only its first child is examined, and it is added without
        /// a prefix. Nodes[0] throws if Layer2 has no children.
        /// </summary>
        private List<string> GetMapDisplayFields(IEnumerable<UltraTreeNode> nodes)
        {
            var res = new List<string>();

            foreach (var treeNode in nodes)
            {
                if (treeNode.CheckedState.Equals(CheckState.Checked))
                {
                    res.Add(treeNode.Key);
                    if (treeNode.Key == "Layer2")
                    {
                        if (treeNode.Nodes[0].CheckedState.Equals(CheckState.Checked))
                        {
                            res.Add(treeNode.Nodes[0].Key);
                        }
                    }
                    else if (treeNode.Nodes.Count != 0)
                        res.AddRange(GetMapDisplayFields(treeNode.Nodes.Cast<UltraTreeNode>()).Select(i => $"{treeNode.Key}_{i}"));
                }
            }

            return res;
        }

        #region Events

        /// <summary>
        /// On close, asks for confirmation when a tab is active, AllowedByLicense is true, the
        /// evaluation bar is hidden and any NTMTab reports changes. Answering No returns without
        /// calling the base handler, so the window stays open. Otherwise forceClose is set before
        /// normal handling.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // 0x0010 - WM_CLOSE
            if (m.Msg == 0x0010)
            {
                if (tabbedMdiManager.ActiveTab != null && Helpers.LicenseHelper.AllowedByLicense() && !evaluationNoticeBar.Visible &&
                    MdiChildren.OfType<NTMTab>().ToList().Any(tab => tab.UserControlNevron.IsChanged()) && MessageBox.Show(Resources.LSGUICODE_YP0_52, Resources.LSGUICODE_YP0_50, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    return;

                forceClose = true;
            }

            // The palette scheme is reset to Default for every message that reaches this point,
            // not only for close.
            NUIManager.Palette.Scheme = ColorScheme.Default;
            base.WndProc(ref m);
        }
        #endregion Events

        #region Save, Load, Export for various formats
        /// <summary>
        /// Asks for a file name and saves a copy of the current map there, returning true only when
        /// the copy was made. Cancelling returns false. Choosing the map's own path, compared
        /// case-insensitively, saves in place and also returns false. A locked target shows an
        /// error and reopens the dialog recursively until the user picks another file or cancels.
        /// </summary>
        private bool SaveMapBeforeMerging()
        {
            var sfDialog = new SaveFileDialog { Filter = string.Format("{0}|*{1}", Resources.LSGUICODE_IB0_59, DataSettings.MapFileExtension), Title = Resources.LSGUICODE_YP0_10 };
            if (DialogResult.OK != this.ShowSaveOpenDialog(sfDialog, true))
            {
                return false;
            }

            var mapPath = sfDialog.FileName;
            var mapData = UserControlNevron.MapEntity;
            if (mapPath.ToLower() == mapData.MapPath.ToLower())
            {
                this.SaveToolStripMenuItemClick(null, null);
                return false;
            }

            if (FileLockHelper.IsLocked(mapPath))
            {
                MessageBox.Show(string.Format(Resources.LSGUICODE_YP0_107, mapPath), Resources.LSGUICODE_YP0_50, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return this.SaveMapBeforeMerging();
            }

            // Overwrites any existing target file. The source map's cached password is then
            // registered for the copy, so the copy opens with the same credentials.
            File.Copy(mapData.MapPath, mapPath, true);
            Helpers.CredentialsCache.Instance.SaveNewPassword(mapPath, Helpers.CredentialsCache.Instance.GetMapPassword(mapData.MapPath));
            CopyScheduledDiscovery(mapPath);

            // The drawing view and sidebar state are written into mapData and saved only after the
            // file copy has been made.
            MapController.AddMapStateToMapData(UserControlNevron.NDrawDocument, mapData, UserControlNevron.nDrawingView);
            SaveSidebarStateToMapEntity(true);
            MapController.SaveMapState(mapData, false);
            return true;
        }

        #endregion

        /// <summary>
        /// Links a scheduled job profile to a map file. The profile's DateModified, Id and Name
        /// become the link's DateCreation, JobId and MapName, and the checker saves the link
        /// immediately.
        /// </summary>
        private void AddMapLink(JobProfile jobProfile, string mapPath)
        {
            var mapFilesChecker = new MapFilesMapper.MapFilesChecker();

            var newJob = new ScheduledDiscoveryMapper
            {
                DateCreation = jobProfile.DateModified,
                JobId = jobProfile.Id,
                MapName = jobProfile.Name,
                MapPath = mapPath
            };
            mapFilesChecker.AddNewLink(newJob);
            mapFilesChecker.SaveData();
        }

        /// <summary>
        /// Shows the link resolver modally only when the checker reports a linked map that no
        /// longer exists. The dialog runs inside a StopTimerHelper scope for scheduleRefreshTimer,
        /// and that scope ends when the dialog closes.
        /// </summary>
        private void CheckForRemovedMaps()
        {
            var mapFilesChecker = new MapFilesChecker();

            if (mapFilesChecker.IsRemovedMapExists)
            {
                using (new StopTimerHelper(scheduleRefreshTimer))
                {
                    var linkResolverDialog = new MapFilesLinkResolver(mapFilesChecker);
                    linkResolverDialog.ShowDialog();
                }
            }
        }

        #region Handling States

        /// <summary>
        /// Keeps the toolbar buttons and menu items for undo and redo in step with the current
        /// control's UndoRedoManager.
        /// </summary>
        private void UpdateUndoRedoButtons()
        {
            undo.Enabled = undoToolStripMenuItem.Enabled = UserControlNevron.UndoRedoManager.CanUndo();
            redo.Enabled = redoToolStripMenuItem.Enabled = UserControlNevron.UndoRedoManager.CanRedo();
        }

        /// <summary>
        /// Counts open tabs by stepping GetNextTab(true) from the active tab until it comes back
        /// round, and returns 0 when no tab is active. For example, three tabs give 1 for the
        /// active tab plus 2 for the steps before wrapping.
        /// </summary>
        private int GetTabsCount()
        {
            var count = 0;
            var currentTab = this.tabbedMdiManager.ActiveTab;

            if (currentTab == null)
            {
                return 0;
            }

            count++;
            currentTab = currentTab.GetNextTab(true);
            while (currentTab != tabbedMdiManager.ActiveTab)
            {
                currentTab = currentTab.GetNextTab(true);
                count++;
            }

            return count;
        }
        #endregion

        #region zoom control
        private void UpdateZoomValue()
        {
            // ScaleX is a factor, so 1.25 becomes 125 and is shown as "125%" using invariant
            // formatting. Only the horizontal scale is used.
            var currentZoomPrecentValue = Math.Round(UserControlNevron.nDrawingView.ScaleX * 100);
            zoomValue.Text = $@"{currentZoomPrecentValue.ToString(CultureInfo.InvariantCulture)}%";
        }
        #endregion zoom control

        #region Find node methods
        /// <summary>
        /// Zooms with factor 1.00, centred on the rectangle shape for the node id. Does nothing
        /// when that id has no shape.
        /// </summary>
        private void ZoomOnNode(int nodeiId)
        {
            UserControlNevron.RectangleShapes.TryGetValue(nodeiId, out var nodeShape);
            if (nodeShape == null)
            {
                return;
            }

            UserControlNevron.Zoom(1.00f, new NPointF(nodeShape.Center.X, nodeShape.Center.Y));
        }
        #endregion Find node methods

        #region NetworkAtalsController
        /// <summary>
        /// Asks for a proxy file name and an optional password, then exports. Cancelling the
        /// password prompt exports with a null password rather than aborting. Returns the chosen
        /// path, or null when the save dialog is cancelled.
        /// </summary>
        private string ExportToNA()
        {
            var sfDialog = new SaveFileDialog
            {
                Filter = string.Format(Resources.LSGUICODE_AK0_86, $"|*{TransferHelper.ProxyFileExtesion}"),
                AutoUpgradeEnabled = true,
                RestoreDirectory = true,
                FileName = UserControlNevron.MapEntity.Name
            };

            string mapPath = null;
            if (sfDialog.ShowDialog() == DialogResult.OK)
            {
                mapPath = sfDialog.FileName;
                string password = null;

                var enterPassword = new EnterPassword(Resources.LSGUICODE_AB0_7)
                {
                    Hint = string.Format(Resources.LSGUICODE_AB0_5, Path.GetFileName(mapPath)),
                    ActionText = Resources.LSGUICODE_AB0_8,
                    CancelText = Resources.LSGUICODE_AB0_10
                };
                if (enterPassword.ShowDialog() == DialogResult.OK)
                {
                    password = enterPassword.Password;
                }

                ProcessNAExport(mapPath, password, null);
            }

            return mapPath;
        }

        /// <summary>
        /// Runs the export inside a modal ProgressDialog. Each edge layer whose top-level sidebar
        /// node is not checked is passed as an exclusion, and with serverDetails set the exported
        /// file is also sent to the core server. The error message and the dialog close are posted
        /// with BeginInvoke, so both run on the form's thread.
        /// </summary>
        private void ProcessNAExport(string mapPath, string password, COREConnectionDetails serverDetails)
        {
            var progressDlg = new ProgressDialog
            {
                Text = Resources.LSGUICODE_VK0_1,
                LabelText = Resources.LSGUICODE_AK0_90,
                Action = (WaitDialog progressDialog) =>
                {
                    try
                    {
                        var excludeEdgeTypesList = new List<string>();

                        // Comparing against Checked means a partly checked (Indeterminate) layer
                        // node is also excluded.
                        if (edgeDisplayOptionsSidebarView.UltraTree.Nodes["Layer2"].CheckedState != CheckState.Checked)
                        {
                            excludeEdgeTypesList.Add("FilterEdgeLayer2");
                        }

                        if (edgeDisplayOptionsSidebarView.UltraTree.Nodes["Layer3"].CheckedState != CheckState.Checked)
                        {
                            excludeEdgeTypesList.Add("FilterEdgeLayer3");
                        }

                        if (edgeDisplayOptionsSidebarView.UltraTree.Nodes["Virtualization"].CheckedState != CheckState.Checked)
                        {
                            excludeEdgeTypesList.Add("FilterEdgeVirtualization");
                        }

                        if (edgeDisplayOptionsSidebarView.UltraTree.Nodes["CustomConnections"].CheckedState != CheckState.Checked)
                        {
                            excludeEdgeTypesList.Add("FilterEdgeCustomConnections");
                        }

                        ExportHelper.ExportToNa(mapPath, this.UserControlNevron.NDrawDocument, UserControlNevron.MapEntity, password, excludeEdgeTypesList);
                        if (serverDetails != null)
                        {
                            ExportHelper.ExportToCore(mapPath, serverDetails, true);
                        }
                    }
                    catch (Exception exc)
                    {
                        mapPath = null;
                        this.BeginInvoke(new MethodInvoker(() =>
                        {
                            Log.Error("Error occurred during export to the Network Atlas", exc);
                            MessageBox.Show(this,
                                Resources.LSGUICODE_AK0_87,
                                Resources.LSGUICODE_AK0_88, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }));
                    }
                    finally
                    {
                        // The finally block closes the progress dialog after both success and
                        // failure.
                        this.BeginInvoke(new MethodInvoker(() =>
                        {
                            if (progressDialog != null) 
                                progressDialog.Close();
                        }));
                    }
                }
            };
            progressDlg.ShowDialog();
        }

        /// <summary>
        /// Imports a proxy file and opens the resulting map. Password resolution runs first, and a
        /// cancel ends the import there. When canOpen is false, which the shown code sets for an
        /// old-format file in FIPS mode, an explanatory dialog is shown instead of importing. The
        /// import runs in a ProgressDialog, and OpenMap is called after the dialog closes with the
        /// path set through ImportHelper's out parameter.
        /// </summary>
        private void ImportFromNA()
        {
            OpenFileDialog ofDialog = new OpenFileDialog
            {
                Filter = string.Format("{0}|*{1}", Resources.LSGUICODE_YP0_77, TransferHelper.ProxyFileExtesion),
                Title = Resources.LSGUICODE_YP0_78
            };

            if (ofDialog.ShowDialog() != DialogResult.OK)
                return;

            var operationCanceled = false;
            bool oldMap;
            bool canOpen;
            string password = GetPasswordIfRequired(ofDialog.FileName, ref operationCanceled, out oldMap, out canOpen);
            if (operationCanceled)
                return;

            if (!canOpen)
            {
                new CustomMessageBox(BoxType.Simple)
                {
                    HeaderText = string.Format(Resources.LSGUICODE_VB0_118, Path.GetFileName(ofDialog.FileName)),
                    Title = Resources.LSGUICODE_VB0_119,
                    Image = Resources.error_icon_windows,
                    Description = Resources.LSGUICODE_VB0_120,
                    PreLinkText = string.Empty,
                    LinkText = Resources.LSGUICODE_VB0_121,
                    Link = @"http://support.microsoft.com/kb/811833",
                    DlgBtnCloseText = Resources.LSGUICODE_AC0_4
                }.ShowDialog();
                return;
            }

            string mapPath = null;

            var progressDlg = new ProgressDialog
            {
                Text = Resources.LSGUICODE_VK0_1,
                LabelText = Resources.LSGUICODE_AK0_90,
                Action = (WaitDialog progressDialog) =>
                {
                    try
                    {
                        ImportHelper.ImportFromNA(ofDialog.FileName, password, out mapPath, oldMap);
                    }
                    catch (Exception exc)
                    {
                        this.BeginInvoke(new MethodInvoker(() =>
                        {
                            Log.Error("Error occurred during import from the Network Atlas", exc);
                            MessageBox.Show(this,
                                Resources.LSGUICODE_VI0_7,
                                Resources.LSGUICODE_YP0_80, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }));
                    }
                    finally
                    {
                        this.BeginInvoke(new MethodInvoker(() =>
                        {
                            if (progressDialog != null) 
                                progressDialog.Close();
                        }));
                    }
                }
            };
            progressDlg.ShowDialog();
            OpenMap(mapPath, false);

        }

        /// <summary>
        /// Works out which protected format the file uses and returns the password in the form the
        /// importer needs. For the newer format, each prompt decrypts the .ntmmap entry with the
        /// typed text and compares its SHA-1 over the Unicode text with the archive's CheckSum
        /// entry. A mismatch or a CryptographicException prompts again, and a match returns the raw
        /// password. Unprotected files return null with oldMap false.
        /// </summary>
        private string GetPasswordIfRequired(string fileName, ref bool operationCanceled, out bool oldMap, out bool canOpen)
        {
            canOpen = true;

            if (ArchiveHelper.IsPasswordProtectedFile2(fileName))
            {
                oldMap = false;

                var enterPassword = new EnterPassword(Resources.LSGUICODE_AB0_6)
                {
                    Hint = string.Format(Resources.LSGUICODE_AB0_3, Path.GetFileName(fileName)),
                    ActionText = Resources.LSGUICODE_AB0_9
                };
                if (enterPassword.CancelButton is Button btn) btn.Text = Resources.LSGUICODE_YP0_83;

                while (enterPassword.ShowDialog() == DialogResult.OK)
                {
                    var filesBytes = ArchiveHelper.GetZipedFilesBytes2(fileName);
                    string mapDataInfo;
                    try
                    {
                        // Only CryptographicException is caught here, so a missing .ntmmap entry
                        // makes First throw out of the method.
                        var compressedMapData = filesBytes.First(i => 
                            i.Key.EndsWith(".ntmmap", StringComparison.InvariantCultureIgnoreCase));
                        mapDataInfo = EncryptionHelper.DecryptStringFromBytes(compressedMapData.Value, enterPassword.Password);

                        if (!EncryptionHelper.GetSHA1Checksum(Encoding.Unicode.GetBytes(mapDataInfo)).SequenceEqual(filesBytes["CheckSum"]))
                        {
                            MessageBox.Show(Resources.LSGUICODE_YP0_82);
                            continue;
                        }
                    }
                    catch (CryptographicException)
                    {
                        MessageBox.Show(Resources.LSGUICODE_YP0_82);
                        continue;
                    }

                    return enterPassword.Password;
                }
                operationCanceled = true;
            }
            if (ArchiveHelper.IsPasswordProtectedFile(fileName))
            {
                oldMap = true;

                // In FIPS mode the old format is rejected before any prompt, reported as canOpen
                // false with oldMap already true.
                if (ValteMex.Common.Utility.FIPSHelper.FIPSRestrictionEnabled)
                {
                    // old Network Atlas maps can't be imported in FIPS mode
                    canOpen = false;
                    return null;
                }

                var enterPassword = new EnterPassword(Resources.LSGUICODE_AB0_6)
                {
                    Hint = string.Format(Resources.LSGUICODE_AB0_3, Path.GetFileName(fileName)),
                    ActionText = Resources.LSGUICODE_AB0_9
                };
                if (enterPassword.CancelButton is Button btn) btn.Text = Resources.LSGUICODE_YP0_83;

                while (enterPassword.ShowDialog() == DialogResult.OK)
                {
                    // For the old format the returned value is derived rather than typed. The text
                    // is encoded as UTF-32, hashed with SHA-1, and the hash bytes are read back as
                    // an ASCII string, which is checked against the file and returned on success.
                    var passwordBytes = Encoding.UTF32.GetBytes(enterPassword.Password);
                    passwordBytes = EncryptionHelper.GetSHA1Checksum(passwordBytes);
                    var passwordString = Encoding.ASCII.GetString(passwordBytes);

                    if (ArchiveHelper.ValidateFilePassword(fileName, passwordString))
                    {
                        return passwordString;
                    }

                    MessageBox.Show(Resources.LSGUICODE_YP0_82);
                }

                operationCanceled = true;
            }

            oldMap = false;
            return null;
        }

        #endregion NetworkAtlasController
    }
}
