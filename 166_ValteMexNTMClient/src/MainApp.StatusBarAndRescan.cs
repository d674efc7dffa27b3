/*
 * Runs the main window's status bar, its start-up and closing, its keyboard shortcuts, its report
 * menu and the rescan of an open map. Each status-bar method passes four strings to
 * statusBar.UpdateState. The active-map variant reads the map's last discovery history and counts
 * nodes by merge state. A rescan loads the map's stored discovery profile and rebuilds its job
 * configuration with polling and topology settings. It then schedules the job once through
 * SchedulingSvcClient, waits on a modal progress dialog and merges the results into the map.
 * Window size, location and screen layout are saved on closing and compared on load to choose
 * between restoring the window and centering it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Nevron.Diagram;
using Nevron.Diagram.WinForm;

using ValteMex.NTM.BusinessLayer.Jobs;
using ValteMex.NTM.BusinessLayer.Models;
using ValteMex.NTM.BusinessLayer.Reports;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Client.MapDetails;
using ValteMex.NTM.Client.NetworkScan;
using ValteMex.NTM.Client.Reports;
using ValteMex.NTM.Client.ServiceReferences;
using ValteMex.NTM.Client.UserControls;
using ValteMex.NTM.JobSchedulingService.Contract;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.Pollers;
using ValteMex.NTM.Pollers.Planning;
using ValteMex.NTM.Pollers.Roles.VoIP;
using ValteMex.JobEngine;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.ICMP;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Orion.Pollers.Framework.WMI;

using Configurator = ValteMex.NTM.Common.Configurator;
using ConfigsLocationHolder = ValteMex.NTM.Common.ConfigsLocationHolder;

namespace ValteMex.NTM.Client
{
    using NTM = ValteMex.NTM.Client.Properties.Resources;
    using ValteMex.NTM.Topology.Calculation.Models;
    using ValteMex.NTM.Common.Enums.Merging;

    public partial class MainApp : Form
    {
        #region Private fields

        /// <summary>
        /// Fills the status bar from the active map's last discovery history: the node count as
        /// title, then the history date and the known, removed and new counts as description. If
        /// there is no history, or its description can't be deserialized, it falls back to the
        /// node-count-only layout.
        /// </summary>
        void UpdateStatusBarForActiveMap()
        {
            var res = UserControlNevron.MapEntity.LastDiscoveryHistory;

            if (res == null)
            {
                UpdateStatusBarForMapWithoutHistory();
                return;
            }

            try
            {
                // The description has to be deserialized before NodeResults and DateCreated are
                // read below. If this throws, the error is logged and the method falls back
                // instead of failing.
                res.DeSerializeDescription();
            }
            catch (Exception ex)
            {
                Log.Error("Error has occurred during de-serializing discovery history: ", ex);
                UpdateStatusBarForMapWithoutHistory();
                return;
            }

            // The title counts the nodes now on the map, not the nodes in the history, so the two
            // can differ after manual edits.
            var title = String.Format(NTM.LSGUICODE_YP0_64, UserControlNevron.MapEntity.Nodes.Count);

            var knownCount = 0;
            var newCount = 0;
            var removedCount = 0;

            // MergedStatus Removed is counted as removed, meaning a node from the history that the
            // last merge no longer found. Any status outside the three cases is not counted at
            // all.
            foreach(var node in res.NodeResults)
            {
                switch ((MergedStatus)node.MergedStatus)
                {
                    case MergedStatus.Removed:
                        removedCount++;
                        break;
                    case MergedStatus.Known:
                        knownCount++;
                        break;
                    case MergedStatus.New:
                        newCount++;
                        break;
                }
            }

            // Eight spaces lead the text and also separate the parts. For example, parts "A" and
            // "B" give "        A        B", with a leading pad so the text doesn't touch the left
            // edge.
            var statusText = new string(' ', 8);
            var description = statusText + string.Join(statusText, new [] {
                                                        string.Format(NTM.LSGUICODE_YP0_60, res.DateCreated),
                                                        string.Format(NTM.LSGUICODE_YP0_61, knownCount),
	                                                    string.Format(NTM.LSGUICODE_YP0_62, removedCount),
	                                                    string.Format(NTM.LSGUICODE_YP0_63, newCount)
});
            var status = NTM.LSGUICODE_SR0_14;

            statusBar.UpdateState(string.Empty, title, description, status);
        }

        /// <summary>
        /// Shows the same title and status as the history case but leaves the description empty. It
        /// is used when the map has no history or its history can't be read.
        /// </summary>
        void UpdateStatusBarForMapWithoutHistory()
        {
            var title = String.Format(NTM.LSGUICODE_YP0_64, UserControlNevron.MapEntity.Nodes.Count);
            var status = NTM.LSGUICODE_SR0_14;

            statusBar.UpdateState(string.Empty, title, string.Empty, status);
        }

        /// <summary>
        /// Used when no map tab is open. It is also chosen as the after-cancel update of a rescan
        /// dialog started with no tabs.
        /// </summary>
        void UpdateStatusBarForEmptyWindow()
        {
            statusBar.UpdateState(NTM.LSGUICODE_YP0_65,
                                  NTM.LSGUICODE_YP0_66,
                                  NTM.LSGUICODE_YP0_67,
                                  string.Empty);
        }

        /// <summary>
        /// Only the first slot is set, so title, description and status from an earlier map are
        /// cleared while a scan runs.
        /// </summary>
        void UpdateStatusBarForScanning()
        {
            statusBar.UpdateState(NTM.LSGUICODE_YP0_68,
                                  string.Empty,
                                  string.Empty,
                                  string.Empty);
        }

        /// <summary>
        /// Uses the same eight-space join as the active-map layout but has no date part, because
        /// the counts come straight from the caller during a merge rather than from a stored
        /// history.
        /// </summary>
        void UpdateStatusBarForMerging(int knownCount, int newCount, int removedCount)
        {
            var title = String.Format(NTM.LSGUICODE_YP0_69);
            var statusText = new string(' ', 8);
            var description = statusText + string.Join(statusText, new [] {
                                                        string.Format(NTM.LSGUICODE_YP0_61, knownCount),
	                                                    string.Format(NTM.LSGUICODE_YP0_62, removedCount),
	                                                    string.Format(NTM.LSGUICODE_YP0_63, newCount)
});
            statusBar.UpdateState(string.Empty, title, description, string.Empty);
        }

        /// <summary>
        /// Passed to the rescan progress dialog, which calls it while a cancellation is in
        /// progress.
        /// </summary>
        void UpdateStatusBarForDiscoveryCancellation()
        {
            statusBar.UpdateState(NTM.LSGUICODE_VB0_3,
                                  string.Empty,
                                  string.Empty,
                                  string.Empty);
        }

        /// <summary>
        /// Shows the start window modally. If a window is already held and not disposed, it returns
        /// without opening a second one.
        /// </summary>
        void TryToShowGetStartedWindow(bool isStartup = false)
        {
            if (getStartedWindow != null && !getStartedWindow.IsDisposed)
            {
                return;
            }
            
            var config = new Configurator(ConfigsLocationHolder.RuntimeConfigFilePath);
            // If the attribute is missing or not a boolean, TryParse leaves boolValue false, so
            // the window is not shown at startup.
            Boolean.TryParse(config.GetAttribute("ShowGetStarted"), out var boolValue);
            
            // At startup the window appears only when the setting is true. When called from
            // elsewhere it always appears.
            if (!isStartup || boolValue)
            {
                // The constructor receives the inverse of the setting, and the close callback
                // below writes back the inverse of the state it is given. So the window works with
                // the opposite sense of the stored "ShowGetStarted" value.
                getStartedWindow = new GetStartedWindow(OpenRecentHelper.LoadMapPathsList(),
                                                         !boolValue)
                                       {
                                           NewNetworkScan = () =>
                                                            {
                                                                // Starting a new scan from the window goes through
                                                                // the menu handler, which hides this window first.
                                                                NewNetworkDiscoveryScanToolStripMenuItemClick(null, null);
                                                            },
                                           OpenMapAction = OpenMap,
                                           CloseGetStartedWindow = (state) =>
                                                                   {
                                                                       config.SetAttribute("ShowGetStarted", (!state).ToString(CultureInfo.InvariantCulture));
                                                                       TryToHideGetStartedWindow();
                                                                   }
                                       };
                // ShowDialog blocks until the window closes, so callers continue only after the
                // user has finished with it.
                getStartedWindow.ShowDialog(this);
            }
        }
        
        /// <summary>
        /// Closes and disposes the window but keeps the reference. TryToShowGetStartedWindow checks
        /// IsDisposed so that a new window can still be created later.
        /// </summary>
        void TryToHideGetStartedWindow()
        {
            if (getStartedWindow != null)
            {
                getStartedWindow.Close();
                getStartedWindow.Dispose();
            }
        }

        /// <summary>
        /// Shows a save or open file dialog and rejects network locations. A path is treated as
        /// network when it starts with two backslashes or lies on a drive whose DriveType is
        /// Network. When such a path is confirmed, a message box explains the rejection. The method
        /// then either reopens the dialog (recursive) or returns Cancel.
        /// </summary>
        DialogResult ShowSaveOpenDialog(FileDialog fileDialog, bool recursive)
        {
            // The save/open distinction picks which set of message-box texts is used; the check
            // for network paths is the same for both.
            var isSaveDialog = fileDialog is SaveFileDialog;

            var mb = new CustomMessageBox
            {
                Title = isSaveDialog ? NTM.LSGUICODE_VB0_84 : NTM.LSGUICODE_VB0_87,
                Image = Properties.Resources.InfoIcon,
                HeaderText = isSaveDialog ? NTM.LSGUICODE_VB0_85 : NTM.LSGUICODE_VB0_88,
                Description = isSaveDialog ? NTM.LSGUICODE_VB0_86 : NTM.LSGUICODE_VB0_89,
                LogPanelVisible = false
            };

            var result = fileDialog.ShowDialog();

            bool isNetworkPath = false;
            // DriveInfo is built only for non-empty paths that aren't UNC. A cancelled dialog can
            // leave FileName empty, and a UNC path is already known to be a network path.
            if (!fileDialog.FileName.StartsWith(@"\\") && !String.IsNullOrEmpty(fileDialog.FileName))
            {
                DriveInfo driveInfo = new DriveInfo(fileDialog.FileName);
                if (driveInfo.DriveType == DriveType.Network)
                    isNetworkPath = true;
            }

            // A network path matters only when the user pressed OK. Cancelling with a network path
            // still selected is returned as is.
            if (DialogResult.OK == result && (fileDialog.FileName.StartsWith(@"\\") || isNetworkPath))
            {
                mb.ShowDialog();

                if (recursive)
                {
                    // Each repeat opens a new dialog, and the loop goes on until the user confirms
                    // a local path or cancels.
                    result = ShowSaveOpenDialog(fileDialog, true);
                }
                else
                {
                    return DialogResult.Cancel;
                }
            }
            return result;
        }
        #endregion

        #region IWinFormsApp Members

        /// <summary>
        /// Shows the service start dialog, then restores or centers the window, checks maps and
        /// license limits, and shows the form. After that it opens the map given on the command
        /// line or, without one, the start window.
        /// </summary>
        protected override void OnLoad(EventArgs args)
        {
            base.OnLoad(args);
            ShowStartServiceDialog();
            
            // The saved size and location are reused only if the screen layout string matches
            // exactly. After any change of monitors the window is centered, so it doesn't open
            // off-screen.
            if (Properties.Settings.Default.ScreenSettings == GetScreenString())
            {
                Size = Properties.Settings.Default.MainWindowSize;
                Location = Properties.Settings.Default.MainWindowLocation;
            }
            else
            {
                CenterToScreen();
            }

            CheckForRemovedMaps();
            CheckEvalLimitations();
            // Show is called before opening a map or the start window, so the main form is visible
            // as the owner of any modal dialog that follows.
            Show();

            if (Args != null && Args.Length > 0)
            {
                // Only the first command-line argument is opened as a map path. Any further
                // arguments are ignored.
                _newScanDB = true;
                OpenMap(Args[0], false);
            }
            else
            {
                TryToShowGetStartedWindow(true);
            }
        }

        /// <summary>
        /// Without a license, the atlas maps and ticket menu items are disabled and the evaluation
        /// notice bar is shown. With a license it is the other way round.
        /// </summary>
        private void CheckEvalLimitations()
        {
            var isLicensedProductVariant = LicenseHelper.AllowedByLicense();
            networkAtlasMapsToolStripMenuItem.Enabled = isLicensedProductVariant;
            SubmitTicketToolStripMenuItem.Enabled = isLicensedProductVariant;
           evaluationNoticeBar.Visible = !isLicensedProductVariant;

            // The handler is attached on each call. OnLoad is the only caller here, so it is
            // attached once.
            evaluationNoticeBar.BuyNowClicked += EvaluationNoticeBarBuyNowClicked;
        }

        private void EvaluationNoticeBarBuyNowClicked(object sender, EventArgs e)
        {
            try
            {
                // Starts the process for a resource string. Any failure is only logged as a
                // warning, so the click never throws into the UI.
                Process.Start(NTM.LSGUICODE_MB0_12);
            }
            catch (Exception ex)
            {
                Log.Warn($"Buy now action failed. Failed to start {NTM.LSGUICODE_MB0_12}. Error: {ex}");
            }
        }

        /// <summary>
        /// Saves window settings, closes the start window and the map navigator, and disposes the
        /// form. For an unlicensed product variant it then clears user data.
        /// </summary>
        void MainAppFormClosing(object sender, FormClosingEventArgs args)
        {
            CheckForRemovedMaps();
           
            try
            {
                Properties.Settings.Default.MainWindowSize = Size;
                // The location is skipped while minimized, so the window's minimized position is
                // not stored as its restore position.
                if (WindowState != FormWindowState.Minimized)
                {
                    Properties.Settings.Default.MainWindowLocation = Location;
                }
                Properties.Settings.Default.ScreenSettings = GetScreenString();
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                // A failure while saving settings is logged, and closing carries on with the steps
                // below.
                Log.Warn($"Error has occurred during saving screen settings.", ex);
            }

            TryToHideGetStartedWindow();
            
            // The flag is set before CloseNavigator, so the navigator can tell that it is closing
            // because the application is shutting down.
            mapNavigator.IsAppCloosing = true;
            mapNavigator.CloseNavigator();
            sideBarNodeDetails.Visible = false;
            Dispose(true);

            if (!LicenseHelper.AllowedByLicense())
            {
                CleanUpHelper.ClearUserData();
            }
        }

        /// <summary>
        /// Ctrl+F5 refreshes discovery results and returns at once. Delete, Ctrl+C and Ctrl+V act
        /// on the map control.
        /// </summary>
        void MainAppKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.F5)
            {
                RefreshDiscoveryResults();
                return;
            }

            if (e.KeyCode == Keys.Delete)
            {
                // Delete removes map nodes only when the node details sidebar has no active
                // control or no selected object. This keeps a Delete typed into the sidebar from
                // deleting nodes.
                if ((sideBarNodeDetails.ActiveControl == null
                    || sideBarNodeDetails.SelectedObject == null) && UserControlNevron != null)
                {
                    // The move tool is disabled before the delete, so that no move is in progress
                    // on the selection while its nodes are removed.
                    UserControlNevron.nDrawingView.Controller.Tools.GetToolByName(NDWFR.ToolMove).Enabled = false;
                    DeleteSelectedNodesFromMap();
                }
            }
            else if(e.Control && e.KeyCode == Keys.C && UserControlNevron != null)
            {
                UserControlNevron.RaiseCopyMenuClick();
            }
            else if(e.Control && e.KeyCode == Keys.V && UserControlNevron != null)
            {
                UserControlNevron.RaisePasteMenuClick();
            }
        }

        /// <summary>
        /// Builds a key from every screen's bounds, working area and primary flag, joined without
        /// any separator between screens. Saved on closing and compared on load, it detects any
        /// change in monitor layout or resolution.
        /// </summary>
        static string GetScreenString()
        {
            var sb = new StringBuilder();
            foreach (var screen in Screen.AllScreens)
            {
                sb.AppendFormat(@"{0}|{1}|{2}", screen.Bounds, screen.WorkingArea, screen.Primary);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Each undo and redo handler refreshes the undo and redo buttons afterwards, so their
        /// enabled state follows the new history position.
        /// </summary>
        void UndoToolStripMenuItemClick(object sender, EventArgs args)
        {
            UserControlNevron.Undo();
            UpdateUndoRedoButtons();
        }

        void RedoToolStripMenuItemClick(object sender, EventArgs args)
        {
            UserControlNevron.Redo();
            UpdateUndoRedoButtons();
        }

        void UndoClick(object sender, EventArgs args)
        {
            UserControlNevron.Undo();
            UpdateUndoRedoButtons();
        }

        void RedoClick(object sender, EventArgs args)
        {
            UserControlNevron.Redo();
            UpdateUndoRedoButtons();
        }

        /// <summary>
        /// Opens the new-scan form with the schedule refresh timer stopped. If the form returns OK
        /// with RunNow set, the discovery runs with the form's settings, job id and map path. If
        /// RunNow is not set, nothing runs here.
        /// </summary>
        void NewNetworkDiscoveryScanToolStripMenuItemClick(object sender, EventArgs args)
        {
            isNewNetworkScanClick = true;
            _newScanDB = true;
            TryToHideGetStartedWindow();
            // StopTimerHelper wraps the dialog in a using block, so the timer is handed back when
            // the block exits, including on the early return.
            using (new StopTimerHelper(scheduleRefreshTimer))
            {
                var form = new NetworkDiscoveryScanForm();
                if (form.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                if (form.DiscoveredSettings.RunNow)
                {
                    RunDiscovery(form.DiscoveredSettings, form.JobGuid, form.ClientMapPath);
                }
            }

            isNewNetworkScanClick = false;
        }

        void NewNetworkScanClick(object sender, EventArgs args)
        {
            NewNetworkDiscoveryScanToolStripMenuItemClick(sender, args);
        }

        /// <summary>
        /// Schedules a new discovery for the active map using its stored profile and merges the
        /// result into that map. Maps whose path lies in the sample maps folder are refused with a
        /// message.
        /// </summary>
        void ReScanNetworkClick(object sender, EventArgs args)
        {
            isNewNetworkScanClick = false;
            if(CheckIsSimpleMap(UserControlNevron.MapEntity.MapPath))
            {
                MessageBox.Show($"{NTM.LSGUICODE_YP0_100}\n\n{NTM.LSGUICODE_YP0_101}", NTM.LSGUICODE_YP0_102, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            using (new StopTimerHelper(scheduleRefreshTimer))
            {
                if (string.IsNullOrEmpty(UserControlNevron.MapEntity.MapPath))
                {
                    return;
                }

                // Checks every open map tab, not just the active one, for unsaved changes.
                var isChanged = MdiChildren.OfType<NTMTab>().ToList().Any(tab => tab.UserControlNevron.IsChanged());

                // The save prompt appears only when licensed. Without a license the rescan goes
                // ahead without asking.
                if (isChanged && LicenseHelper.AllowedByLicense())
                {
                    var result = MessageBox.Show($"{NTM.LSGUICODE_YP0_49}",
                                    $"{NTM.LSGUICODE_YP0_50}", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                    switch (result)
                    {
                        // Yes saves through a modal progress dialog before scanning. No closes the
                        // scan and reopens the map from disk, which drops the edits. Cancel aborts
                        // the rescan.
                        case DialogResult.Yes:
                            new ProgressDialog
                            {
                                Text = NTM.LSGUICODE_VK0_3,
                                LabelText = NTM.LSGUICODE_VK0_4,
                                Action = SaveInternal
                            }.ShowDialog();
                            break;
                        case DialogResult.No:
                            var mapPath = UserControlNevron.MapEntity.MapPath;
                            this.Invoke(new MethodInvoker(() =>
                            {
                                CloseScan();
                                OpenMap(mapPath, true);
                            }));
                            break;

                        default:
                            return;
                    }
                }

                // The job configuration is taken from the profile stored for this map path, then
                // its polling, calculation and logging settings are replaced with values read now.
                var profile = DiscoveryProfileHelper.GetProfile(UserControlNevron.MapEntity.MapPath);

                var jobDetails = SerializationHelper.FromXmlString<FullTopologyJobConfiguration>(profile.SerializedJobConfig);
                jobDetails.PollingGlobalSettings = new PollingConfiguration
                {
                    GlobalSettings = new List<GlobalSettingsBase>
                    {
                        new SnmpGlobalSettings
                        {
                            // Each global setting is read by key from configuration and parsed
                            // with int.Parse or bool.Parse. The literal next to it is passed to
                            // ReadConfiguration together with the key.
                            MaxReplies = ConfigReader.ReadConfiguration("NtmMaxSnmpReplies", int.Parse, 5),
                            RequestRetries = ConfigReader.ReadConfiguration("NtmSnmpRetries", int.Parse, 0),
                            RequestTimeout = ConfigReader.ReadConfiguration("NtmSnmpTimeout", int.Parse, 3000)
                        },
                        new WmiGlobalSettings
                        {
                            WmiRetries = ConfigReader.ReadConfiguration("NtmWmiRetries", int.Parse, 3),
                            WmiRetryInterval = ConfigReader.ReadConfiguration("NtmWmiRetryInterval", int.Parse, 1000),
                            WmiAutoCorrectRDNSInconsistency = ConfigReader.ReadConfiguration("NtmWMI_AutoCorrectRDNSInconsistency", bool.Parse, false)
                        },
                        new UdpGlobalSettings
                        {
                            ClientTimeout = ConfigReader.ReadConfiguration("NtmUDPClientTimeout", int.Parse, 3000),
                            ListenerPort = ConfigReader.ReadConfiguration("NtmUDPListenerPort", int.Parse, 53945),
                            PacketsToSend = ConfigReader.ReadConfiguration("NtmUDPPacketsToSend", int.Parse, 3)
                        },
                        new IcmpGlobalSettings
                        {
                            Timeout = ConfigReader.ReadConfiguration("NtmICMPTimeout", int.Parse, 5000)
                        }
                    },
                    PollingPlanners = new List<string>
                    {
                        KnownPollingPlanners.NodePollingPlanner,
                        KnownPollingPlanners.InterfacePollingPlanner
                    }
                };
                jobDetails.TopologyCalculationSettings = CalculationConfiguration.FromConfig(ConfigsLocationHolder.CalculationConfigPath);
                jobDetails.TopologyLoggingConfiguration = TopologyLoggingConfiguration.FromConfig(ConfigsLocationHolder.TopologyLogginConfigPath);

                var credential = jobDetails.ExtractCredentials();
                // The credential's password is replaced with the one cached for this map before
                // the job is built.
                credential.Password = CredentialsCache.Instance.GetMapPassword(UserControlNevron.MapEntity.MapPath);

                // The job targets the local loopback IPv4 address. Its result is kept for 30
                // minutes, and the job's Timeout is set to zero.
                var job = new JobDescription
                {
                    TypeName = typeof(FullTopologyJob).AssemblyQualifiedName,
                    JobNamespace = typeof(FullTopologyJob).Namespace,
                    JobDetailConfiguration = SerializationHelper.ToXmlString(jobDetails),
                    ResultTTL = TimeSpan.FromMinutes(30),
                    Timeout = TimeSpan.Zero,
                    TargetNode = new HostAddress("127.0.0.1",
                                                 AddressType.IPV4),
                    Use64Bit = ConfigReader.ReadConfiguration("AlwaysUseSWJobEngineWorker2x64", bool.Parse, true)
                };

                // Runs once with no initial wait. Frequency is zero because the job never repeats.
                var scheduledJob = new ScheduledJob
                {
                    InitialWait = TimeSpan.Zero,
                    State = nameof(FullTopologyJob),
                    IsOneShot = true,
                    Frequency = TimeSpan.Zero,
                    Job = job
                };

                Guid jobGuid;
                using (var client = new SchedulingSvcClient())
                {
                    // The credential is encrypted with an RSA key built from the public key that
                    // the scheduling service returns, and is attached before the job is scheduled
                    // on the same client.
                    scheduledJob.Job.Credential
                        = new Credential(credential,
                                         CryptographyHelper.GetRSA(client.GetPublicKey()));

                    jobGuid = client.ScheduleJob(scheduledJob);
                }

                mapNavigator.HideNavigator();
                UpdateStatusBarForScanning();
                // Which after-cancel callback to use is decided now, from the tab count when the
                // dialog is created. It is not re-checked if tabs change while the dialog is open.
                var dialog = new ScanProgressDialog(jobGuid, ScanType.Rescan, profile.DiscoverySavingMode)
                {
                    UpdateStatusBarInCancellationTime = UpdateStatusBarForDiscoveryCancellation,
                    UpdateStatusBarAfterCancellation = GetTabsCount() > 0
                                                           ? UpdateStatusBarForActiveMap
                                                           : UpdateStatusBarForEmptyWindow,
                    Owner = this
                };

                // The dialog icon comes from the "rescanThisNetwork" bitmap or, if that is
                // missing, from "wizard". If neither is present, the default icon stays.
                var map16 = Properties.Resources.ResourceManager.GetObject("rescanThisNetwork") as Bitmap ??
                            Properties.Resources.ResourceManager.GetObject("wizard") as Bitmap;
                if (map16 != null)
                {
                    dialog.Icon = Icon.FromHandle(map16.GetHicon());
                }

                dialog.ShowDialog();
                // A null result means no completed scan, for example after a cancel. In that case
                // nothing is merged, but the navigator and status bar are still restored below.
                if (dialog.ScheduledJobResult != null)
                {
                    // The result file's password is cached before merging, so the merge and later
                    // opens can read the protected result file.
                    CredentialsCache.Instance.SaveNewPassword(dialog.ScheduledJobResult.FileName, dialog.ScheduledJobResult.Password);
                    RunNowAutomaticMergingDiscoveryResults(dialog.ScheduledJobResult.FileName, UserControlNevron.MapEntity.MapPath, ScanType.Rescan, true);

                    // After a merge, the pending custom connection additions and removals of every
                    // map tab in every tab group are cleared.
                    foreach (var mdiTabGroup in tabbedMdiManager.TabGroups)
                    {
                        foreach (var mdiTab in mdiTabGroup.Tabs)
                        {
                            var tab = mdiTab.Form as NTMTab;

                            if (tab != null)
                            {
                                tab.UserControlNevron.CustomConnectionsToRemove.Clear();
                                tab.UserControlNevron.CustomConnectionsToAdd.Clear();
                            }
                        }
                    }
                }
                mapNavigator.ShowNavigator(this);
                UpdateStatusBarForActiveMap();
                // Calls the tab-selected handler again with the active tab, so the state tied to
                // the selected tab is rebuilt after the rescan.
                UltraTabbedMdiManagerTabSelected(null, new Infragistics.Win.UltraWinTabbedMdi.MdiTabEventArgs(tabbedMdiManager.ActiveTab));
            }
        }

        /// <summary>
        /// Builds the sample maps folder by formatting the "MapfilesStorage" app setting with the
        /// common application data folder and adding "\SampleMaps". It then tests, ignoring case,
        /// whether mapPath contains that folder anywhere.
        /// </summary>
        private bool CheckIsSimpleMap(string mapPath)
        {
            var appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var sampleMapsFolderPath = $"{string.Format(ConfigurationManager.AppSettings["MapfilesStorage"], appDataPath)}\\SampleMaps";
            return mapPath.IndexOf(sampleMapsFolderPath, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        void STPReportToolStripMenuItemClick(object sender, EventArgs e)
        {
            CreateReport(KnownReportTypes.SpanningTreeReport);
        }

        void InventoryReportToolStripMenuItemClick(object sender, EventArgs args)
        {
            CreateReport(KnownReportTypes.InventoryReport);
        }

        void KnownConnectionsReportToolStripMenuItemClick(object sender, EventArgs args)
        {
            CreateReport(KnownReportTypes.KnownConnectionsReport);
        }

        void SwitchPortsReportToolStripMenuItemClick(object sender, EventArgs args)
        {
            CreateReport(KnownReportTypes.SwitchPortsRepot);
        }

        void VLaNsReportToolStripMenuItemClick(object sender, EventArgs args)
        {
            CreateReport(KnownReportTypes.VlansReport);
        }

        void ARPCacheReportToolStripMenuItemClick(object sender, EventArgs e)
        {
            CreateReport(KnownReportTypes.ARPCahceReport);
        }

        void SubnetsReportToolStripMenuItemClick(object sender, EventArgs e)
        {
            CreateReport(KnownReportTypes.SubnetsReport);
        }

        void ScheduledDiscoveriesReportToolStripMenuItemClick(object sender, EventArgs e)
        {
            CreateReport(ScheduledDiscoveriesReportDataProvider.Name);
        }

        /// <summary>
        /// The scheduled discoveries report opens with no map. Every other report needs an active
        /// tab whose form is an NTMTab, and opens with that map's path and entity.
        /// </summary>
        void CreateReport(string reportType)
        {
            // Without an active tab, every report except scheduled discoveries stops here with an
            // information message.
            if (tabbedMdiManager.ActiveTab == null && !reportType.Equals(ScheduledDiscoveriesReportDataProvider.Name))
            {
                MessageBox.Show($"{NTM.LSGUICODE_VB0_10}", NTM.LSGUICODE_VB0_9, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (reportType.Equals(ScheduledDiscoveriesReportDataProvider.Name))
            {
                var frm = new ReportsForm(reportType, string.Empty, (MapData)null);
                frm.ShowDialog();
                return;
            }

            if (tabbedMdiManager.ActiveTab != null)
            {
                var map = tabbedMdiManager.ActiveTab.Form as NTMTab;

                if (map != null)
                {
                    // The report also gets the discovered node entries already on the map, through
                    // the form's UserControlNevron.
                    var frm = new ReportsForm(reportType, map.UserControlNevron.MapEntity.MapPath, map.UserControlNevron.MapEntity)
                    {
                        ExistingDiscoveredNodeEntries = UserControlNevron.GetExistingDiscoveredNodeEntries()
                    };
                    frm.ShowDialog();
                    return;
                }

                // This is reached only when an active tab exists but its form is not an NTMTab.
                // The failure is logged and shown as an error.
                Log.Error("Cannot cast ActiveTab to NTMTab");
                MessageBox.Show($"{NTM.LSGUICODE_VB0_11}", NTM.LSGUICODE_VB0_9, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Both handlers act on the map control's current selection, not on the tree node passed in
        /// the event arguments.
        /// </summary>
        void NetworkTreeSidebarControlNetworkTreeAfterDeleteNodeClick(object sender, Infragistics.Win.UltraWinTree.NodeEventArgs e)
        {
            UserControlNevron.DeleteSelectedNodes();
        }

        void NetworkTreeSidebarControlNetworkTreeAfterNodeDetailsClick(object sender, Infragistics.Win.UltraWinTree.NodeEventArgs e)
        {
            UserControlNevron.ShowNodeDetails(true, null, null);
        }

        #endregion
    }
}
