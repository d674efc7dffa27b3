/*
 * Builds the scheduled-discovery history shown in the map notification bar. It draws report rows
 * from stored discovery history and a row for the latest manually merged scan, and it sets flags
 * for automatic merging or newly created maps. The constructor wires a data-accessor factory to
 * the map connection. DrawData clears the control and reads the first job profile. It stops there
 * if the profile has no schedule; otherwise it runs the drawing steps and checks in a fixed order.
 * Row clicks come back through ViewItemClick and RemoveItemClick, which open a report, ask the
 * owner to merge, or delete the backing record and raise RemoveItem.
 */
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.Reports;
using ValteMex.NTM.BusinessLayer;
using ValteMex.NTM.BusinessLayer.Jobs.MergingJobResults;
using ValteMex.NTM.BusinessLayer.Reports;
using ValteMex.NTM.Common.Enums.Merging;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Discovery;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.UserControls.MapNotificationBar.MapHistory
{
    public partial class MapHistoryList : UserControl
    {
        /// <summary>
        /// The scroll panel grows only for the first three rows; any further rows are reached by
        /// scrolling. With a row height of 30, the panel height goes 35, 70, 105 and then stays at
        /// 105.
        /// </summary>
        private const int VisibleItemsLimit = 3;

        public event EventHandler MergeScheduledResults;
        public event EventHandler RemoveItem;

        private readonly ConnectionProviderBase mapConnection;
        private readonly IJobProfileDataAccessor jobProfileDataAccessor;
        private readonly IDiscoveryHistoryDataAccessor discoveryHistoryDataAccessor;
        private List<DiscoveryHistory> discoveryHistoryList = new List<DiscoveryHistory>();
        /// <summary>
        /// Caps the number of report rows. It starts at 100 and drops to 1 in Automatically mode,
        /// and it is never raised again on the same instance, even across later DrawData calls.
        /// </summary>
        private int _maxItemsCount = 100;
        private JobProfile jobProfile;
        /// <summary>
        /// Set on each DrawData call by MergeAutomaticResults; the owner reads it after drawing.
        /// </summary>
        public bool StartAutomaticMerge;

        public MapHistoryList(ConnectionProviderBase connectionProvider)
        {
            this.InitializeComponent();

            this.mapConnection = connectionProvider;
            var directDataAccessorFactory = new DirectDataAccessorsFactory();
            // The factory is initialized with storage for this map before any accessor is
            // requested from it.
            directDataAccessorFactory.Initialize(new DefaultStorage(this.mapConnection));

            this.jobProfileDataAccessor = directDataAccessorFactory.GetDataAccessor<IJobProfileDataAccessor>();
            this.discoveryHistoryDataAccessor = directDataAccessorFactory.GetDataAccessor<IDiscoveryHistoryDataAccessor>();
        }

        public void DrawData()
        {
            this.Controls.Clear();
            this.Height = 0;

            // First throws InvalidOperationException if there are no profiles, so at least one
            // profile must exist.
            this.jobProfile = jobProfileDataAccessor.GetProfiles().First();

            // When the profile has neither a frequency nor a cron expression, the control is left
            // empty with a Height of 0.
            if (this.jobProfile.Frequency == TimeSpan.Zero && String.IsNullOrEmpty(this.jobProfile.CronExpresssion))
            {
                return;
            }
            
            // Runs before GetLatestJobResult, so the profile passed to it no longer names a
            // deleted file.
            this.CheckLatestJobResultFile();
            var latestScanResultPath = ScheduledMapHelper.GetLatestJobResult(mapConnection.DataSourceName, this.jobProfile);

            this.DrawReportItems();
            this.DrawManualResultItems(latestScanResultPath);
            this.MergeAutomaticResults(latestScanResultPath);
            this.CheckForNewMaps(latestScanResultPath);

        }

        private void CheckLatestJobResultFile()
        {
            // A null or empty path is left as it is; only a path whose file is missing is cleared
            // and saved.
            if (this.jobProfile != null && !String.IsNullOrEmpty(this.jobProfile.LatestJobResult) && !File.Exists(this.jobProfile.LatestJobResult))
            {
                this.jobProfile.LatestJobResult = null;
                this.jobProfileDataAccessor.StoreProfiles(new List<JobProfile>() { this.jobProfile });
            }
        }

        private void CheckForNewMaps(string latestScanResultPath)
        {
            if (String.IsNullOrEmpty(latestScanResultPath) || !this.jobProfile.DiscoverySavingMode.Equals(DiscoverySavingMode.NewMap))
            {
                return;
            }

            this.jobProfile.LatestJobResult = null;
            this.jobProfileDataAccessor.StoreProfiles(new List<JobProfile>() { this.jobProfile });
            // The count shown is the number of ';'-separated parts minus one. For example,
            // "a.db;b.db;" splits into three parts and reports 2. LatestJobResult is cleared and
            // saved before the message is shown.
            MessageBox.Show(string.Format(Properties.Resources.LSGUICODE_AK0_41, latestScanResultPath.Split(';').Count() - 1, this.jobProfile.Name), Properties.Resources.LSGUICODE_AK0_42, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void MergeAutomaticResults(string latestScanResultPath)
        {
            // All three conditions must hold, and otherwise the flag is set back to false, so a
            // value from an earlier draw does not carry over.
            this.StartAutomaticMerge = !String.IsNullOrEmpty(latestScanResultPath) && this.jobProfile.DiscoverySavingMode.Equals(DiscoverySavingMode.Automatically) && File.Exists(latestScanResultPath);
        }

        private void DrawManualResultItems(string latestScanResultPath)
        {
            if (String.IsNullOrEmpty(latestScanResultPath) || !this.jobProfile.DiscoverySavingMode.Equals(DiscoverySavingMode.Manually) || !File.Exists(latestScanResultPath))
            {
                return;
            }

            // The password is passed as a callback rather than a value, and the connection is
            // disposed once the counts have been read.
            using (var connection = new SQLiteConnectionProvider(latestScanResultPath, String.Empty, () => CredentialsCache.Instance.GetMapPassword(mapConnection.DataSourceName)))
            {
                var manualResult = new ShallowMerging(connection, this.mapConnection).GetShallowResults();

                MapHistoryItem resultPanel = new MapHistoryItem(MapHistoryItemType.Results);
                // The "g" format gives the file's creation time as a short date and short time in
                // the current culture.
                resultPanel.Title = string.Format(Properties.Resources.LSGUICODE_AK0_25, File.GetCreationTime(latestScanResultPath).ToString("g"), this.jobProfile.Name);
                resultPanel.Details = string.Format(Properties.Resources.LSGUICODE_AK0_26, manualResult.NodeResults.Count(node => node.MergedStatus.Equals(MergedStatus.New)), manualResult.NodeResults.Count(node => node.MergedStatus.Equals(MergedStatus.Known)), manualResult.NodeResults.Count(node => node.MergedStatus.Equals(MergedStatus.Removed)));
                resultPanel.OID = latestScanResultPath;
                // The row is placed at the current Height, which puts it 5 pixels below the report
                // panel when one was drawn.
                resultPanel.Location = new Point(5, this.Height);
                resultPanel.Width = this.Width - 10;
                resultPanel.ViewItem += this.ViewItemClick;
                resultPanel.RemoveItem += this.RemoveItemClick;
                resultPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

                this.Controls.Add(resultPanel);

                this.Height += resultPanel.Height + 5;
            }
        }

        private void DrawReportItems()
        {
            // NewMap mode shows no report rows; CheckForNewMaps handles it instead.
            if (this.jobProfile.DiscoverySavingMode.Equals(DiscoverySavingMode.NewMap))
            {
                return;
            }

            if (this.jobProfile.DiscoverySavingMode.Equals(DiscoverySavingMode.Automatically))
            {
                _maxItemsCount = 1;
            }

            discoveryHistoryList = discoveryHistoryDataAccessor.GetAllDiscoveryHistory();

            // With no history, no panel is added and Height stays at 0, so a result row would
            // start at the top.
            if (discoveryHistoryList.Count == 0)
            {
                return;
            }

            Panel panelScroll = new Panel
            {
                AutoScroll = true,
                Width = this.Width,
                BackColor = Color.White
            };

            for (int i = 0; i < discoveryHistoryList.Count; i++)
            {
                // Stops once _maxItemsCount rows are added; in Automatically mode only the first
                // history entry is shown.
                if (i == _maxItemsCount)
                {
                    break;
                }

                var item = discoveryHistoryList[i];
                MapHistoryItem discoveryItem = new MapHistoryItem(MapHistoryItemType.Report);

                item.DeSerializeDescription();

                discoveryItem.Title = string.Format(Properties.Resources.LSGUICODE_AK0_25, item.DateCreated.ToString("g"), this.jobProfile.Name);
                discoveryItem.Details = string.Format(Properties.Resources.LSGUICODE_AK0_26, item.NodeResults.Count(node => node.MergedStatus.Equals(MergedStatus.New)), item.NodeResults.Count(node => node.MergedStatus.Equals(MergedStatus.Known)), item.NodeResults.Count(node => node.MergedStatus.Equals(MergedStatus.Removed)));
                discoveryItem.OID = item.Id.ToString(CultureInfo.InvariantCulture);
                // Each row's top is 5*(i+1) + i*height. For example, row i=2 with height 30 sits
                // at 15 + 60 = 75.
                discoveryItem.Location = new Point(5, ((5 * (i + 1)) + (i * discoveryItem.Height)));
                discoveryItem.Width = this.Width - 10;
                discoveryItem.ViewItem += this.ViewItemClick;
                discoveryItem.RemoveItem += this.RemoveItemClick;
                discoveryItem.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                panelScroll.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                panelScroll.Controls.Add(discoveryItem);

                if (i < VisibleItemsLimit)
                {
                    panelScroll.Height = ((5 * (i + 1)) + ((i + 1) * discoveryItem.Height));
                }
            }

            this.Controls.Add(panelScroll);

            // This is an assignment rather than +=, which relies on DrawData having reset Height
            // to 0.
            this.Height = panelScroll.Height + 5;
        }

        private void ViewItemClick(object sender, EventArgs e)
        {
            var item = sender as MapHistoryItem;

            // Results rows only signal the owner to merge; the list does not merge anything
            // itself.
            if (item.ItemType.Equals(MapHistoryItemType.Results))
            {
                this.MergeScheduledResults(sender, e);
            }

            if (item.ItemType.Equals(MapHistoryItemType.Report))
            {
                // Parses back the invariant-culture id that DrawReportItems stored in OID, then
                // opens the report as a modal dialog.
                var oid = Convert.ToInt32(item.OID);
                ReportsForm reportForm = new ReportsForm(KnownReportTypes.ScheduledDiscoveryReport, this.mapConnection.DataSourceName, new object[] { oid });
                reportForm.ShowDialog();
            }
        }

        private void RemoveItemClick(object sender, EventArgs e)
        {
            var item = sender as MapHistoryItem;

            if (item.ItemType.Equals(MapHistoryItemType.Report))
            {
                this.discoveryHistoryDataAccessor.DeleteDiscoveryHistoryById(Convert.ToInt32(item.OID));
            }

            if (item.ItemType.Equals(MapHistoryItemType.Results))
            {
                // Deletes the map named by the profile's LatestJobResult rather than the row's
                // OID, then clears that field and saves the profile.
                CleanUpHelper.DeleteSpecificMap(this.jobProfile.LatestJobResult);
                this.jobProfile.LatestJobResult = null;
                this.jobProfileDataAccessor.StoreProfiles(new List<JobProfile>() { this.jobProfile });
            }

            // The list, not the row, is passed as the sender, so listeners cannot tell which row
            // was removed.
            this.RemoveItem(this, e);
        }
    }
}
