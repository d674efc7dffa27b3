/*
 * Shows one report from a map database in a read-only grid, with column toggles, text search, CSV
 * export, printing and an option to limit rows to what a given MapData holds. The constructors
 * only read the job name and set the window title; the Load handler builds the report, adds
 * columns, binds ReportBase.DefaultDataView and then selects the unfiltered mode. Column
 * visibility lives in each DataTable column's "Visible" extended property, which the menu toggles,
 * VisibilityCheck and the grid all read. Search and sidebar filtering both go through FillDataGrid
 * and the hide/show passes, and EnsureColors re-stripes the rows left visible after each change.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Logging;
using ValteMex.NTM.BusinessLayer.Reports;
using ValteMex.NTM.BusinessLayer.Reports.Contracts;
using ValteMex.NTM.Client.CustomCells;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.IconsLayout;

using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.UserControls;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Enums.Merging;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.Net.ApplicationImprovementProgramLibrary;

namespace ValteMex.NTM.Client.Reports
{
    public sealed partial class ReportsForm : Form
    {
        private static readonly Log Log = new Log();

        private readonly string _reportType;
        private readonly string _mapPath;
        /// <summary>
        /// Nodes and edges used by the "apply sidebar filters" mode; when null, both row filters
        /// accept every row.
        /// </summary>
        private readonly MapData _mapData;
        /// <summary>
        /// Arguments forwarded to the report data provider in the Load handler; stays null when
        /// only the first constructor runs.
        /// </summary>
        private readonly object[] _reportParams;
        /// <summary>
        /// Assigned in the Load handler, so every member that reads it must run after the form has
        /// loaded.
        /// </summary>
        private ReportBase report;
        /// <summary>
        /// Rebuilt on each print or preview from the grid's state at that moment.
        /// </summary>
        private DataGridViewPrinter printer;

        public ReportsForm(string reportType, string mapPath, MapData mapData = null)
        {
            InitializeComponent();
            StatStorage.Write("NTM", "Report Generation Request", $"Report type: {reportType}");

            _reportType = reportType;
            _mapData = mapData;

            // Stays empty for the scheduled-discoveries provider report, whose title does not
            // include a job name.
            string jobName = string.Empty;
            if (!reportType.Equals(ScheduledDiscoveriesReportDataProvider.Name))
            {
                using(var connectionProvider = new SQLiteConnectionProvider(mapPath, string.Empty, ()=> CredentialsCache.Instance.GetMapPassword(mapPath)))
                {
                    var factory = new DirectDataAccessorsFactory();
                    factory.Initialize(new DefaultStorage(connectionProvider));

                    // Uses the first stored job profile as the job name; a map with no profiles
                    // gives "Unknown".
                    var profile = factory.GetDataAccessor<IJobProfileDataAccessor>().GetProfiles().FirstOrDefault();
                    jobName = profile == null ? "Unknown" : profile.Name;
                }
            }

            _mapPath = mapPath;

            // Sidebar filtering is offered only for map-based reports; both scheduled-discovery
            // report types disable the pair.
            applySidebarFiltersMenuItem.Enabled = _reportType != KnownReportTypes.ScheduledDiscoveryReport && _reportType != ScheduledDiscoveriesReportDataProvider.Name;
            notApplySidebarFiltersMenuItem.Enabled = _reportType != KnownReportTypes.ScheduledDiscoveryReport && _reportType != ScheduledDiscoveriesReportDataProvider.Name;

            var titlesByReportType = new Dictionary<string,string>
                                         {
                                             {KnownReportTypes.ScheduledDiscoveryReport, string.Format(Resources.LSGUICODE_AC0_5, jobName, Resources.LSGUICODE_VB0_27)},
                                             {KnownReportTypes.SwitchPortsRepot, string.Format(Resources.LSGUICODE_AC0_5, jobName, Resources.LSGUICODE_VB0_28)},
                                             {KnownReportTypes.KnownConnectionsReport, string.Format(Resources.LSGUICODE_AC0_5, jobName, Resources.LSGUICODE_VB0_29)},
                                             {KnownReportTypes.InventoryReport, string.Format(Resources.LSGUICODE_AC0_5, jobName, Resources.LSGUICODE_VB0_30)},
                                             {KnownReportTypes.SpanningTreeReport, string.Format(Resources.LSGUICODE_AC0_5, jobName, Resources.LSGUICODE_VB0_44)},
                                             {KnownReportTypes.SubnetsReport, string.Format(Resources.LSGUICODE_AC0_5, jobName, Resources.LSGUICODE_VB0_45)},
                                             {KnownReportTypes.ARPCahceReport, string.Format(Resources.LSGUICODE_AC0_5, jobName, Resources.LSGUICODE_VB0_46)},
                                             {ScheduledDiscoveriesReportDataProvider.Name, Resources.LSGUICODE_VB0_47}
                                         };
            // Known types format the shared title pattern with the job name and a per-type
            // resource; any other type falls back to a generic label in the same pattern, while
            // the scheduled-discoveries provider uses its own fixed title.
            Text = titlesByReportType.ContainsKey(reportType) ? titlesByReportType[reportType] : string.Format(Resources.LSGUICODE_AC0_5, jobName, Resources.LSGUICODE_VB0_31);
        }

        /// <summary>
        /// The cast to MapData makes the chained call choose the first constructor; without it a
        /// bare null argument could bind to either overload.
        /// </summary>
        public ReportsForm(string reportType, string mapPath,params object[] reportParams):this(reportType, mapPath, (MapData)null)
        {
            _reportParams = reportParams;
        }

        public List<DiscoveredNodeEntry> ExistingDiscoveredNodeEntries { get; set; }

        private void ReportsFormLoad(object sender, EventArgs e)
        {
            var progressDialogVisualizer = new ProgressDialogVisualizer
            {
                ProgressDialogText = Resources.LSGUICODE_VK0_1,
                ProgressDialogLabelText = Resources.LSGUICODE_VK0_2,
                StartPosition = FormStartPosition.CenterScreen
            };
            // Centres the wait dialog on this form rather than on the screen.
            progressDialogVisualizer.Center = new Point(Location.X + Width / 2, Location.Y + Height / 2);

            // The delegate given to ShowWaitScreen wraps its work in Invoke, so the database read
            // and all grid changes run on the form's UI thread, whichever thread calls it.
            progressDialogVisualizer.ShowWaitScreen(() => Invoke(new MethodInvoker(() =>
                {
                    using (var connectionProvider = new SQLiteConnectionProvider(_mapPath, string.Empty, ()=> CredentialsCache.Instance.GetMapPassword(_mapPath)))
                    {
                        // The callback builds only the scheduled-discoveries provider; any other
                        // type name that reaches it throws ArgumentException.
                        var reportDataFactory = new DefaultReportDataProviderFactory((type, access) =>
                        {
                            if(type == ScheduledDiscoveriesReportDataProvider.Name)
                            {
                                return new ScheduledDiscoveriesReportDataProvider();
                            }
                            throw new ArgumentException("Unknown report type");
                        });
                        var factory = new DirectDataAccessorsFactory();
                        StoreBase storage = new DefaultStorage(connectionProvider);
                        factory.Initialize(storage);
                        report = new ReportBase(reportDataFactory.GetReport(_reportType, factory, _reportParams));
                        // The report data is read while the connection is still open; the
                        // connection is disposed before any grid work starts.
                        report.GetReportData();
                    }

                    // Menu items and custom columns must exist before DataSource is set, so the
                    // bound data fills the columns AdjustGrid added.
                    FormMenuItems();
                    AdjustGrid();
                    reportGrid.DataSource = report.DefaultDataView;

                    // ReportProperties maps a data column name to a tuple whose Item1 is the
                    // display header; columns whose header matches a key get that display text.
                    foreach (var column in reportGrid.Columns.Cast<DataGridViewColumn>().Where(column => report.ReportProperties.ContainsKey(column.HeaderText)))
                    {
                        column.HeaderText = report.ReportProperties[column.HeaderText].Item1;
                    }

                    if (reportGrid.Rows.Count > 0 && reportGrid.Columns.Count > 0)
                    {
                        // Clears the selection that binding places on the first cell, so no row
                        // looks selected when the report opens.
                        reportGrid.Rows[0].Cells[0].Selected = false;
                    }
                    reportGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None; // Remove AutoSizeMode after data bind
                    SetImages();
                    VisibilityCheck();
                    toolStripClearSearch.Visible = false;
                    // Passing null event args is fine because the handler ignores them; since
                    // neither mode is checked yet, this selects the unfiltered mode and runs the
                    // first visibility and striping pass.
                    NotApplySidebarFiltersMenuItemClick(this, null);
                })));
        }

        private void SetupPrintingOptions()
        {
            printDocument.DocumentName = Text;
            printer = new DataGridViewPrinter(reportGrid, printDocument);
        }

        private void VisibilityCheck()
        {
            // Print and export are both enabled only when AllowedByLicense returns true; the print
            // button may be disabled again below.
            printToolStripDropDownButton.Enabled = toolStripDropDownButtonExport.Enabled = AllowedByLicense();

            // Relies on grid column i matching DataTable column i, and on every table column
            // carrying a bool "Visible" extended property; a missing entry fails the cast.
            for (int i = 0; i < reportGrid.Columns.Count; i++)
            {
                reportGrid.Columns[i].Visible = (bool)report.DefaultDataView.Table.Columns[i].ExtendedProperties["Visible"];
            }

            // Printing is also disabled when nothing would print: every column hidden, or no rows
            // at all.
            if (reportGrid.Columns.Cast<DataGridViewColumn>().All(c => !c.Visible) || reportGrid.Rows.Count == 0)
            {
                printToolStripDropDownButton.Enabled = false;
            }
        }

        private bool AllowedByLicense()
        {
            // With no licence at all the user is told so and the process exits with code 2.
            ILicenseDetail license = LicenseProvider.Instance.GetLicense();
            if (license == null)
            {
                MessageBox.Show(Resources.LSGUICODE_VB0_83,
                    Resources.LSGUICODE_VB0_82, MessageBoxButtons.OK, MessageBoxIcon.Information);
                Environment.Exit(2);
            }
            // True only when the licence type is neither Evaluation nor Commercial.
            return (license.LicenseType != LicenseType.Evaluation && license.LicenseType != LicenseType.Commercial);
        }

        private void FormMenuItems()
        {
            // Adds one checkable item per report property, skipping any key containing "Node Id";
            // each item's initial check mirrors the column's "Visible" flag.
            foreach (var property in report.ReportProperties.Where(p => !p.Key.Contains("Node Id")))
            {
                var toolStripMenu = new ToolStripMenuItem(property.Value.Item1)
                    {
                        CheckOnClick = true,
                        CheckState = (bool)report.DefaultDataView.Table.Columns[property.Key].ExtendedProperties["Visible"] ? CheckState.Checked : CheckState.Unchecked,
                        Name = $"{property.Key}ToolStripItem"
                    };
                // The lambda captures the loop's property, so each item toggles only its own
                // column; CheckOnClick keeps the check mark in step with the flag.
                toolStripMenu.Click += (sender, args) => TriggerVisibility(property.Key);
                displayColumnsMenyItem.DropDownItems.Add(toolStripMenu);
            }
        }

        private void TriggerVisibility(string key) 
        {
            // Flips the stored flag; the grid column only changes once VisibilityCheck copies the
            // flags onto the columns.
            report.DefaultDataView.Table.Columns[key].ExtendedProperties["Visible"] = !(bool)report.DefaultDataView.Table.Columns[key].ExtendedProperties["Visible"];
            VisibilityCheck();
        }

        private void SetImages()
        {
            // Only the scheduled discovery report has an entity-type column and an image column.
            if (_reportType != KnownReportTypes.ScheduledDiscoveryReport) { return; }

            foreach (DataGridViewRow row in reportGrid.Rows)
            {
                // Expects column 0 to hold I18nKeyValue<string> values whose Item1 is an entity
                // type, and column 1 cells to be TextAndImageCell; the icon is looked up by that
                // type at extra-small size.
                var entityType = ((row.Cells[0] as DataGridViewTextBoxCell).Value as I18nKeyValue<string>).Item1;
                (row.Cells[1] as TextAndImageCell).Image = IconManager.Instance.GetIcon(entityType,ImageHelper.XtraSmallIconSize);
            }
        }

        private void AdjustGrid()
        {
            // Only the scheduled discovery report gets hand-built columns; other reports rely on
            // the grid's own columns from binding.
            if (_reportType != KnownReportTypes.ScheduledDiscoveryReport) { return; }

            foreach (var property in report.ReportProperties)
            {
                // The "Node Name" property gets a text-and-image column so SetImages can draw an
                // icon beside the name; all other properties become plain text columns.
                if(property.Key.Equals("Node Name"))
                {
                    reportGrid.Columns.Add(new TextAndImageColumn()
                    {
                        AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                        DataPropertyName = property.Key,
                        HeaderText = property.Value.Item1,
                        Resizable = DataGridViewTriState.True,
                        DefaultCellStyle = new DataGridViewCellStyle() {SelectionBackColor = Color.White, SelectionForeColor = Color.Black}
                    });
                }
                else
                {
                    reportGrid.Columns.Add(new DataGridViewTextBoxColumn()
                    {
                        DataPropertyName = property.Key,
                        HeaderText = property.Value.Item1,
                        Resizable = DataGridViewTriState.True,
                        AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                        DefaultCellStyle = new DataGridViewCellStyle() {SelectionBackColor = Color.White, SelectionForeColor = Color.Black}
                    });
                }
            }
        }

        private void ReportGridDataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // Merge-status colouring applies only to the scheduled discovery report, whose column
            // 2 holds the status as text.
            if (_reportType != KnownReportTypes.ScheduledDiscoveryReport) { return; }

            foreach (DataGridViewRow row in reportGrid.Rows)
            {
                MergedStatus mergedStatus;
                // When the text does not parse, mergedStatus keeps the enum's default value and
                // gets that value's colour from the switch.
                Enum.TryParse(((string) row.Cells[2].Value), out mergedStatus);
                var backgroundColor = GetCellBackColorForMergingStatus(mergedStatus);
                row.Cells[2].Style.BackColor = backgroundColor;
                // Setting SelectionBackColor too keeps the status colour visible on the selected
                // row.
                row.Cells[2].Style.SelectionBackColor = backgroundColor;
            }
            reportGrid.Refresh();
        }

        private Color GetCellBackColorForMergingStatus(MergedStatus value)
        {
            switch (value)
            {
                case MergedStatus.Removed:
                    // Removed shows light red, Updated light yellow, and every other status
                    // white.
                    return Color.FromArgb(248, 205, 206);
                case MergedStatus.Updated:
                    return Color.FromArgb(251, 249, 207);
                case MergedStatus.Known:
                    return Color.White;
                default:
                    return Color.White;
            }
        }

        private void CloseBtnClick(object sender, EventArgs e)
        {
            Close();
        }

        private void ToCsvToolStripMenuItemClick(object sender, EventArgs e)
        {
            // The CSV text is taken from the grid before the dialog opens, so it reflects the grid
            // as it is at click time.
            var dataGridText = reportGrid.ToCsvString();

            var saveFileDialog = new SaveFileDialog
            {
                Filter = $"{Resources.LSGUICODE_AC0_1}|*.csv",
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                OverwritePrompt = true
            };
            
            // Cancelling the dialog writes nothing; OverwritePrompt asks before an existing file
            // is replaced.
            if (DialogResult.OK == saveFileDialog.ShowDialog())
            {
                try
                {
                    // Only IOException is caught and reported; on success a usage statistic is
                    // recorded.
                    File.WriteAllText(saveFileDialog.FileName, dataGridText, Encoding.UTF8);
                    StatStorage.Write("NTM", "Report Exported", "Report exported to CSV");
                }
                catch (IOException exception)
                {
                    Log.ErrorFormat("Failed to export to csv: {0}", exception);
                    MessageBox.Show(this, Resources.LSGUICODE_MB0_15, Resources.LSGUICODE_AC0_26, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void PrintToolStripMenuItemClick(object sender, EventArgs e)
        {
            // Rebuilds the printer first so the job reflects current columns, rows and window
            // title.
            SetupPrintingOptions();
            if (DialogResult.OK == printDialog.ShowDialog())
            {
                printDocument.Print();
            }
        }

        private void PrintPreviewToolStripMenuItemClick(object sender, EventArgs e)
        {
            // Any exception while building or showing the preview is reported in a message box.
            try
            {
                SetupPrintingOptions();
                printPreviewDialog.ShowDialog();
            }
            catch (Exception)
            {
                MessageBox.Show(Resources.LSGUICODE_VI0_4, Resources.LSGUICODE_VI0_5, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Maps the row's layer key to the numeric connection type stored on edges, e.g. "Layer 3"
        /// gives 2 and "Manual connection" gives 5; any other text throws ArgumentException.
        /// </summary>
        private int GetConnType(string layer)
        {
            if ( layer.Equals("Layer 2", StringComparison.InvariantCultureIgnoreCase) )
            {
                return 1;
            }
            if ( layer.Equals("Layer 3", StringComparison.InvariantCultureIgnoreCase) )
            {
                return 2;
            }
            if ( layer.Equals("Virtualization", StringComparison.CurrentCultureIgnoreCase) )
            {
                return 3;
            }
            if (layer.Equals("Network segment membership", StringComparison.CurrentCultureIgnoreCase))
            {
                return 4;
            }
            if (layer.Equals("Manual connection", StringComparison.CurrentCultureIgnoreCase))
            {
                return 5;
            }
            throw new ArgumentException("wrong layer");
        }

        private bool ReportsNodeIdFilter(int id)
        {
            // A row passes when no MapData was given or when its node id appears among the map's
            // nodes.
            return _mapData == null || _mapData.Nodes.Any(i => i.Id == id);
        }

        private bool ReportsEdgesFilter(EdgeData edge)
        {
            // Edges are matched with DataEquals, so a row passes when an edge with equal data
            // exists in the map.
            return _mapData == null || _mapData.Edges.Any(i => i.DataEquals(edge));
        }

        private void HideRowsForInvisibleEdges()
        {
            var progressDialogVisualizer = new ProgressDialogVisualizer
            {
                ProgressDialogText = Resources.LSGUICODE_VK0_1,
                ProgressDialogLabelText = Resources.LSGUICODE_VK0_2,
                StartPosition = FormStartPosition.CenterScreen
            };
            progressDialogVisualizer.Center = new Point(Location.X + Width / 2, Location.Y + Height / 2);

            progressDialogVisualizer.ShowWaitScreen(() => Invoke(new MethodInvoker(() =>
                {
                    // Suspending binding lets rows, including the current one, be hidden; WinForms
                    // refuses to hide the currency manager's current row while binding is active.
                    BindingContext[reportGrid.DataSource].SuspendBinding();

                    if (_reportType == KnownReportTypes.KnownConnectionsReport)
                    {
                        // Interfaces are loaded once and reused for every row, so each row's
                        // interface indexes can become interface ids.
                        using (var connectionProvider = new SQLiteConnectionProvider(_mapPath, ConfigurationManager.AppSettings["DBScriptLocation"], ()=> CredentialsCache.Instance.GetMapPassword(_mapPath)))
                        {
                            var factory = new DirectDataAccessorsFactory();
                            StoreBase storage = new DefaultStorage(connectionProvider);
                            factory.Initialize(storage);
                            var interfaces = factory.GetDataAccessor<IDiscoveredInterfacesDataAccessor>().GetAllInterfaces();

                            foreach (DataGridViewRow row in reportGrid.Rows)
                            {
                                row.Visible = ReportsEdgesFilter(CreateEdgeData(row, interfaces));
                            }
                        }
                    }
                    else
                    {
                        foreach (DataGridViewRow row in reportGrid.Rows)
                        {
                            // Non-connection reports filter on the "Node Id" cell, which each such
                            // report must provide as an int.
                            row.Visible = ReportsNodeIdFilter((int) row.Cells["Node Id"].Value);
                        }
                    }

                    BindingContext[reportGrid.DataSource].ResumeBinding();
                })));
        }

        private void ShowRowsWithInvisibleEdges()
        {
            var progressDialogVisualizer = new ProgressDialogVisualizer
            {
                ProgressDialogText = Resources.LSGUICODE_VK0_1,
                ProgressDialogLabelText = Resources.LSGUICODE_VK0_2,
                StartPosition = FormStartPosition.CenterScreen
            };
            progressDialogVisualizer.Center = new Point(Location.X + Width/2, Location.Y + Height/2);

            progressDialogVisualizer.ShowWaitScreen(() => Invoke(new MethodInvoker(() =>
                {
                    BindingContext[reportGrid.DataSource].SuspendBinding();
                    foreach (DataGridViewRow row in reportGrid.Rows)
                    {
                        // Resets every row to visible; no data is reloaded.
                        row.Visible = true;
                    }
                    BindingContext[reportGrid.DataSource].ResumeBinding();
                })));
        }

        private void ApplySidebarFiltersMenuItemClick(object sender, EventArgs e)
        {
            // The two sidebar items act as a pair of radio choices: the bullet image and check
            // move to the chosen one, and re-choosing the active one does nothing.
            if (applySidebarFiltersMenuItem.Checked) { return; }
            applySidebarFiltersMenuItem.Image = Resources.bullet;
            applySidebarFiltersMenuItem.Checked = true;
            notApplySidebarFiltersMenuItem.Checked = false;
            notApplySidebarFiltersMenuItem.Image = null;

            // Both scheduled-discovery report types keep the new checked state but skip filtering.
            if (_reportType == KnownReportTypes.ScheduledDiscoveryReport || _reportType == ScheduledDiscoveriesReportDataProvider.Name) { return; }

            HideRowsForInvisibleEdges();

            // Runs after the hide pass so print availability and stripes match the rows now
            // visible.
            VisibilityCheck();
            EnsureColors();
        }

        private EdgeData CreateEdgeData(DataGridViewRow row, IEnumerable<StoredDiscoveredInterface> interfaces)
        {
            // Rebuilds the edge shown in a known-connections row so it can be compared with the
            // map's edges; the named cells must exist in that report.
            var edge = new EdgeData
            {
                ConnectionType = GetConnType(((I18nKeyValue<string>)row.Cells["Layer"].Value).Item1),
                SourceNodeId = (int)row.Cells["Source Node Id"].Value,
                TargetNodeId = (int)row.Cells["Target Node Id"].Value,
                SourceInterfaceId = GetIfIndexById(interfaces, row.Cells["Source Interface Index"].Value.ToString(), (int)row.Cells["Source Node Id"].Value),
                TargetInterfaceId = GetIfIndexById(interfaces, row.Cells["Target Interface Index"].Value.ToString(), (int)row.Cells["Target Node Id"].Value),
                PortId = int.TryParse(row.Cells["Source Port"].Value.ToString(), out int res) ? res : null
            };
            return edge;
        }

        /// <summary>
        /// Turns an interface index into the stored interface's DiscoveredInterfaceId on the given
        /// node; e.g. index "3" on node 7 finds the interface with index 3 and node id 7.
        /// Non-numeric text or no match gives null.
        /// </summary>
        private int? GetIfIndexById(IEnumerable<StoredDiscoveredInterface> interfaces, string ifIndexStr, int nodeID) {
            if (!int.TryParse(ifIndexStr, out int ifIndex)) {
                return null;
            }
            StoredDiscoveredInterface iface = interfaces.FirstOrDefault(i => i.InterfaceIndex == ifIndex && i.DiscoveredNodeId == nodeID);
            return iface == null ? null : iface.DiscoveredInterfaceId;
        }

        private void ReportGridSorted(object sender, EventArgs e)
        {
            // Clearing the check first stops the handler's early return, so the hide pass runs
            // again over the newly sorted rows.
            if (applySidebarFiltersMenuItem.Checked)
            {
                applySidebarFiltersMenuItem.Checked = false;
                ApplySidebarFiltersMenuItemClick(sender, e);
            }
            // Sorting rebuilds the rows, so icons are set again.
            SetImages();
        }

        private void NotApplySidebarFiltersMenuItemClick(object sender, EventArgs e)
        {
            // Also reached from the Load handler with null args, which makes this the starting
            // mode.
            if (notApplySidebarFiltersMenuItem.Checked) { return; }
            notApplySidebarFiltersMenuItem.Image = Resources.bullet;
            notApplySidebarFiltersMenuItem.Checked = true;
            applySidebarFiltersMenuItem.Checked = false;
            applySidebarFiltersMenuItem.Image = null;

            ShowRowsWithInvisibleEdges();

            VisibilityCheck();
            EnsureColors();
        }

        private void EnsureColors()
        {
            // Stripes only rows left visible, so banding stays even after filtering; e.g. visible
            // rows at grid positions 0, 2 and 5 get grey, white, grey.
            var rows = reportGrid.Rows.Cast<DataGridViewRow>().Where(r => r.Visible).ToList();

            for (int i = 0; i < rows.Count; i++)
            {
                rows[i].DefaultCellStyle.BackColor = i % 2 == 0 ? Color.FromArgb(243, 243, 243) : Color.White;
            }
        }

        private void FillDataGrid(DataView view)
        {
            // Rebinding replaces the rows, so the active sidebar mode is applied again to the new
            // set; after load one of the two items is checked.
            reportGrid.DataSource = view;
            if (applySidebarFiltersMenuItem.Checked) HideRowsForInvisibleEdges();
            if (notApplySidebarFiltersMenuItem.Checked) ShowRowsWithInvisibleEdges();
        }

        private void ClearSearch()
        {
            toolStripClearSearch.Visible = false;
            toolStripSearchBox.Text = string.Empty;
            // Restores the full report view; the click handler re-stripes the rows afterwards.
            FillDataGrid(report.DefaultDataView);

            VisibilityCheck();
        }

        private void PerformSearch(string query)
        {
            // Blank or whitespace queries leave the current view unchanged and the clear button
            // hidden.
            if (string.IsNullOrWhiteSpace(query)) return;

            toolStripClearSearch.Visible = true;
            // Searches within the report's default view and binds the resulting filtered view.
            var view = report.DefaultDataView.FilterByValue(query);
            FillDataGrid(view);

            VisibilityCheck();
            EnsureColors();
        }

        private void ToolStripClearSearchClick(object sender, EventArgs e)
        {
            ClearSearch();
            EnsureColors();
        }

        private void ToolStripSearchClick(object sender, EventArgs e)
        {
            PerformSearch(toolStripSearchBox.Text);
        }

        private void ToolStripSearchBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the box searches the same way as the search button.
            if (e.KeyData == Keys.Return) PerformSearch(toolStripSearchBox.Text);
        }
    }
}
