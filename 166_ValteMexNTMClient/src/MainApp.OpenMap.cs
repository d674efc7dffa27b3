/*
 * Opens map files into tabbed documents and lets a map be renamed from its tab's context menu.
 * OpenMap drives the flow. It refuses network-share paths, asks for a file when none is given,
 * hands a different map to StartNewScanDb, and reuses a tab that already shows the file. It then
 * runs the password check (GetPasswordCached, RecursivePasswordPrompt), the version check with an
 * optional upgraded copy (ProcessMapVersion) and, under FIPS restriction, the credential check
 * (AdjustMapToFIPS). Each map in the file is drawn inside a wait-screen callback that reaches the
 * UI through Invoke and BeginInvoke, while the openningMap, skipFillTree and skipFillShortcutsTree
 * fields are set around the drawing.
 */
using Infragistics.Win;
using Infragistics.Win.IGControls;
using Infragistics.Win.UltraWinTabbedMdi;
using ValteMex.Logging;
using ValteMex.NTM.BusinessLayer.Models;
using ValteMex.NTM.Client.Controller;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.MapDetails;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Client.NevronForm.DragAndDrop;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.UserControls;
using ValteMex.NTM.Client.UserControls.SidebarControls;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DataBaseUpdater;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.JobSchedulingService.Contract;
using ValteMex.NTM.MapModel;
using ValteMex.NTM.MapModel.DAL;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.SharedCredentials;
using Svg;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using System.Xml.Linq;

namespace ValteMex.NTM.Client
{
    public partial class MainApp : Form
    {
        #region Private methods
        /// <summary>
        /// Collects the MapEntity of every NTMTab in the first tab group whose ID equals
        /// MapData.EmptyId. It returns an empty list when there is no tab manager or no tab group,
        /// and skips tab forms that are not NTMTab.
        /// </summary>
        private List<MapData> GetUnsavedMaps()
        {
            var upsavedMaps = new List<MapData>();
            if (tabbedMdiManager != null)
            {
                if (tabbedMdiManager.TabGroups.Count > 0)
                {
                    // Only group 0 is scanned, so unsaved maps in any other tab group are not
                    // returned.
                    var tabs = tabbedMdiManager.TabGroups[0].Tabs;
                    for (var i = 0; i < tabs.Count; i++)
                    {
                        var ntmTab = tabs[i].Form as NTMTab;
                        if (ntmTab != null)
                        {
                            //MapID == -1 means the map hasn't been saved yet
                            if (ntmTab.UserControlNevron.MapEntity.ID != MapData.EmptyId) continue;
                            upsavedMaps.Add(ntmTab.UserControlNevron.MapEntity);
                        }
                    }
                }
            }
            return upsavedMaps;
        }

        /// <summary>
        /// Replaces the default tab context menu with exactly two items, Close and Rename. The
        /// rename handler works on the UserControlNevron field's MapEntity, the current map
        /// control, not on the form of the tab that was right-clicked; only the caption it updates
        /// is e.Tab's.
        /// </summary>
        void UltraTabbedMdiManagerInitializeContextMenu(object sender, MdiTabContextMenuEventArgs e)
        {
            e.ContextMenu.MenuItems.Clear();
            e.ContextMenu.Style = MenuStyle.Default;
            e.ContextMenu.MenuItems.Add(0, new MenuItem(Resources.LSGUICODE_VI0_18, (o, args) => e.Tab.Close()));
            e.ContextMenu.MenuItems.Add(1, new MenuItem(Resources.LSGUICODE_MG0_6, (o, args) =>
            {
                var map = UserControlNevron.MapEntity;

                // Opens the map's database with a password fetched lazily from the cache. The
                // using block keeps the connection open until the renamed map has been stored.
                using (var connectionProvider = new SQLiteConnectionProvider(map.MapPath, ConfigurationManager.AppSettings["DBScriptLocation"], () => CredentialsCache.Instance.GetMapPassword(map.MapPath)))
                {
                    var mapDataStore = new MapDataDAL(connectionProvider);
                    // Taken names are the names stored in the file united with the names of
                    // unsaved tabs. The map's own current name is in that set too, so typing the
                    // unchanged name is reported as taken.
                    var maps = mapDataStore.LoadAllMapData(false).Select(x => x.Name).ToList().Union(GetUnsavedMaps().Select(x => x.Name));
                    using (var dialog = new UserControls.RenameMapDialog(map.Name))
                    {

                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            // Case is ignored, so a new name "Core" collides with an existing
                            // "core".
                            if(maps.Any(x=> x.Equals(dialog.MapName, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                MessageBox.Show("That name is already taken. Try a different one",
                                        Resources.LSGUICODE_YP0_50, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                            // The sidebar is renamed while map.Name still holds the old name,
                            // because that name is the lookup key; the new name is then persisted
                            // and shown as the tab caption.
                            nodesShortcutsSidebarView.RenameMap(map.Name, dialog.MapName);
                            map.Name = dialog.MapName;
                            mapDataStore.StoreMapData(map);
                            e.Tab.Text = map.Name;
                        }
                    }
                }
            }));
        }

        #region Nevron Controls events
        private void NewToolStripMenuItemClick(object sender, System.EventArgs args)
        {
            NewNetworkScanClick(sender, args);
        }

        private void ExitToolStripMenuItemClick(object sender, System.EventArgs args)
        {
            Close();
        }

        private void WelcomeScreenToolStripMenuItemClick(object sender, System.EventArgs args)
        {
            this.TryToShowGetStartedWindow(false);
        }

        private void OpenToolStripMenuItemClick(object sender, System.EventArgs args)
        {
            OpenMap();
        }

        /// <summary>
        /// open map.
        /// </summary>
        /// <param name="mapPath">Path to map. If null then user will be prompt to select a map.</param>
        private void OpenMap(string mapPath = null, bool onlyCreateTabs = false)
        {
            try
            {
                // Cleared on every call, even when the open is later refused, cancelled or fails.
                _copyPasteEventArgs = null;

                // A path starting with two backslashes (a UNC share) only shows an information
                // dialog and returns. A null or empty path skips this check.
                if (!string.IsNullOrEmpty(mapPath) && mapPath.StartsWith(@"\\", StringComparison.InvariantCultureIgnoreCase))
                {
                    var networkShareMessage = new CustomMessageBox
                    {
                        Title = Resources.LSGUICODE_VB0_87,
                        Image = Resources.InfoIcon,
                        HeaderText = Resources.LSGUICODE_VB0_88,
                        Description = Resources.LSGUICODE_VB0_89,
                        LogPanelVisible = false
                    };

                    networkShareMessage.ShowDialog();
                    return;
                }
        
                // The schedule refresh timer is handed to StopTimerHelper for the whole using
                // block, which covers every remaining step up to starting the wait screen.
                using (new StopTimerHelper(scheduleRefreshTimer))
                {
                    // Only null prompts for a file; an empty string skips the dialog and goes on
                    // with the empty path.
                    if (mapPath == null)
                    {
                        // MapfilesStorage is a format string whose {0} is filled with the common
                        // application data folder; a non-empty initialMapPath is used instead as
                        // the start folder.
                        var externalMapFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData); 
                        var folder = string.Format(ConfigurationManager.AppSettings["MapfilesStorage"], externalMapFolder);
                        var defaultDir = string.IsNullOrEmpty(initialMapPath) ? folder : initialMapPath;
                        var openFileDialog = new OpenFileDialog
                        {
                            Filter = (Resources.LSGUICODE_IB0_59 + "|*" + DataSettings.MapFileExtension),
                            Title = Resources.LSGUICODE_IB0_60,
                            InitialDirectory = defaultDir
                        };

                        if (DialogResult.OK != ShowSaveOpenDialog(openFileDialog, true))
                        {
                            return;
                        }
                        mapPath = openFileDialog.FileName;
                    }

                    // When a map is already current and another path is asked for, StartNewScanDb
                    // takes over and this call ends. This comparison is case-sensitive, unlike the
                    // tab checks below, so a path that differs only in letter case also goes to
                    // StartNewScanDb.
                    if (!string.IsNullOrEmpty(CurrentMapPath) && !string.IsNullOrEmpty(mapPath) && !mapPath.Equals(CurrentMapPath))
                    {
                        StartNewScanDb(mapPath);
                        return;
                    }

                    // Every early return below clears this flag again; on the successful path it
                    // is cleared at the end of the BeginInvoke callback.
                    openningMap = true;
                    var activeTab = tabbedMdiManager.ActiveTab;
                    if (activeTab != null)
                    {
                        // Paths are compared ignoring case, so the same file with different casing
                        // counts as already open in the active tab.
                        if (string.Compare(((NTMTab)activeTab.Form).UserControlNevron.MapEntity.MapPath, mapPath, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            openningMap = false;
                            // same map is opened - nothing to do
                            return;
                        }

                        // Walks the tabs with GetNextTab(true) until it wraps around to the active
                        // tab, activating a matching tab instead of opening a second copy. The
                        // casts require every tab's form to be an NTMTab.
                        var activeTabIndex = activeTab.GetNextTab(true);
                        while (activeTabIndex != tabbedMdiManager.ActiveTab)
                        {
                            if (((NTMTab)activeTabIndex.Form).UserControlNevron.MapEntity.MapPath.ToLower().Equals(mapPath.ToLower()))
                            {
                                openningMap = false;
                                // map opened at tab which is not active. activate this tab and return
                                activeTabIndex.Activate();
                                return;
                            }
                            activeTabIndex = activeTabIndex.GetNextTab(true);
                        }
                    }

                    // The password is checked first because the version and FIPS checks below open
                    // the database through the cached password. Each check returns false to cancel
                    // the open.
                    if (!GetPasswordCached(mapPath))
                    {
                        openningMap = false;
                        return;
                    }

                    // ProcessMapVersion may point mapPath at an upgraded copy, so every later
                    // step, the recent list included, uses the copy's path.
                    if (!ProcessMapVersion(ref mapPath))
                    {
                        openningMap = false;
                        return;
                    }

                    // Weak SNMPv3 credentials are reviewed only when FIPS restriction is enabled;
                    // otherwise this step is skipped entirely.
                    if (ValteMex.Common.Utility.FIPSHelper.FIPSRestrictionEnabled)
                    {
                        if (!AdjustMapToFIPS(mapPath))
                        {
                            openningMap = false;
                            return;
                        }
                    }

                    TryToHideGetStartedWindow();

                    SideBarPanel.CollapseAll();
                    OpenRecentHelper.AddMapPath(mapPath);

                    // The main form stays disabled while the wait screen runs and is enabled again
                    // inside the first Invoke of the drawing loop.
                    Enabled = false;

                    // The dialog is centred on the main window. For example, location (100, 50)
                    // with size 800 x 600 gives the centre (500, 350).
                    var notification = new ProgressDialogVisualizer
                    {
                        ProgressDialogText = Resources.LSGUICODE_VK0_1,
                        ProgressDialogLabelText = Resources.LSGUICODE_VK0_2,
                        StartPosition = FormStartPosition.Manual,
                        Center = new Point(Location.X + (Width / 2), Location.Y + (Height / 2))
                    };

                    SetNodesMergedStatusToKnown(mapPath, mapPath);

                    Log.Debug("Openmap.ShowWaitScreen");
                    notification.ShowWaitScreen(() =>
                    {
                        // Reset before GenerateAllMapData fills it through its out parameter. The
                        // same node list goes to the drag-and-drop manager here and later to the
                        // active map control.
                        _sharedDiscoveryNodes = null;
                        List<MapData> mapDatas = MapController.GenerateAllMapData(mapPath, out _sharedDiscoveryNodes, IsScheduled(mapPath));
                        _nodesDrapDropManager.Nodes = _sharedDiscoveryNodes;

                        // i counts maps from 1. With three maps and onlyCreateTabs false,
                        // skipFillTree is false, true, true and the third argument to
                        // DrawExistingMap is false, true, true. With onlyCreateTabs true, that
                        // argument is true for every map.
                        int i = 1;
                        // Filling the shortcuts tree is suppressed for the whole loop and allowed
                        // again once every map has been drawn.
                        skipFillShortcutsTree = true;
                        foreach (var data in mapDatas)
                        {
                            Invoke(new MethodInvoker(() =>
                            {
                                Enabled = true;
                                mapNavigator.HideNavigator();
                            }));

                            skipFillTree = i > 1;
                            DrawExistingMap(data, null, (i > 1) || onlyCreateTabs);
                            i++;
                        }

                        skipFillShortcutsTree = false;

                        // After the loop the node tree is filled once, from the first map, on the
                        // UI thread. skipFillTree is cleared only for that call and then cleared
                        // again after the Invoke returns.
                        if ( mapDatas.Any() )
                        {
                            Invoke(new MethodInvoker(() =>
                            {
                                skipFillTree = false;
                                Log.Trace("DrawMap: about to FillMapTree");
                                nodesShortcutsSidebarView.FillTree(mapDatas.First(), _nodesDrapDropManager.Nodes, false);
                                Log.Trace("DrawMap: FillMapTree done");
                                skipFillTree = true;
                            }));
                        }

                        skipFillTree = false;

                        // BeginInvoke queues the final UI work without waiting for it. The first
                        // tab of the first group becomes the active map control, and the navigator
                        // is bound to its drawing view.
                        BeginInvoke(new MethodInvoker(() =>
                        {
                            SetMainAppTitle(mapPath);

                            var tab = tabbedMdiManager.TabGroups[0].Tabs[0];

                            UserControlNevron = ((NTMTab)tab.Form).UserControlNevron;
                            tab.Activate();

                            mapNavigator.DrawingView = UserControlNevron.nDrawingView;
           
                            // The navigator is snapped and shown again only when its menu item is
                            // checked, since the drawing loop hid it.
                            if (mapNavigatorToolStripMenuItem.Checked)
                            {
                                MapNavigatorWindowOnSnap(null, null);
                                mapNavigator.ShowNavigator(null);
                            }
                            UpdateStatusBarForActiveMap();
                            CheckMapSchedule(UserControlNevron.MapEntity);
                            UpdateUndoRedoButtons();

                            // The control receives the node list that GenerateAllMapData produced
                            // for this file.
                            UserControlNevron.SharedDiscoveryNodes = _sharedDiscoveryNodes;

                            UserControlNevron.EnableShapeFormEvents();
                            
                            openningMap = false;

                            // When _newScanDB is set, the newly opened map is saved at once
                            // through the Save handler and the flag is cleared, so this happens
                            // once.
                            if (_newScanDB)
                            {
                                SaveToolStripMenuItemClick(null, null);
                                _newScanDB = false;
                            }
                        }));
                    });
                }
            }
            catch (MapUpdateException mue)
            {
                // Raised by ProcessMapVersion when building the upgraded copy failed, after the
                // partial copy was deleted. This catch must stay ahead of the general one.
                Log.Error("Error occurred during updating map.", mue);
                MessageBox.Show(Resources.LSGUICODE_YP0_92, Resources.LSGUICODE_YP0_89,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception exc)
            {
                // Any other failure ends here, including the ApplicationException that
                // ProcessMapVersion throws when the version check itself fails.
                Log.Error("Error occurred during opening map.", exc);
                MessageBox.Show(Resources.LSGUICODE_YP0_88, Resources.LSGUICODE_VB0_61,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs on every path, including failures and cancelled prompts, so the schedule
                // check is not asked for again; before the first tab exists there is no map to mark.
                if (UserControlNevron != null)
                {
                    UserControlNevron.IsMapSchedulChecked = true;
                }
            }
        }

        /// <summary>
        /// Uses the name of the first job profile in the map file in the window title, or a fixed
        /// title when the file has no profile. It opens its own short-lived connection with the
        /// cached password.
        /// </summary>
        private void SetMainAppTitle(string mapPath)
        {
            using (var connectionProvider = new SQLiteConnectionProvider(mapPath, null, () => CredentialsCache.Instance.GetMapPassword(mapPath)))
            {
                var dataAccessorsFactory = new DirectDataAccessorsFactory();
                dataAccessorsFactory.Initialize(new DefaultStorage(connectionProvider));

                var profile = dataAccessorsFactory.GetDataAccessor<Data.DAL.Contracts.IJobProfileDataAccessor>().GetProfiles().FirstOrDefault();

                Text = profile != null
                    ? string.Format(Resources.LSGUICODE_MD0_30, profile.Name)
                    : Resources.LSGUICODE_YP0_50;
            }
        }

        /// <summary>
        /// Treats the map as scheduled when its first job profile's cron expression and stored
        /// frequency, converted by ConvertCronExpToFrequency, give anything other than Once.
        /// </summary>
        private bool IsScheduled(string mapPath)
        {
            using (var connectionProvider = new SQLiteConnectionProvider(mapPath, null, () => CredentialsCache.Instance.GetMapPassword(mapPath)))
            {
                var dataAccessorsFactory = new DirectDataAccessorsFactory();
                dataAccessorsFactory.Initialize(new DefaultStorage(connectionProvider));
                var profile = dataAccessorsFactory.GetDataAccessor<Data.DAL.Contracts.IJobProfileDataAccessor>().GetProfiles().FirstOrDefault();

                return DiscoveryProfileHelper.ConvertCronExpToFrequency(profile.CronExpresssion, profile.Frequency) != MapModel.DiscoveryNetwork.Frequency.Once;
            }

        }

        /// <summary>
        /// Deserializes the first profile's job configuration from XML and syncs its valid
        /// discovery credentials plus the VIM-selected credentials into the map. If any valid
        /// SNMPv3 credential uses DES56 privacy or MD5 authentication, the open continues only when
        /// CredentialsValidatorForm returns OK; otherwise it returns true. Only ValidCredentials
        /// are checked for the weak algorithms.
        /// </summary>
        private bool AdjustMapToFIPS(string path)
        {
            using (var connectionProvider = new SQLiteConnectionProvider(path, null, () => CredentialsCache.Instance.GetMapPassword(path)))
            {
                var dataAccessorsFactory = new DirectDataAccessorsFactory();
                dataAccessorsFactory.Initialize(new DefaultStorage(connectionProvider));
                var profile = dataAccessorsFactory.GetDataAccessor<Data.DAL.Contracts.IJobProfileDataAccessor>().GetProfiles()[0];
                var jobConfig = Orion.Common.SerializationHelper.FromXmlString<FullTopologyJobConfiguration>(profile.SerializedJobConfig);
                List<Credential> credentials = new List<Credential>();
                credentials.AddRange(jobConfig.DiscoveryPhaseConfiguration.ValidCredentials);
                credentials.AddRange(jobConfig.DiscoveryPhaseConfiguration.VIMConfiguration.SelectedCredentials);

                DiscoveryProfileHelper.SyncMapCredentials(credentials.ToList(), connectionProvider);

                if (jobConfig.DiscoveryPhaseConfiguration.ValidCredentials.OfType<SnmpCredentialsV3>()
                    .Any(credential => credential.PrivacyType == SNMPv3PrivacyType.DES56 || credential.AuthenticationType == SNMPv3AuthType.MD5))
                {
                    CredentialsValidatorForm f = new CredentialsValidatorForm(connectionProvider);
                    return f.ShowDialog() == DialogResult.OK;
                }
                return true;
            }
        }

        /// <summary>
        /// Compares the file's schema version with the application's. Equals returns true; Newer
        /// warns and returns false. Older asks whether to upgrade: Yes builds an upgraded copy and
        /// points mapPath at it, No returns false. The original file is never modified.
        /// </summary>
        private bool ProcessMapVersion(ref string mapPath)
        {
            // A ref parameter cannot be captured by a lambda, so the password callback below uses
            // this local copy.
            var currentMap = mapPath;
                
            VersionCheckResult result;
            using (var connectionProvider = new SQLiteConnectionProvider(currentMap, null, () => CredentialsCache.Instance.GetMapPassword(currentMap)))
            {
                var updater = connectionProvider.ProvideMapUpdater();
                try
                {
                    result = updater.CheckMapVersion();
                }
                catch (Exception exp)
                {
                    // Any error while checking is wrapped in an ApplicationException, which
                    // OpenMap's general catch reports.
                    throw new ApplicationException("Map version checking failed.", exp);
                }
            }

            switch (result)
            {
                case VersionCheckResult.Equals:
                    return true;

                case VersionCheckResult.Newer:
                    MessageBox.Show(Resources.LSGUICODE_YP0_90, Resources.LSGUICODE_YP0_89,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;

                case VersionCheckResult.Older:
                    if (MessageBox.Show(Resources.LSGUICODE_YP0_93, Resources.LSGUICODE_YP0_88,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // For a map named Core, the copy is named Core-Updated followed by the map
                        // file extension, and it is placed in the MapfilesStorage folder rather
                        // than beside the original.
                        var fileName = string.Format("{0}-Updated{1}",
                            Path.GetFileNameWithoutExtension(mapPath), DataSettings.MapFileExtension);

                        var exteranlMapFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                        var mapFolder = string.Format(ConfigurationManager.AppSettings["MapfilesStorage"], exteranlMapFolder);
                        var updatedMapPath = Path.Combine(mapFolder, fileName);
                        updatedMapPath = DiscoveryProfileHelper.ModifyMapPathIfNeeded(updatedMapPath);

                        try
                        {
                            File.Copy(mapPath, updatedMapPath);
                            // The original's cached password is saved under the copy's path, so
                            // the copy opens with the same password.
                            var password = CredentialsCache.Instance.GetMapPassword(mapPath);
                            CredentialsCache.Instance.SaveNewPassword(updatedMapPath, password);
                            using (var connectionProvider = new SQLiteConnectionProvider(updatedMapPath, null, () => CredentialsCache.Instance.GetMapPassword(updatedMapPath)))
                            {
                                var updater = connectionProvider.ProvideMapUpdater();
                                updater.UpdateMap();
                                MessageBox.Show(string.Format(Resources.LSGUICODE_YP0_91, updatedMapPath), Resources.LSGUICODE_YP0_89,
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);

                                // Setting the ref parameter makes the caller continue with the
                                // upgraded copy.
                                mapPath = updatedMapPath;

                                var dataAccessorsFactory = new DirectDataAccessorsFactory();
                                dataAccessorsFactory.Initialize(new DefaultStorage(new SQLiteConnectionProvider(updatedMapPath, null,() => CredentialsCache.Instance.GetMapPassword(updatedMapPath))));
                                               
                                var jobProfileAccessor = dataAccessorsFactory.GetDataAccessor<Data.DAL.Contracts.IJobProfileDataAccessor>();
                                var profile = jobProfileAccessor.GetProfiles().FirstOrDefault();

                                bool dataChanged = false;
                                    
                                if (profile != null)
                                {
                                    Log.Warn("update profile");

                                    // On the upgraded copy, the latest job result file is removed
                                    // and its reference cleared, and an undefined saving mode
                                    // becomes Automatically. The profile is stored only when one
                                    // of these changed it.
                                    if (!string.IsNullOrEmpty(profile.LatestJobResult))
                                    {
                                        FileHelper.RemoveFile(profile.LatestJobResult);
                                        profile.LatestJobResult = string.Empty;
                                        dataChanged = true;
                                    }

                                    if (profile.DiscoverySavingMode == Common.Enums.Merging.DiscoverySavingMode.Undefined)
                                    {
                                        profile.DiscoverySavingMode =
                                            Common.Enums.Merging.DiscoverySavingMode.Automatically;
                                        dataChanged = true;
                                    }

                                    if (dataChanged)
                                    {
                                        jobProfileAccessor.StoreProfiles(new List<JobProfile> { profile });
                                    }
                                }
                                Log.Warn("don't update profile");

                                return true;
                            }
                        }
                        catch (Exception exp)
                        {
                            // On any failure the partially built copy is deleted and a
                            // MapUpdateException is thrown, which OpenMap reports with its own
                            // message.
                            if (File.Exists(updatedMapPath))
                            {
                                File.Delete(updatedMapPath);
                            }

                            throw new MapUpdateException("Map update failed.", exp);
                        }
                    }
                    // Reached when the user declines the upgrade; the method then returns false
                    // and the open is cancelled.
                    break;
            }

            return false;
        }

        /// <summary>
        /// Returns true when the map opens with an empty password or with the password cached for
        /// its path. Otherwise it shows the password prompt until the user enters a valid password
        /// or cancels. An UnauthorizedAccessException shows an access warning with a help link and
        /// returns false.
        /// </summary>
        private bool GetPasswordCached(string mapPath)
        {
            string enteredPassword;

            try
            {

                // check if map has no password protection
                if (SQLiteConnectionProvider.ValidatePassword(mapPath, String.Empty))
                {
                    return true;
                }

                // The cached password for this path is tried before the user is asked for one.
                enteredPassword = CredentialsCache.Instance.GetMapPassword(mapPath);
                if (!SQLiteConnectionProvider.ValidatePassword(mapPath, enteredPassword))
                {
                    var pwdForm = new EnterPassword(Resources.LSGUICODE_VB0_61)
                    {
                        Hint = string.Format(Resources.LSGUICODE_AB0_3, Path.GetFileName(mapPath)),
                        ActionText = Resources.LSGUICODE_AB0_4
                    };

                    return RecursivePasswordPrompt(mapPath, pwdForm);
                }
            }
            catch (UnauthorizedAccessException)
            {
                var message = new CustomMessageBox(BoxType.Simple)
                {
                    HeaderText = Resources.LSGUICODE_MD0_6,
                    Title = Resources.LSGUICODE_MD0_5,
                    Image = Resources.warning_32x32,
                    Description = Resources.LSGUICODE_MD0_7,
                    PreLinkText = string.Empty,
                    LinkText = Resources.LSGUICODE_MD0_8,
                    Link = @"http://kb.vendor.example/documentation/kbloader.aspx?kb=4885&lang=en",
                    DlgBtnCloseText = Resources.LSGUICODE_AC0_4,
                    OnCloseAction = null
                };

                message.ShowDialog();
                return false;
            }

            // save password into cache under expected name in case the password is default,
            // so we won't receive the propmpt
            if (enteredPassword == CredentialsCache.Instance.GetMapPassword(CredentialsCache.DefaultCredName))
            {
                // Reached only when the cached password was valid, because an invalid one returns
                // through the prompt above.
                CredentialsCache.Instance.SaveNewPassword(mapPath, enteredPassword);
            }

            return true;
        }

        /// <summary>
        /// Shows the same form again after each wrong password. Only Cancel, which returns false,
        /// or a valid password, which is saved to the cache and returns true, ends the loop; there
        /// is no attempt limit.
        /// </summary>
        private bool RecursivePasswordPrompt(string mapPath, EnterPassword pwdForm)
        {
            if (DialogResult.OK != pwdForm.ShowDialog())
            {
                return false;
            }

            if (SQLiteConnectionProvider.ValidatePassword(mapPath, pwdForm.Password))
            {
                CredentialsCache.Instance.SaveNewPassword(mapPath, pwdForm.Password);
                return true;
            }

            return RecursivePasswordPrompt(mapPath, pwdForm);
        }
        #endregion

        #endregion
    }
}
