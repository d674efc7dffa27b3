/*
 * A modal dialog that merges the nodes from one SQLite map file into another and lets the user
 * choose which merge changes to keep. The constructor opens both files and runs the merge under a
 * progress dialog, turning each merged node into a ScanResults entry. The Load handler then builds
 * the grid, counts and status filter from that list. The checkbox column of the grid is what
 * BtnSaveClick reads back, through FillNodesLists, to decide which nodes to drop, keep or refresh
 * before saving. The host supplies the callbacks that redraw the diagram, map tree and status bar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTabbedMdi;
using ValteMex.NTM.BusinessLayer.Jobs.MergingJobResults;
using ValteMex.NTM.Client.Controller;
using ValteMex.NTM.Client.CustomCells;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.IconsLayout;
using ValteMex.NTM.Client.UserControls;
using ValteMex.NTM.Client.UserControls.MapNotificationBar;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Common.Enums.Merging;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.NetworkScan
{
    public class NetworkScanResults : Form
    {
        /// <summary>
        /// One entry per merged node, filled once by FillData. It feeds the counts, the filter list
        /// and the grid rows; ApplyFilters only hides rows and never changes this list.
        /// </summary>
        private List<ScanResults> lstScanResults = new List<ScanResults>();
        /// <summary>
        /// Invoked with ?. after saving, so it may be left null. The other callbacks are called
        /// directly, so a null one throws NullReferenceException when its step is reached.
        /// </summary>
        public Action AddMissingVlanLabels;
        public Action DeleteNodeBackground { get; set; }
        public Action<int> DeleteSpecificNode { get; set; }
        public Action<int> DeleteCustomEdges { get; set; }
        public Action<MapData, bool, bool, MdiTab> FillDiagramAction { get; set; }
        public Action<MapData, bool> FillMapTreeAction { get; set; }
        public Action<MapData> UpdateMapEntitiesDataAction { get; set; }
        /// <summary>
        /// SetDescription passes the counts in the order updated (Updated plus Edited), new,
        /// removed.
        /// </summary>
        public Action<int, int, int> UpdateStatusBarAction { get; set; }
        public Action<int> ZoomOnNodeAction { get; set; }

        /// <summary>
        /// A value type whose IsSelected only seeds the checkbox cell in GenerateRow. Later ticks
        /// live in the grid cells, not here.
        /// </summary>
        private struct ScanResults
        {
            internal string Name { get; set; }

            internal string IpAddress { get; set; }

            internal MergedStatus Status { get; set; }

            internal bool IsSelected { get; set; }

            /// <summary>
            /// Holds the node's NodeID; GenerateRow stores it in the name cell's Tag, and every
            /// row-to-node lookup goes through that Tag.
            /// </summary>
            internal int Id { get; set; }
        }

        /// <summary>
        /// Both connections are passed to the merge. The job profile and every regenerated map are
        /// read through oldMapConn.
        /// </summary>
        private SQLiteConnectionProvider newMapConn;
        private SQLiteConnectionProvider oldMapConn;
        private IJobProfileDataAccessor jobProfileDataAccessor;

        private ScanType scanType;
        private MergingDiscoveryResults mergeManager;
        /// <summary>
        /// Header checkbox added to the grid in the Load handler. It reacts to MouseClick only, so
        /// setting Checked in code does not start a bulk toggle.
        /// </summary>
        private readonly CheckBox cbAll = new CheckBox
        {
            Size = new Size(14, 14),
            Location = new Point(4, 4),
            Name = "cbAll"
        };
        /// <summary>
        /// Child of the grid, hidden until the mouse enters a data row.
        /// </summary>
        private PictureBox zoomIcon;

        private IContainer components;
        private Label lblFound;
        private Label lblDescription;
        private Panel pnlData;
        private Button btnCancel;
        private Button btnSave;
        private DataGridView gridResults;
        private ListBox lbGroupBy;
        private SearchBox txtSearch;
        private TextAndImageColumn textAndImageColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewCheckBoxColumn colSelect;
        private TextAndImageColumn colName;
        private DataGridViewTextBoxColumn colAddress;
        private DataGridViewTextBoxColumn colStatus;
        private FlowLayoutPanel flowLayoutPanel1;
        private CheckBox chbNotUpdateAttributes;

        /// <summary>
        /// Throws ArgumentException when either path is null or empty, before any control exists.
        /// InitializeComponent must run before chbNotUpdateAttributes is set and before
        /// InitializeZoomBtn adds to gridResults.
        /// </summary>
        public NetworkScanResults(string newMapFilePath, string oldMapFilePath, ScanType type, bool dontUpdateCustomProps)
        {
            if (string.IsNullOrEmpty(newMapFilePath) || string.IsNullOrEmpty(oldMapFilePath))
            {
                throw new ArgumentException("newMapFilePath and oldMapFilePath can't be empty");
            }

            InitializeComponent();
            // Must be set before FillData, which reads this box to decide whether Edited nodes
            // start checked.
            chbNotUpdateAttributes.Checked = dontUpdateCustomProps;

            newMapConn = new SQLiteConnectionProvider(newMapFilePath, null, () => 
                CredentialsCache.Instance.GetMapPassword(oldMapFilePath));
            oldMapConn = new SQLiteConnectionProvider(oldMapFilePath, null, () => 
                CredentialsCache.Instance.GetMapPassword(oldMapFilePath));
            // The job profile accessor works on the storage of the old map file.
            var storage = new DefaultStorage(oldMapConn);
            var dataAccessorFactory = new DirectDataAccessorsFactory();
            dataAccessorFactory.Initialize(storage);
            jobProfileDataAccessor = dataAccessorFactory.GetDataAccessor<IJobProfileDataAccessor>();
            scanType = type;

            // GetIcon switches on scanType, so scanType must be assigned first.
            GetIcon();
            InitializeZoomBtn();

            var progressDialog = new ProgressDialog
            {
                Text = Resources.LSGUICODE_MB0_4,
                LabelText = Resources.LSGUICODE_VB0_36,
                Action = waitDialog =>
                {
                    FillData();
                    // Setting the wait dialog's DialogResult through its Invoke closes it, which
                    // lets the blocking ShowDialog below return.
                    waitDialog.Invoke(() => { waitDialog.DialogResult = DialogResult.OK; });
                }
            };
            progressDialog.ShowDialog();
        }

        /// <summary>
        /// Hides Form.ShowDialog, so it applies only through a NetworkScanResults reference. When
        /// the merge yields no nodes, the form is never shown. The merge preview is drawn, and the
        /// user is asked whether to save. The Yes/No answer is returned in place of OK/Cancel,
        /// after the map is reloaded and both connections are disposed.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            if (lstScanResults.Count == 0)
            {
                var mapData = MapController.GenerateMapData(oldMapConn.DataSourceName, default(Guid), mergeManager.DNodesResult, mergeManager.TopologyResult, mergeManager.VlanResult, mergeManager.DInterfacesResult);
                FillDiagramAction.Invoke(mapData, false, true, null);

                var result = MessageBox.Show(Resources.LSGUICODE_AC0_8, Resources.LSGUICODE_AK0_3, 
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                if (result == DialogResult.Yes)
                {
                    var profile = jobProfileDataAccessor.GetProfiles().First();
                    // A profile counts as run-once when it has no cron expression and a zero
                    // frequency. The first SaveResults argument is false only for a Rescan of a
                    // repeating profile. For example, a Rescan with a one-hour Frequency passes
                    // false, and any NewScan passes true.
                    var isOnce = string.IsNullOrEmpty(profile.CronExpresssion) && profile.Frequency == TimeSpan.Zero;
                    mergeManager.SaveResults(isOnce || !scanType.Equals(ScanType.Rescan), false, true);
                }
                // Reloads from the old map file, now holding any saved results, in place of the
                // preview drawn above.
                mapData = MapController.GenerateMapData(oldMapConn.DataSourceName, 1);
                FillDiagramAction.Invoke(mapData, false, false, null);
                FillMapTreeAction(mapData, false);
                newMapConn.Dispose();
                oldMapConn.Dispose();
                return result;
            }
            return base.ShowDialog();
        }

        /// <summary>
        /// Counts New, Removed and Updated-or-Edited entries for the summary label and status bar,
        /// and picks the window title and save-button text. With three New, one Removed, two
        /// Updated and one Edited, the label gets 3, 1 and 3.
        /// </summary>
        private void SetDescription()
        {
            string name = string.Empty;

            var foundNodesCount = (from item in lstScanResults
                                 where item.Status.Equals(MergedStatus.New)
            select item).Count();

            var notRespondingNodesCount = (from item in lstScanResults
                                 where item.Status.Equals(MergedStatus.Removed)
                                 select item).Count();

            var updatedNodesCount = (from item in lstScanResults
                                     where item.Status.Equals(MergedStatus.Updated) || item.Status.Equals(MergedStatus.Edited)
                                     select item).Count();

            var profile = jobProfileDataAccessor.GetProfiles().FirstOrDefault();

            if (scanType.Equals(ScanType.Rescan))
            {
                name = Resources.LSGUICODE_AK0_4;
            }

            // A Scheduled scan with no profile leaves the title as the empty string set above. The
            // date is formatted with "g", the general short date and time pattern.
            if (scanType.Equals(ScanType.Scheduled) && profile != null)
            {
                name = string.Format(Resources.LSGUICODE_AK0_5, profile.Name, profile.DateModified.ToString("g"));
            }

            string description, buttonText;
            // NewScan overrides any title chosen above and reports only the found count.
            if (scanType.Equals(ScanType.NewScan))
            {
                description = string.Format(Resources.LSGUICODE_AK0_6, foundNodesCount);
                name = Resources.LSGUICODE_AK0_7;
                buttonText = Resources.LSGUICODE_AK0_8;
            }
            else
            {
                description = string.Format(Resources.LSGUICODE_AK0_9, foundNodesCount, notRespondingNodesCount, updatedNodesCount);
                buttonText = Resources.LSGUICODE_AK0_10;
            }

            btnSave.Text = buttonText;
            lblFound.Text = description;
            Text = name;

            UpdateStatusBarAction(updatedNodesCount, foundNodesCount, notRespondingNodesCount);
        }

        /// <summary>
        /// The order of the items here must match the case indices in ApplyFilters: 0 all, 1 New, 2
        /// Removed, 3 Updated, 4 Edited. Setting SelectedIndex to 0 after Clear raises
        /// SelectedIndexChanged, so ApplyFilters runs and all rows become visible.
        /// </summary>
        private void GroupByStatus()
        {
            lbGroupBy.Items.Clear();
            lbGroupBy.Items.Add(string.Format(Resources.LSGUICODE_AK0_11, lstScanResults.Count()));
            lbGroupBy.Items.Add(string.Format(Resources.LSGUICODE_AK0_13, lstScanResults.Count(item => item.Status.Equals(MergedStatus.New))));
            lbGroupBy.Items.Add(string.Format(Resources.LSGUICODE_AK0_14, lstScanResults.Count(item => item.Status.Equals(MergedStatus.Removed))));
            lbGroupBy.Items.Add(string.Format(Resources.LSGUICODE_AK0_15, lstScanResults.Count(item => item.Status.Equals(MergedStatus.Updated))));
            lbGroupBy.Items.Add(string.Format(Resources.LSGUICODE_AK0_114, lstScanResults.Count(item => item.Status.Equals(MergedStatus.Edited))));

            lbGroupBy.SelectedIndex = 0;
        }

        /// <summary>
        /// Runs inside the constructor's progress dialog. It performs the merge and copies each
        /// resulting node into lstScanResults.
        /// </summary>
        private void FillData()
        {
            mergeManager = new MergingDiscoveryResults(newMapConn, oldMapConn);
            mergeManager.MergeMapFiles();
            foreach (var node in mergeManager.DNodesResult)
            {
                // Edited nodes start checked only when the do-not-update box is clear; nodes of
                // every other status start checked. A null IPAddress becomes an empty string, so
                // the search in ApplyFilters can call Contains on it.
                lstScanResults.Add(new ScanResults
                {
                    IpAddress = node.IPAddress == null ? string.Empty : node.IPAddress.ToString(),
                    IsSelected = node.MergedStatus.Value.Equals(MergedStatus.Edited) ? !chbNotUpdateAttributes.Checked : true,
                    Name = node.DisplayName,
                    Status = node.MergedStatus.Value,
                    Id = node.NodeID
                });
            }
            // The do-not-update box is shown only if at least one node came out Edited.
            chbNotUpdateAttributes.Visible = mergeManager.DNodesResult.Any(n => n.MergedStatus.Value.Equals(MergedStatus.Edited));
        }

        /// <summary>
        /// Draws the unsaved merge result through FillDiagramAction. It is run from the Shown
        /// handler under a wait screen.
        /// </summary>
        private void UpdateUIDiagram()
        {
            var mapData = MapController.GenerateMapData(oldMapConn.DataSourceName, default(Guid), mergeManager.DNodesResult, mergeManager.TopologyResult, mergeManager.VlanResult, mergeManager.DInterfacesResult);
            FillDiagramAction.Invoke(mapData, false, true, null);
        }

        /// <summary>
        /// Filters first by the status chosen in lbGroupBy, then by a case-sensitive substring
        /// match of the search text against name or IP address. Rows are hidden rather than
        /// removed, so their checkbox values survive a filter change. For example, Removed plus
        /// search "10.0" leaves only removed nodes whose name or address contains "10.0".
        /// </summary>
        private void ApplyFilters()
        {
            var filteredResult = new List<ScanResults>();
            switch (lbGroupBy.SelectedIndex)
            {
                case 0:
                    // Case 0 reuses the list itself, not a copy. That is harmless here because the
                    // list is only read.
                    filteredResult = lstScanResults;
                    break;
                case 1:
                    filteredResult = lstScanResults.Where(item => item.Status.Equals(MergedStatus.New)).ToList();
                    break;
                case 2:
                    filteredResult = lstScanResults.Where(item => item.Status.Equals(MergedStatus.Removed)).ToList();
                    break;
                case 3:
                    filteredResult = lstScanResults.Where(item => item.Status.Equals(MergedStatus.Updated)).ToList();
                    break;
                case 4:
                    filteredResult = lstScanResults.Where(item => item.Status.Equals(MergedStatus.Edited)).ToList();
                    break;
            }

            if (!string.IsNullOrEmpty(txtSearch.Text))
            {
                filteredResult = filteredResult.Where(i => i.Name.Contains(txtSearch.Text) || i.IpAddress.Contains(txtSearch.Text)).ToList();
            }

            foreach (DataGridViewRow row in gridResults.Rows)
            {
                // Rows are matched to entries by the node Id held in the name cell's Tag.
                row.Visible = filteredResult.Any(i => i.Id == (int)row.Cells[1].Tag);
            }
        }

        /// <summary>
        /// Rebuilds the grid with one row per entry and puts the node's role icon in the name cell.
        /// </summary>
        private void FillGrid()
        {
            gridResults.Rows.Clear();
            foreach (var node in lstScanResults)
            {
                // The node is looked up by the Id that FillData stored in the row; a node with no
                // role gets the generic node icon.
                var roles = mergeManager.DNodesResult.First(n => n.NodeID == node.Id).Roles.SortRoles();
                var row = GenerateRow(node);
                // The row is found again with IndexOf so the icon can be set on the cell held by
                // the grid.
                gridResults.Rows.Add(row);
                ((TextAndImageCell)gridResults.Rows[gridResults.Rows.IndexOf(row)].Cells[1]).Image = IconManager.Instance.GetIcon(roles, ImageHelper.XtraSmallIconSize);
            }
            // The header box starts checked only when Edited nodes are preselected, which matches
            // FillData's defaults.
            cbAll.Checked = !chbNotUpdateAttributes.Checked;
        }

        /// <summary>
        /// Column layout: 0 is the checkbox, whose Value is IsSelected and whose Tag is the status;
        /// 1 is the name, whose Tag is the Id; 2 is the address; 3 is the coloured status text.
        /// Other methods index cells by these positions.
        /// </summary>
        private DataGridViewRow GenerateRow(ScanResults item)
        {
            var row = new DataGridViewRow { Height = 30 };
            var chbCell = new CustomDataGridViewCheckBoxCell 
            { 
                Value = item.IsSelected,
                ToolTipText = MergeHelper.GetMergeActionDisplayName(item.Status),
                Tag = item.Status,
            };

            row.Cells.Add(chbCell);
            // Updated rows are read-only. FillNodesLists, SetCbAllStatus and both bulk toggles
            // skip them, and CellPainting draws their checkbox cell empty.
            chbCell.ReadOnly = item.Status.Equals(MergedStatus.Updated);
            var nameCell = new TextAndImageCell { Value = item.Name, Tag = item.Id };
            row.Cells.Add(nameCell);
            var ipCell = new DataGridViewTextBoxCell { Value = item.IpAddress };
            row.Cells.Add(ipCell);
            var resultCell = new DataGridViewTextBoxCell { Value = MergeHelper.GetStatusName(item.Status), Style = { BackColor = MergeHelper.GetStatusColor(item.Status) } };
            row.Cells.Add(resultCell);
            return row;
        }

        /// <summary>
        /// Asks for confirmation. On Yes, it cancels the merge, disposes both connections, reloads
        /// the map from the old file under a progress dialog and returns true so the close goes
        /// ahead. On No, it returns false and the form stays open.
        /// </summary>
        private bool CancelAction()
        {
            var result = MessageBox.Show(Resources.LSGUICODE_AK0_2, Resources.LSGUICODE_AK0_3, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            if (result == DialogResult.Yes)
            {
                mergeManager.CancelManualMergingResults();
                mergeManager = null;
                newMapConn.Dispose();
                oldMapConn.Dispose();

                var progressDialog = new ProgressDialog
                {
                    LabelText = Resources.LSGUICODE_VB0_36,
                    Text = Resources.LSGUICODE_MB0_4,
                    Action = waitDialog =>
                    {
                        var mapData = MapController.GenerateMapData(oldMapConn.DataSourceName, 1, false);
                        FillDiagramAction.Invoke(mapData, false, false, null);
                        Invoke(() =>
                        {
                            FillMapTreeAction(mapData, false);
                        });
                        waitDialog.Invoke(() => { waitDialog.DialogResult = DialogResult.OK; });
                    }
                };
                progressDialog.ShowDialog();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns checkbox states into action lists, covering hidden rows too and skipping read-only
        /// ones. Unchecked New goes to newNodesToRemove and unchecked Removed to
        /// notFoundNodesToAdd. Checked Removed goes to notFoundNodesToRemove, and checked Edited
        /// goes to editedNodesToUpdate. Checked New and unchecked Edited produce nothing.
        /// </summary>
        private void FillNodesLists(ICollection<DiscoveredNodeEntry> newNodesToRemove, ICollection<DiscoveredNodeEntry> notFoundNodesToAdd, ICollection<DiscoveredNodeEntry> notFoundNodesToRemove, ICollection<DiscoveredNodeEntry> editedNodesToUpdate)
        {
            for (int i = 0; i < gridResults.RowCount; i++)
            {
                if (!gridResults[0, i].ReadOnly)
                {
                    var result = mergeManager.DNodesResult.FirstOrDefault(n => n.NodeID == (int)(gridResults[1, i].Tag));
                    if (result != null)
                        if (!(bool)gridResults[0, i].Value)
                        {
                            if (result.MergedStatus.Equals(MergedStatus.New))
                                newNodesToRemove.Add(result);
                            if (result.MergedStatus.Equals(MergedStatus.Removed))
                                notFoundNodesToAdd.Add(result);
                        }
                        else
                        {
                            if (result.MergedStatus.Equals(MergedStatus.Removed))
                                notFoundNodesToRemove.Add(result);
                            if (result.MergedStatus.Equals(MergedStatus.Edited))
                            {
                                // Changes the node held in mergeManager.DNodesResult before
                                // SaveResults runs, so the save treats it as Updated.
                                result.MergedStatus = MergedStatus.Updated;
                                editedNodesToUpdate.Add(result);
                            }
                        }
                }
            }
        }

        /// <summary>
        /// The icon is a child of the grid, so its Location is in grid coordinates.
        /// </summary>
        private void InitializeZoomBtn()
        {
            zoomIcon = new PictureBox
            {
                Image = Resources.Zoom_Icon,
                Size = new Size(16, 16),
                BackColor = Color.Transparent
            };
            gridResults.Controls.Add(zoomIcon);
            zoomIcon.Hide();
        }

        /// <summary>
        /// Chooses the window icon by scan type and falls back to the "wizard" resource when the
        /// specific image is missing.
        /// </summary>
        private void GetIcon()
        {
            switch (scanType)
            {
                case ScanType.Rescan:
                    Icon = Icon.FromHandle(((Bitmap)(Resources.ResourceManager.GetObject("rescanThisNetwork") ?? Resources.ResourceManager.GetObject("wizard"))).GetHicon());
                    break;
                case ScanType.Scheduled:
                    Icon = Icon.FromHandle(((Bitmap)(Resources.ResourceManager.GetObject("ScheduledDiscovery") ?? Resources.ResourceManager.GetObject("wizard"))).GetHicon());
                    break;
                default:
                    Icon = Icon.FromHandle(((Bitmap)(Resources.ResourceManager.GetObject("newNetworkScan") ?? Resources.ResourceManager.GetObject("wizard"))).GetHicon());
                    break;
            }
        }

        /// <summary>
        /// Recomputes both header boxes from the editable rows. cbAll is checked only if every
        /// editable row is checked. chbNotUpdateAttributes is checked only if no editable Edited
        /// row is checked. One checked New row and one unchecked Edited row give false and true.
        /// With no rows, both become true.
        /// </summary>
        private void SetCbAllStatus()
        {
            bool isAllActive = true, isAllUnActive = true;
            for (int i = 0; i < gridResults.RowCount; i++)
            {
                if (!(bool)gridResults[0, i].Value && !gridResults[0, i].ReadOnly)
                    isAllActive = false;
                if ((bool)gridResults[0, i].Value && !gridResults[0, i].ReadOnly && gridResults[0, i].Tag.Equals(MergedStatus.Edited))
                    isAllUnActive = false;
                // Once both flags are false, no later row can change them.
                if (!isAllActive && !isAllUnActive)
                    break;
            }
            cbAll.Checked = isAllActive;
            chbNotUpdateAttributes.Checked = isAllUnActive;
        }

        /// <summary>
        /// Order matters: FillGrid creates the rows, SetDescription counts, and GroupByStatus
        /// applies the first filter. Only then are the rows sorted by the status column,
        /// descending.
        /// </summary>
        private void NetworkScanResultsLoad(object sender, EventArgs e)
        {
            FillGrid();
            SetDescription();
            GroupByStatus();
            gridResults.Sort(gridResults.Columns[3], ListSortDirection.Descending);
            cbAll.MouseClick += CheckBoxCheckedChanged;
            gridResults.Controls.Add(cbAll);

            // The designer set the checkbox TrueValue and FalseValue to "1" and "0". Switching
            // them to bool keeps the (bool) casts on cell values in the other handlers valid.
            gridResults.Columns[0].ValueType = typeof(bool);
            if (gridResults.Columns[0] is DataGridViewCheckBoxColumn column)
            {
                column.FalseValue = false;
                column.TrueValue = true;
            }
            foreach (var node in gridResults.Rows.OfType<DataGridViewRow>().Where(r => r.Selected))
            {
                node.Selected = false;
            }
        }

        /// <summary>
        /// Sets every visible, editable checkbox to the header's state, so the current filter
        /// limits the bulk change. EndEdit first commits any cell being edited so it is not left in
        /// edit mode with a stale value.
        /// </summary>
        private void CheckBoxCheckedChanged(object sender, EventArgs e)
        {
            gridResults.EndEdit();
            for (int i = 0; i < gridResults.RowCount; i++)
            {
                if (gridResults[0, i].Visible && !gridResults[0, i].ReadOnly)
                    gridResults[0, i].Value = cbAll.Checked;
            }
            // Checking all includes Edited rows, so the do-not-update box must show the opposite
            // state.
            chbNotUpdateAttributes.Checked = !cbAll.Checked;
        }

        /// <summary>
        /// Applies the do-not-update choice to visible, editable Edited rows only, then lets
        /// SetCbAllStatus bring the header box in line.
        /// </summary>
        private void ChbNotUpdateAttributesMouseClick(object sender, MouseEventArgs e)
        {
            gridResults.EndEdit();
            for (int i = 0; i < gridResults.RowCount; i++)
            {
                if (gridResults[0, i].Visible && !gridResults[0, i].ReadOnly && gridResults[0, i].Tag.Equals(MergedStatus.Edited))
                    gridResults[0, i].Value = !chbNotUpdateAttributes.Checked;
            }
            SetCbAllStatus();
        }

        /// <summary>
        /// EndEdit commits the clicked checkbox so SetCbAllStatus reads its new value. Row -1 is
        /// the header.
        /// </summary>
        private void GridResultsCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            gridResults.EndEdit();
            if (e.RowIndex >= 0 && e.ColumnIndex == 0)
            {
                SetCbAllStatus();
            }
        }

        private void GridResultsCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Draw an empty cell for readonly cells
            if (e.RowIndex >= 0 && e.ColumnIndex == 0 && gridResults.Rows[e.RowIndex].Cells[e.ColumnIndex].ReadOnly)
            {
                e.PaintBackground(e.ClipBounds, true);
                // Handled stops the default painting, so no checkbox glyph is drawn.
                e.Handled = true;
            }
        }

        private void LbGroupBySelectedIndexChanged(object sender, EventArgs e)
        {
            ApplyFilters();
        }

        private void OnDeactivatedSearch(object sender, EventArgs e)
        {
            gridResults.Focus();
        }

        /// <summary>
        /// The merge preview is drawn after the form is visible, with the wait screen centred on
        /// this form.
        /// </summary>
        private void NetworkScanResultsShown(object sender, EventArgs e)
        {
            var dialogVisualizer = new ProgressDialogVisualizer
            {
                ProgressDialogLabelText = Resources.LSGUICODE_VB0_36,
                ProgressDialogText = Resources.LSGUICODE_MB0_4,
                StartPosition = FormStartPosition.CenterScreen,
                Center = new Point(Location.X + Width / 2, Location.Y + Height / 2)
            };
            dialogVisualizer.ShowWaitScreen(UpdateUIDiagram);
        }

        /// <summary>
        /// Setting DialogResult closes a modal form, so FormClosing runs and CancelAction asks for
        /// confirmation.
        /// </summary>
        private void BtnCancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Collects the checkbox choices and applies removals or restores only when there are any.
        /// It then saves under a progress dialog, using the same first-argument rule as ShowDialog.
        /// Afterwards it clears diagram nodes for dropped new nodes and confirmed removed nodes,
        /// clears custom edges of refreshed Edited nodes, and reloads map data and tree.
        /// </summary>
        private void BtnSaveClick(object sender, EventArgs e)
        {
            var newNodesToRemove = new List<DiscoveredNodeEntry>();
            var notFoundNodesToAdd = new List<DiscoveredNodeEntry>();
            var notFoundNodesToRemove = new List<DiscoveredNodeEntry>();
            var editedNodesToUpdate = new List<DiscoveredNodeEntry>();
            FillNodesLists(newNodesToRemove, notFoundNodesToAdd, notFoundNodesToRemove, editedNodesToUpdate);
            if (newNodesToRemove.Count > 0 || notFoundNodesToAdd.Count > 0)
                mergeManager.ApplyManualMergingResults(newNodesToRemove, notFoundNodesToAdd);

            var profile = jobProfileDataAccessor.GetProfiles().First();
            var isOnce = string.IsNullOrEmpty(profile.CronExpresssion) && profile.Frequency == TimeSpan.Zero;

            var progressDialog = new ProgressDialog
            {
                LabelText = Resources.LSGUICODE_VB0_36,
                Text = Resources.LSGUICODE_MB0_4,
                Action = dialog =>
                {
                    mergeManager.SaveResults(isOnce || !scanType.Equals(ScanType.Rescan), false, false);
                    Invoke(() =>
                    {
                        newNodesToRemove.ForEach(node => DeleteSpecificNode(node.NodeID));
                        notFoundNodesToRemove.ForEach(node => DeleteSpecificNode(node.NodeID));
                        editedNodesToUpdate.ForEach(node => DeleteCustomEdges(node.NodeID));
                        var mapData = MapController.GenerateMapData(oldMapConn.DataSourceName, 1);
                        UpdateMapEntitiesDataAction(mapData);
                        AddMissingVlanLabels?.Invoke();
                        FillMapTreeAction.Invoke(mapData, false);
                    });
                    dialog.Invoke((MethodInvoker)(() => { dialog.DialogResult = DialogResult.OK; }));
                }
            };
            progressDialog.ShowDialog();
            // Runs after the progress dialog has closed, so the save has finished before the
            // connections are disposed.
            NotificationBarMessageRejection1Helper.RemoveProfileId(profile.Id.ToString());
            newMapConn.Dispose();
            oldMapConn.Dispose();
            DeleteNodeBackground();
            // OK lets FormClosing skip the cancel prompt.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Any close without OK, whether from the Cancel button or the title bar, goes through
        /// CancelAction. Declining there cancels the close.
        /// </summary>
        private void NetworkScanResultsFormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult != DialogResult.OK)
            {
                e.Cancel = !CancelAction();
            }
        }

        private void TxtSearchSearchTextChanged(object sender, EventArgs e)
        {
            ApplyFilters();
        }

        /// <summary>
        /// Highlights the hovered row and places the zoom icon 23 pixels left of the right edge of
        /// the name column, 6 pixels below the row top. With column widths 30 and 200, the icon
        /// sits at x = 207.
        /// </summary>
        private void GridResultsCellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                zoomIcon.Show();
                gridResults.RowsDefaultCellStyle.SelectionBackColor = Color.FromArgb(200, 223, 251);
                var row = gridResults.Rows[e.RowIndex];
                var rectangle = gridResults.GetRowDisplayRectangle(row.Index, false);
                var yLocation = rectangle.Location.Y + 6;
                var xLocation = gridResults.Columns[0].Width + gridResults.Columns[1].Width - 23;
                zoomIcon.Location = new Point(xLocation, yLocation);
                row.Selected = true;
            }
        }

        private void GridResultsCellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                zoomIcon.Hide();
                gridResults.Rows[e.RowIndex].Selected = false;
            }
        }

        /// <summary>
        /// A click on any cell of a data row, the checkbox included, asks the host to zoom to that
        /// node.
        /// </summary>
        private void GridResultsCellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;
            var row = gridResults.Rows[e.RowIndex];
            // Column 1's Tag holds the node Id set in GenerateRow.
            var nodeId = (int)row.Cells[1].Tag;
            ZoomOnNodeAction(nodeId);
        }

        /// <summary>
        /// Restores the white selection colour set at design time and clears any hover selection
        /// left on a row.
        /// </summary>
        private void GridResultsColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            gridResults.RowsDefaultCellStyle.SelectionBackColor = Color.White;
            foreach (var node in gridResults.Rows.OfType<DataGridViewRow>().Where(r => r.Selected))
            {
                node.Selected = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls, applies localized layout from the form's resources and wires every
        /// event handler. The do-not-update box starts checked here, but the constructor overwrites
        /// it right after.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(NetworkScanResults));
            var gridCellStyle = new DataGridViewCellStyle();
            var gridRowsCellStyle = new DataGridViewCellStyle();
            var selectCellStyle = new DataGridViewCellStyle();
            var nameCellStyle = new DataGridViewCellStyle();
            var addressCellStyle = new DataGridViewCellStyle();
            var statusCellStyle = new DataGridViewCellStyle();
            var imageColumnCellStyle = new DataGridViewCellStyle();
            var textColumn1CellStyle = new DataGridViewCellStyle();
            var textColumn2CellStyle = new DataGridViewCellStyle();
            lblFound = new Label();
            lblDescription = new Label();
            pnlData = new Panel();
            lbGroupBy = new ListBox();
            gridResults = new DataGridView();
            colSelect = new DataGridViewCheckBoxColumn();
            colName = new TextAndImageColumn();
            colAddress = new DataGridViewTextBoxColumn();
            colStatus = new DataGridViewTextBoxColumn();
            btnCancel = new Button();
            btnSave = new Button();
            textAndImageColumn1 = new TextAndImageColumn();
            dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            txtSearch = new SearchBox();
            flowLayoutPanel1 = new FlowLayoutPanel();
            chbNotUpdateAttributes = new CheckBox();
            pnlData.SuspendLayout();
            ((ISupportInitialize)gridResults).BeginInit();
            flowLayoutPanel1.SuspendLayout();
            SuspendLayout();

            resources.ApplyResources(lblFound, "lblFound");
            lblFound.ForeColor = Color.DarkBlue;
            lblFound.Name = "lblFound";

            resources.ApplyResources(lblDescription, "lblDescription");
            lblDescription.Name = "lblDescription";

            pnlData.BackColor = SystemColors.Control;
            pnlData.BorderStyle = BorderStyle.FixedSingle;
            pnlData.Controls.Add(lbGroupBy);
            pnlData.Controls.Add(gridResults);
            resources.ApplyResources(pnlData, "pnlData");
            pnlData.Name = "pnlData";

            resources.ApplyResources(lbGroupBy, "lbGroupBy");
            lbGroupBy.BorderStyle = BorderStyle.None;
            lbGroupBy.FormattingEnabled = true;
            lbGroupBy.Name = "lbGroupBy";
            lbGroupBy.SelectedIndexChanged += LbGroupBySelectedIndexChanged;

            gridResults.AllowUserToAddRows = false;
            gridResults.AllowUserToDeleteRows = false;
            gridResults.AllowUserToResizeColumns = false;
            gridResults.AllowUserToResizeRows = false;
            resources.ApplyResources(gridResults, "gridResults");
            gridResults.BackgroundColor = SystemColors.Window;
            gridResults.BorderStyle = BorderStyle.None;
            gridResults.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            gridResults.Columns.AddRange(colSelect, colName, colAddress, colStatus);
            gridResults.Cursor = Cursors.Hand;
            gridCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            gridCellStyle.BackColor = SystemColors.Window;
            gridCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 204);
            gridCellStyle.ForeColor = SystemColors.ControlText;
            gridCellStyle.Padding = new Padding(3, 0, 0, 0);
            gridCellStyle.SelectionBackColor = Color.WhiteSmoke;
            gridCellStyle.SelectionForeColor = SystemColors.ControlText;
            gridCellStyle.WrapMode = DataGridViewTriState.False;
            gridResults.DefaultCellStyle = gridCellStyle;
            gridResults.GridColor = SystemColors.Control;
            gridResults.MultiSelect = false;
            gridResults.Name = "gridResults";
            gridResults.RowHeadersVisible = false;
            gridRowsCellStyle.SelectionBackColor = Color.White;
            gridResults.RowsDefaultCellStyle = gridRowsCellStyle;
            gridResults.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            gridResults.CellClick += GridResultsCellClick;
            gridResults.CellContentClick += GridResultsCellContentClick;
            gridResults.CellMouseEnter += GridResultsCellMouseEnter;
            gridResults.CellMouseLeave += GridResultsCellMouseLeave;
            gridResults.CellPainting += GridResultsCellPainting;
            gridResults.ColumnHeaderMouseClick += GridResultsColumnHeaderMouseClick;

            colSelect.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            selectCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            selectCellStyle.NullValue = false;
            selectCellStyle.SelectionBackColor = Color.White;
            selectCellStyle.SelectionForeColor = Color.Black;
            colSelect.DefaultCellStyle = selectCellStyle;
            colSelect.FalseValue = "0";
            colSelect.Frozen = true;
            resources.ApplyResources(colSelect, "colSelect");
            colSelect.Name = "colSelect";
            colSelect.Resizable = DataGridViewTriState.False;
            colSelect.TrueValue = "1";

            colName.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            nameCellStyle.SelectionBackColor = Color.White;
            nameCellStyle.SelectionForeColor = Color.Black;
            colName.DefaultCellStyle = nameCellStyle;
            colName.Frozen = true;
            resources.ApplyResources(colName, "colName");
            colName.Image = null;
            colName.Name = "colName";
            colName.ReadOnly = true;
            colName.Resizable = DataGridViewTriState.True;

            colAddress.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            addressCellStyle.SelectionBackColor = Color.White;
            addressCellStyle.SelectionForeColor = Color.Black;
            colAddress.DefaultCellStyle = addressCellStyle;
            colAddress.Frozen = true;
            resources.ApplyResources(colAddress, "colAddress");
            colAddress.Name = "colAddress";
            colAddress.ReadOnly = true;
            colAddress.Resizable = DataGridViewTriState.False;

            colStatus.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            statusCellStyle.SelectionBackColor = Color.White;
            statusCellStyle.SelectionForeColor = Color.Black;
            colStatus.DefaultCellStyle = statusCellStyle;
            colStatus.Frozen = true;
            resources.ApplyResources(colStatus, "colStatus");
            colStatus.Name = "colStatus";
            colStatus.ReadOnly = true;
            colStatus.Resizable = DataGridViewTriState.False;

            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.Name = "btnCancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += BtnCancelClick;

            resources.ApplyResources(btnSave, "btnSave");
            btnSave.Name = "btnSave";
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += BtnSaveClick;

            textAndImageColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            imageColumnCellStyle.SelectionBackColor = Color.White;
            imageColumnCellStyle.SelectionForeColor = Color.Black;
            textAndImageColumn1.DefaultCellStyle = imageColumnCellStyle;
            resources.ApplyResources(textAndImageColumn1, "textAndImageColumn1");
            textAndImageColumn1.Image = null;
            textAndImageColumn1.Name = "textAndImageColumn1";
            textAndImageColumn1.ReadOnly = true;
            textAndImageColumn1.Resizable = DataGridViewTriState.True;

            dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            textColumn1CellStyle.SelectionBackColor = Color.White;
            textColumn1CellStyle.SelectionForeColor = Color.Black;
            dataGridViewTextBoxColumn1.DefaultCellStyle = textColumn1CellStyle;
            resources.ApplyResources(dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.ReadOnly = true;
            dataGridViewTextBoxColumn1.SortMode = DataGridViewColumnSortMode.Programmatic;

            dataGridViewTextBoxColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            textColumn2CellStyle.SelectionBackColor = Color.White;
            textColumn2CellStyle.SelectionForeColor = Color.Black;
            dataGridViewTextBoxColumn2.DefaultCellStyle = textColumn2CellStyle;
            resources.ApplyResources(dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            dataGridViewTextBoxColumn2.ReadOnly = true;
            dataGridViewTextBoxColumn2.SortMode = DataGridViewColumnSortMode.Programmatic;

            txtSearch.ActiveFont = new Font("Microsoft Sans Serif", 9F);
            txtSearch.ActiveForeColor = Color.Black;
            txtSearch.ActiveImage = Resources.close_inactive_icon;
            txtSearch.BackColor = SystemColors.Window;
            txtSearch.BorderStyle = BorderStyle.FixedSingle;
            txtSearch.InActiveFont = new Font("Microsoft Sans Serif", 9F, FontStyle.Italic);
            txtSearch.InActiveForeColor = Color.Gray;
            txtSearch.InActiveImage = Resources.Search_16x16;
            txtSearch.InActiveText = Resources.LSGUICODE_YP0_87;
            resources.ApplyResources(txtSearch, "txtSearch");
            txtSearch.Name = "txtSearch";
            txtSearch.DeactivatedSearch += OnDeactivatedSearch;
            txtSearch.SearchTextChanged += TxtSearchSearchTextChanged;

            flowLayoutPanel1.Controls.Add(btnCancel);
            flowLayoutPanel1.Controls.Add(btnSave);
            resources.ApplyResources(flowLayoutPanel1, "flowLayoutPanel1");
            flowLayoutPanel1.Name = "flowLayoutPanel1";

            resources.ApplyResources(chbNotUpdateAttributes, "chbNotUpdateAttributes");
            chbNotUpdateAttributes.Checked = true;
            chbNotUpdateAttributes.CheckState = CheckState.Checked;
            chbNotUpdateAttributes.Name = "chbNotUpdateAttributes";
            chbNotUpdateAttributes.UseVisualStyleBackColor = true;
            chbNotUpdateAttributes.MouseClick += ChbNotUpdateAttributesMouseClick;

            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Control;
            Controls.Add(chbNotUpdateAttributes);
            Controls.Add(flowLayoutPanel1);
            Controls.Add(txtSearch);
            Controls.Add(pnlData);
            Controls.Add(lblDescription);
            Controls.Add(lblFound);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "NetworkScanResults";
            ShowInTaskbar = false;
            FormClosing += NetworkScanResultsFormClosing;
            Load += NetworkScanResultsLoad;
            Shown += NetworkScanResultsShown;
            pnlData.ResumeLayout(false);
            ((ISupportInitialize)gridResults).EndInit();
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
