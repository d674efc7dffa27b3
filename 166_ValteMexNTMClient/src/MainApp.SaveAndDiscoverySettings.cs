/*
 * Handles the main window's map file commands: saving every open map tab, saving a copy under a
 * new path, deleting the active map, and opening the discovery settings wizard, which can start a
 * new network scan. Saving goes through SaveInternal, which writes each tab's drawing state into
 * its MapData and then keeps only the map records of the open tabs. Save As copies the database
 * file, its password and any scheduled discovery job to the new path, re-points every tab there,
 * and finishes with a normal save. Most handlers run inside a StopTimerHelper over
 * scheduleRefreshTimer. Job profiles are stored in each map's SQLite database, whose password
 * comes from CredentialsCache, while job status, copies and result removal go through
 * SchedulingSvcClient.
 */
using Infragistics.Win.UltraWinTabbedMdi;
using Nevron.Diagram;
using Nevron.Diagram.WinForm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Windows.Forms;
using ValteMex.Licensing;
using ValteMex.Logging;
using ValteMex.NTM.BusinessLayer;
using ValteMex.NTM.BusinessLayer.Models;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.NTM.Client.MapDetails;
using ValteMex.NTM.Client.MapFilesMapper;
using ValteMex.NTM.Client.NetworkScan;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.ServiceReferences;
using ValteMex.NTM.Client.UserControls;
using ValteMex.NTM.Client.Controller;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Enums.Merging;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.MapModel.DAL;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.MapModel.DiscoveryNetwork;
using ValteMex.Orion.Common;
using ValteMex.Orion.Common.Helpers;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.MapModel.Interface;
using ValteMex.NTM.Client.NetworkScan;
using ValteMex.NTM.JobSchedulingService.Contract.Enums;

namespace ValteMex.NTM.Client
{
    public partial class MainApp
    {
        private void CheckMapSchedule(MapData mapdata)
        {
            JobProfile currentMapProfile = DiscoveryProfileHelper.GetProfile(mapdata.MapPath);
            // A map counts as scheduled when its profile has a cron expression or a non-zero
            // frequency. Other maps skip the service call and only get the checked flag set at the
            // end.
            if (currentMapProfile.CronExpresssion != string.Empty ||
                currentMapProfile.Frequency != TimeSpan.Zero)
            {
                JobStatus status;
                using (SchedulingSvcClient client = new SchedulingSvcClient())
                {
                    // Only the job status is fetched here. The client is disposed before the
                    // config data is read.
                    status = client.GetJobStatus(currentMapProfile.Id);
                }
                var configData = ConfigOperations.LoadConfigFileData();
                // The notice appears only for a failed job whose profile id matches no JobId among
                // the entries loaded from the config file. If any entry already carries this id,
                // the failure is left untouched.
                if (status == JobStatus.Failed && configData.All(d => !d.JobId.Equals(currentMapProfile.Id)))
                {
                    MessageBox.Show(string.Format(Resources.LSGUICODE_YP0_71, '\n'),
                        Resources.LSGUICODE_YP0_72,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // The failed result is cleared on the profile and written back into this map's
                    // own database. The profile is stored as a one-item list, and the password
                    // comes from CredentialsCache.
                    currentMapProfile.LatestJobResult = null;
                    using (var provider = new SQLiteConnectionProvider(mapdata.MapPath, null,
                        () => CredentialsCache.Instance.GetMapPassword(mapdata.MapPath)))
                    {
                        var accessorsFactory = new DirectDataAccessorsFactory();
                        accessorsFactory.Initialize(new DefaultStorage(provider));
                        IJobProfileDataAccessor jobProfileDataAccessor =
                            accessorsFactory.GetDataAccessor<global::ValteMex.NTM.Data.DAL.Contracts.IJobProfileDataAccessor>();
                        jobProfileDataAccessor.StoreProfiles(new List<JobProfile> {currentMapProfile});
                    }

                    // Runs after the profile is stored, so the refreshed results no longer include
                    // the cleared job result.
                    RefreshDiscoveryResults();
                }
            }
            // Set after the check on both paths, so the check is recorded for scheduled and
            // unscheduled maps alike.
            UserControlNevron.IsMapSchedulChecked = true;
        }

        private void SaveToolStripMenuItemClick(object sender, EventArgs args)
        {
            // A null sender marks an internal call. Save As and the discovery wizard use it, and
            // it runs SaveInternal on the calling thread with no progress dialog. A menu click
            // instead runs SaveInternal as the Action of a ProgressDialog.
            using (new StopTimerHelper(scheduleRefreshTimer))
            {
                // While the connector tool is active nothing is saved, and the undo/redo buttons
                // are not updated.
                if (UserControlNevron != null && UserControlNevron.ConnectorToolActivated)
                    return;
                // The sidebar state is copied onto the map entity before SaveInternal writes the
                // map state.
                SaveSidebarStateToMapEntity(true);
                if (sender != null)
                {
                    new ProgressDialog {Text = Resources.LSGUICODE_VK0_3, LabelText = Resources.LSGUICODE_VK0_4, Action = SaveInternal}.ShowDialog();
                }
                else
                {
                    SaveInternal(null);
                }
                UpdateUndoRedoButtons();
            }
        }

        /// <summary>
        /// Saves every tab in the first tab group, then removes stored map records whose IDs are
        /// not among those tabs. Any exception is logged and swallowed, so callers get no failure
        /// signal. The dialog, when one is passed, is closed in every case.
        /// </summary>
        private void SaveInternal(WaitDialog dialog)
        {
            try
            {
                // Repeated here because the discovery wizard's Yes branch calls SaveInternal
                // directly, without the check in the menu handler.
                if (UserControlNevron.ConnectorToolActivated)
                    return;
                var mapIdList = new List<int>();
                UpdateHasDefaultMergingFilter(UserControlNevron.MapEntity.MapPath);
                // For each tab, dirty custom connections are updated first. The drawing state is
                // then copied into the MapData, saved, and its ID collected. For example, tabs
                // with IDs 3 and 7 produce the list [3, 7].
                foreach (MdiTab tab in tabbedMdiManager.TabGroups[0].Tabs)
                {
                    var tabView = (tab.Form as NTMTab).UserControlNevron;
                    UpdateDirtyCustomConnections(tabView);
                    var mapData = tabView.MapEntity;
                    MapController.AddMapStateToMapData(tabView.NDrawDocument, mapData, tabView.nDrawingView);
                    MapController.SaveMapState(mapData);
                    mapIdList.Add(mapData.ID);
                    tabView.RefreshHistory();
                }

                // The database opened is the first tab's map path; Save As points every tab at one
                // path. An empty tab group throws here, and the catch below logs it.
                var firstMapPath = (tabbedMdiManager.TabGroups[0].Tabs[0].Form as NTMTab).UserControlNevron.MapEntity.MapPath;
                using (var provider = new SQLiteConnectionProvider(firstMapPath, null, () => CredentialsCache.Instance.GetMapPassword(firstMapPath)))
                    new MapDataDAL(provider).RemoveAllButThese(mapIdList);

                // after save we clear "_tabWasDeletedOrCreated" flag
                _tabWasDeletedOrCreated = false;
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Failed to save document: {}", ex);
            }
            finally
            {
                if (dialog != null)
                {
                    // The close is posted with BeginInvoke, so Close runs on the form's UI thread
                    // whichever thread runs the action.
                    BeginInvoke((MethodInvoker)dialog.Close);
                }
            }
        }

        /// <summary>
        /// Save As copies the current map file and its settings to a new path, then re-saves every
        /// tab into the copy. It ends with an ordinary save, which also refreshes the undo/redo
        /// buttons.
        /// </summary>
        private void SaveAsToolStripMenuItemClick(object sender, EventArgs args)
        {
            using (new StopTimerHelper(scheduleRefreshTimer))
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog
                {
                    Filter = $"{Resources.LSGUICODE_IB0_59}|*{DataSettings.MapFileExtension}",
                    Title = Resources.LSGUICODE_YP0_10
                };
                if (ShowSaveOpenDialog(saveFileDialog, true) != DialogResult.OK)
                    return;
                var targetPath = saveFileDialog.FileName;
                // The chosen path is remembered even if the copy fails later.
                initialMapPath = targetPath;
                var mapData = UserControlNevron.MapEntity;
                // The paths are compared ignoring case, so "C:\Maps\Site" and "c:\maps\site" count
                // as the same file, and an ordinary save is done instead of a copy.
                if (targetPath.ToLower() == mapData.MapPath.ToLower())
                {
                    SaveToolStripMenuItemClick(sender, args);
                    return;
                }

                // A locked target ends the operation before anything is copied or overwritten.
                if (FileLockHelper.IsLocked(targetPath))
                {
                    MessageBox.Show(string.Format(Resources.LSGUICODE_YP0_107, targetPath), Resources.LSGUICODE_YP0_50, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The action runs inside the dialog, so an error is captured in this local and
                // reported only after ShowDialog returns.
                Exception saveAsError = null;
                new ProgressDialog
                {
                    Text = Resources.LSGUICODE_VK0_3,
                    LabelText = Resources.LSGUICODE_VK0_4,
                    Action = (WaitDialog dlg) =>
                    {
                        try
                        {
                            // Overwrites any existing file at the target path. The source map's
                            // password is then stored for the new path, so the copy opens with the
                            // same credentials.
                            File.Copy(mapData.MapPath, targetPath, true);
                            CredentialsCache.Instance.SaveNewPassword(targetPath,
                                CredentialsCache.Instance.GetMapPassword(mapData.MapPath));

                            // Runs before the tabs are re-pointed and saved. When a schedule
                            // exists, it gives the copy its own job id.
                            CopyScheduledDiscovery(targetPath);
                            var fistTab = tabbedMdiManager.TabGroups[0].Tabs[0];
                            MdiTab tab = fistTab;
                            // Walks the tabs in a circle with GetNextTab(true) until it comes back
                            // to the first one. Each tab is visited once, its MapPath is set to
                            // the target, and its state is saved into the copy.
                            do
                            {
                                var mapView = (tab.Form as NTMTab).UserControlNevron;
                                mapView.MapEntity.MapPath = targetPath;
                                MapController.AddMapStateToMapData(mapView.NDrawDocument, mapView.MapEntity, mapView.nDrawingView);
                                MapController.SaveMapState(mapView.MapEntity);
                                tab = tab.GetNextTab(true);
                            } while (tab != fistTab);

                        }
                        catch (Exception ex)
                        {
                            saveAsError = ex;
                            Log.ErrorFormat("Failed to save document: {}", ex);
                        }
                        finally
                        {
                            if (dlg != null)
                            {
                                BeginInvoke((MethodInvoker) dlg.Close);
                            }
                        }
                    }
                }.ShowDialog();

                if (saveAsError != null)
                {
                    // On failure the copy is not renamed or added to the recent list. Tabs already
                    // re-pointed before the error keep the new path.
                    MessageBox.Show(saveAsError.Message, Resources.LSGUICODE_YP0_50, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Only this provider is given the DB script location from the DBScriptLocation app
                // setting, combined with the startup folder. The other providers in this code pass
                // null.
                using (var provider = new SQLiteConnectionProvider(targetPath, Path.Combine(Application.StartupPath, ConfigurationManager.AppSettings["DBScriptLocation"]), () => CredentialsCache.Instance.GetMapPassword(targetPath)))
                {
                    var accessorsFactory = new DirectDataAccessorsFactory();
                    accessorsFactory.Initialize(new DefaultStorage(provider));
                    IJobProfileDataAccessor jobProfileDataAccessor = accessorsFactory.GetDataAccessor<IJobProfileDataAccessor>();
                    IMapDetailsDataAccessor mapDetailsDataAccessor = accessorsFactory.GetDataAccessor<IMapDetailsDataAccessor>();
                    NTM.Data.Models.MapDetails mapDetails = mapDetailsDataAccessor.GetMapDetails();
                    // The map details and the job profile are both renamed to the file name
                    // without its extension. For example, "Site2.<ext>" becomes "Site2".
                    mapDetails.Name = Path.GetFileNameWithoutExtension(targetPath);
                    mapDetailsDataAccessor.UpdateMapDetails(mapDetails);

                    // A copy with no stored profile gets a new JobProfile, so a profile always
                    // exists after Save As.
                    var jobProfile = jobProfileDataAccessor.GetProfiles().FirstOrDefault() ?? new JobProfile();
                    jobProfile.Name = mapDetails.Name;
                    jobProfileDataAccessor.StoreProfiles(new List<JobProfile> { jobProfile });
                    
                    this.Text = string.Format(Resources.LSGUICODE_MD0_30, jobProfile.Name);
                }

                OpenRecentHelper.AddMapPath(targetPath);
                // The final ordinary save runs SaveInternal against the new path and prunes map
                // records there.
                SaveToolStripMenuItemClick(sender, args);
            }
        }

        /// <summary>
        /// Called on the freshly copied file, so the profile it reads is still the original map's.
        /// A null path does nothing.
        /// </summary>
        private void CopyScheduledDiscovery(string newMapPath)
        {
            if (newMapPath == null)
                return;

            using (var provider = new SQLiteConnectionProvider(newMapPath, null, () => CredentialsCache.Instance.GetMapPassword(newMapPath)))
            {
                var accessorsFactory = new DirectDataAccessorsFactory();
                accessorsFactory.Initialize(new DefaultStorage(provider));
                IJobProfileDataAccessor jobProfileDataAccessor =
                    accessorsFactory.GetDataAccessor<global::ValteMex.NTM.Data.DAL.Contracts.IJobProfileDataAccessor>();
                // First() throws when the copy holds no job profile. Save As then reports the
                // error and stops.
                JobProfile jobProfile = jobProfileDataAccessor.GetProfiles().First();

                if (jobProfile.Frequency != TimeSpan.Zero || !string.IsNullOrEmpty(jobProfile.CronExpresssion))
                {
                    using (SchedulingSvcClient client = new SchedulingSvcClient())
                    {
                        // The scheduling service copies the job and returns the new id. The copy
                        // thus gets its own scheduled job instead of sharing the original's.
                        jobProfile.Id = client.CopyScheduledJob(jobProfile.Id);
                    }

                    jobProfile.LatestJobResult = null;
                    // The profile table is cleared and replaced by just this profile, with the new
                    // id and no latest result. The copy is then linked to the job through
                    // AddMapLink.
                    jobProfileDataAccessor.Clear();
                    jobProfileDataAccessor.StoreProfiles(new List<JobProfile> {jobProfile});

                    AddMapLink(jobProfile, newMapPath);
                }
            }
        }

        /// <summary>
        /// Works only when the active tab holds an NTMTab, and only after the user confirms.
        /// Scheduled discovery is cleaned up first, then all tabs are closed, and the map file is
        /// deleted last.
        /// </summary>
        private void DeleteToolStripMenuItemClick(object sender, EventArgs e)
        {
            using (new StopTimerHelper(scheduleRefreshTimer))
            {
                if (!(tabbedMdiManager.ActiveTab.Form is NTMTab))
                    return;

                var mapData = UserControlNevron.MapEntity;
                CustomMessageBox confirm = new CustomMessageBox(BoxType.Dialog)
                {
                    Title = Resources.LSGUICODE_YP0_103,
                    Image = Resources.InfoIcon,
                    HeaderText = string.Format(Resources.LSGUICODE_AK0_73, Path.GetFileName(mapData.MapPath)),
                    Description = Resources.LSGUICODE_AK0_74,
                    LogPanelVisible = false,
                    DlgBtnOkText = Resources.LSGUICODE_YP0_104,
                    DlgBtnCancelText = Resources.LSGUICODE_YP0_105,
                };
                if (confirm.ShowDialog(this) != DialogResult.OK)
                    return;

                // forceClose is set only for the duration of the close loop and reset right after
                // it.
                forceClose = true;
                CleanUpHelper.CleanScheduledDiscovery(mapData);
                if (tabbedMdiManager.TabGroups.Count > 0)
                {
                    // Tabs showing the deleted map, matched by map ID, have their schedule-checked
                    // flag cleared before they close.
                    tabbedMdiManager.TabGroups[0].Tabs.OfType<MdiTab>().Where(t => ((NTMTab) t.Form).UserControlNevron.MapEntity.ID == mapData.ID)
                        .ToList().ForEach(t => ((NTMTab) t.Form).UserControlNevron.IsMapSchedulChecked = false);
                }
                // Closes the active tab repeatedly until none is active, so tabs of every map are
                // closed, not just the deleted one.
                while (tabbedMdiManager.ActiveTab != null)
                {
                    tabbedMdiManager.ActiveTab.Close();
                }
                forceClose = false;
                Text = Resources.LSGUICODE_YP0_50;

                // The file is deleted only after every tab is closed. A failure is logged and
                // shown in a message box, not rethrown.
                try
                {
                    CleanUpHelper.DeleteSpecificMap(mapData.MapPath);
                }
                catch (Exception ex)
                {
                    Log.Error($"Error has occurred during deletion '{mapData.MapPath}' map file. Exception details: {ex.Message}");
                    MessageBox.Show(Resources.LSGUICODE_AK0_75, Resources.LSGUICODE_AK0_76, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void ZoomInToolStripMenuItemClick(object sender, EventArgs args)
        {
            UserControlNevron.ZoomIn();
        }

        private void ZoomOutToolStripMenuItemClick(object sender, EventArgs args)
        {
            UserControlNevron.ZoomOut();
        }

        private void SelectAllToolStripMenuItemClick(object sender, EventArgs args)
        {
            // The selection is bracketed by BeginInit/EndInit on the drawing view. Only visible
            // rectangle shapes are selected.
            UserControlNevron.nDrawingView.BeginInit();
            UserControlNevron.SelectMapEntities(UserControlNevron.RectangleShapes
                .Select(i => i.Value)
                .Where(n => n.Visible)
                .ToList());
            // Called with null arguments to run the same follow-up as a finished manual
            // multi-selection, before the views refresh.
            UserControlNevron.EventSinkServiceOnMultiSelectionEnded(null, null);
            UserControlNevron.nDrawingView.EndInit();
            UserControlNevron.RefreshAllViews();
        }

        private void ImportBackgroundToolStripMenuItemClick(object sender, EventArgs args)
        {
            UserControlNevron.SetBackgroundWithDialog();
        }

        private void RemoveBackgroundToolStripMenuItemClick(object sender, EventArgs args)
        {
            UserControlNevron.RemoveBackground();
        }

        private void MapPropertiesToolStripMenuItemClick(object sender, EventArgs args)
        {
            ShowMapDiscoverySettingsDetails();
        }

        private void OnNodeDetailsAppear(object sender, SideBarNodeDetailsEventArgs args)
        {
            // This handler can only turn the sidebar on, never off. The menu check mirrors the
            // result, so a request with MakeVisible false keeps the current state.
            nodePropertiesToolStripMenuItem.Checked = sideBarNodeDetails.Visible = sideBarNodeDetails.Visible || args.MakeVisible;
            if (sideBarNodeDetails.Visible)
            {
                // With a node the sidebar is filled with its details and callbacks. Without one it
                // is cleared for the given map.
                if (args.DiscoveredNode != null)
                {
                    sideBarNodeDetails.FillData(args.MapData, args.DiscoveredNode, args.OnCustomPropertiesUpdated, args.OnNodeDetailsUpdated, args.MapEndPoint);
                }
                else
                    sideBarNodeDetails.ClearAll(args.MapData);
            }
        }

        /// <summary>
        /// Both sidebars are pointed at the new map data together.
        /// </summary>
        public void UserControlNevron_MapDataChanged(object sender, MapDataChangedEventArgs e)
        {
            discoveredNodesSidebarView.MapEntity = e.MapData;
            nodesShortcutsSidebarView.MapEntity = e.MapData;
            }

        /// <summary>
        /// Opens the discovery settings wizard for the active map and, when the user chooses to run
        /// now, starts a scan. The scan's results are then merged into the current map. Simple maps
        /// get a message and return before the timer is stopped.
        /// </summary>
        private void ShowMapDiscoverySettingsDetails(bool findMoreNodes = false)
        {
            if (CheckIsSimpleMap(UserControlNevron.MapEntity.MapPath))
            {
                MessageBox.Show(string.Format("{0}\n\n{1}", Resources.LSGUICODE_YP0_100, Resources.LSGUICODE_YP0_101),
                        Resources.LSGUICODE_MB0_7, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            using (new StopTimerHelper(scheduleRefreshTimer))
            {
                if (string.IsNullOrEmpty(UserControlNevron.MapEntity.MapPath))
                    return;

                JobProfile profile = DiscoveryProfileHelper.GetProfile(UserControlNevron.MapEntity.MapPath);
                COREConnectionDetails serverConnectionDetails = DiscoveryProfileHelper.GetCoreServerConnectionDetails(UserControlNevron.MapEntity.MapPath);
                // Rewrites the XML namespace on the IPRanges element from the NTM data models
                // namespace to the Orion topology common one, before the stored config is
                // deserialized.
                var configurationFile = profile.SerializedJobConfig.Replace("<IPRanges xmlns:a=\"http://schemas.datacontract.org/2004/07/ValteMex.NTM.Data.Models\">", "<IPRanges xmlns:a=\"http://schemas.datacontract.org/2004/07/ValteMex.Orion.Topology.Common\">");
                FullTopologyJobConfiguration configuration = SerializationHelper.FromXmlString<FullTopologyJobConfiguration>(configurationFile);
                // A null result means the config has no entry for the bridge data loader.
                ProviderConfig config = configuration.TopologyCalculationSettings.DataProviderConfig.FirstOrDefault(p => p.Key == NTM.Topology.Calculation.Data.DataLoaders.KnownDataLoaders.BridgeDataLoader);
                DiscoverySettingsWizardAdapter inputSettings = new DiscoverySettingsWizardAdapter
                {
                    COREConnection = serverConnectionDetails,
                    ProfileId = profile.Id,
                    DateModified = profile.DateModified,
                    StartDate = profile.StartDate,
                    Frequency = DiscoveryProfileHelper.ConvertCronExpToFrequency(profile.CronExpresssion, profile.Frequency),
                    FrequencyTime = profile.Frequency,
                    CronExpression = profile.CronExpresssion,
                    JobConfiguration = configuration.DiscoveryPhaseConfiguration,
                    RunNow = true,
                    IncludeBridge = Boolean.TryParse(config == null ? Boolean.TrueString : config.Value, out var _value) && _value,
                    ClientMapPath = UserControlNevron.MapEntity.MapPath
                };

                var networkDiscoveryScanForm = new NetworkDiscoveryScanForm(inputSettings, findMoreNodes)
                {
                    ClientMapPath = UserControlNevron.MapEntity.MapPath,
                    SaveButtonEnabled = true
                };
                // On cancel, only the title and the default merging filter flag are refreshed, and
                // no scan starts.
                if (networkDiscoveryScanForm.ShowDialog() != DialogResult.OK)
                {
                    SetMainAppTitle(UserControlNevron.MapEntity.MapPath);
                    UpdateHasDefaultMergingFilter(inputSettings.ClientMapPath);
                    return;
                }

                SetMainAppTitle(UserControlNevron.MapEntity.MapPath);

                // When the saved profile was in Manual saving mode, the wizard switched it to
                // another mode, and RunNow is set, the results of the wizard's job are removed
                // from the scheduling service.
                if (profile.DiscoverySavingMode == DiscoverySavingMode.Manually &&
                    networkDiscoveryScanForm.DiscoveredSettings.JobConfiguration.DiscoverySavingMode !=
                    (int) DiscoverySavingMode.Manually &&
                    networkDiscoveryScanForm.DiscoveredSettings.RunNow)
                {
                    using (SchedulingSvcClient schedulingServiceClient = new SchedulingSvcClient())
                    {
                        schedulingServiceClient.RemoveJobResults(networkDiscoveryScanForm.JobGuid);
                    }
                }
                if (networkDiscoveryScanForm.DiscoveredSettings.RunNow)
                {
                    // Unsaved changes in any tab, with a license, raise a Yes/No/Cancel prompt.
                    // Yes saves all tabs. No rebuilds the active map from stored data through
                    // GenerateMapData and DrawMap, dropping the edits. Cancel returns without
                    // scanning.
                    if (MdiChildren.ToList().OfType<NTMTab>().Any(tab => tab.UserControlNevron.IsChanged()) &&
                        LicenseHelper.AllowedByLicense())
                    {
                        DialogResult result = MessageBox.Show(Resources.LSGUICODE_YP0_49,
                            Resources.LSGUICODE_YP0_50, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        switch (result)
                        {
                            case DialogResult.Yes:
                                new ProgressDialog {Text = Resources.LSGUICODE_VK0_3, LabelText = Resources.LSGUICODE_VK0_4, Action = SaveInternal}.ShowDialog();
                                SetMainAppTitle(UserControlNevron.MapEntity.MapPath);
                                break;
                            case DialogResult.No:
                                MapData mapData = MapController.GenerateMapData(UserControlNevron.MapEntity.MapPath,
                                    UserControlNevron.MapEntity.ID, false);
                                DrawMap(mapData);
                                SetMainAppTitle(UserControlNevron.MapEntity.MapPath);
                                break;
                            default:
                                return;
                        }
                    }

                    if (LicenseHelper.AllowedByLicense())
                        SaveSidebarStateToMapEntity(true);

                    // The navigator stays hidden while the modal scan dialog runs and is shown
                    // again afterwards on every path through this block.
                    mapNavigator.HideNavigator();
                    UpdateStatusBarForScanning();
                    var scanProgressDialog = new ScanProgressDialog(networkDiscoveryScanForm.JobGuid, ScanType.NewScan, (DiscoverySavingMode) networkDiscoveryScanForm.DiscoveredSettings.JobConfiguration.DiscoverySavingMode);
                    scanProgressDialog.UpdateStatusBarInCancellationTime = UpdateStatusBarForDiscoveryCancellation;
                    // The status callback for after cancellation is chosen now, from the tab count
                    // at the moment the dialog is created.
                    scanProgressDialog.UpdateStatusBarAfterCancellation = GetTabsCount() > 0
                        ? UpdateStatusBarForActiveMap
                        : UpdateStatusBarForEmptyWindow;
                    scanProgressDialog.Owner = this;
                    scanProgressDialog.ShowDialog();
                    // A result exists only when the scan produced one. Its file password is stored
                    // first, so the merge can open that file as a Rescan into the active map.
                    if (scanProgressDialog.ScheduledJobResult != null)
                    {
                        CredentialsCache.Instance.SaveNewPassword(
                            scanProgressDialog.ScheduledJobResult.FileName,
                            scanProgressDialog.ScheduledJobResult.Password);

                        RunNowAutomaticMergingDiscoveryResults(scanProgressDialog.ScheduledJobResult.FileName,
                            UserControlNevron.MapEntity.MapPath, ScanType.Rescan, true);
                        SetMainAppTitle(UserControlNevron.MapEntity.MapPath);
                    }

                    mapNavigator.ShowNavigator(this);
                }
            }
        }
    }
}
