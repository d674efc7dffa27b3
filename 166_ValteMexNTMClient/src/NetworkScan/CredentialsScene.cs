using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.MapModel.DiscoveryNetwork;
using ValteMex.NTM.MapModel.Interface;
using Resources = ValteMex.NTM.Client.Properties.Resources;

namespace ValteMex.NTM.Client.NetworkScan
{
    /// <summary>
    /// A credentials step of the discovery wizard (SNMP, WMI or VMware, by its controller and
    /// texts): the stored credentials on the left, the credentials this discovery uses on the
    /// right, buttons to add, edit, remove and copy the checked ones across, and to move a
    /// discovery credential up or down, since they are tried in order.
    /// </summary>
    internal class CredentialsScene : BaseScene, ISummarySupportable
    {
        private readonly ICredentialsSceneController _controller;
        private readonly ICredentialsSceneUiSettingsProvider _uiSettings;
        private readonly DataGridView _storedGrid = CreateGrid();
        private readonly DataGridView _discoveryGrid = CreateGrid();

        public CredentialsScene(ICredentialsSceneController controller, ICredentialsSceneUiSettingsProvider uiSettings)
        {
            _controller = controller;
            _uiSettings = uiSettings;
            SceneTitle = uiSettings.GetSceneTitle();
            StepName = uiSettings.GetStepName();
            Order = uiSettings.GetOrder();
            HeaderTittle = uiSettings.GetHeaderTitle();
            HeaderText = uiSettings.GetHeaderText();
            _controller.SetHelpLink(uiSettings.GetContextualHelpLinkData());

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 4, RowCount = 2 };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            var copyButtons = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Anchor = AnchorStyles.None };
            copyButtons.Controls.Add(CreateButton(">>", (s, e) => { _controller.CopyCredentialsToDiscoveryCredentials(); RefreshGrids(); }));
            copyButtons.Controls.Add(CreateButton("<<", (s, e) => { _controller.CopyCredentialsToStoreCredentials(); RefreshGrids(); }));

            var orderButtons = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Anchor = AnchorStyles.None };
            orderButtons.Controls.Add(CreateButton("\u25B2", (s, e) => MoveDiscoveryCredential(-1)));
            orderButtons.Controls.Add(CreateButton("\u25BC", (s, e) => MoveDiscoveryCredential(1)));

            var actions = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true };
            actions.Controls.Add(CreateButton(_uiSettings.GetCredentialsName(), (s, e) => { _controller.HandleAddRequest(); RefreshGrids(); }));
            actions.Controls.Add(CreateButton("...", (s, e) => EditCurrent()));
            actions.Controls.Add(CreateButton("X", (s, e) => RemoveCurrent()));
            var help = new LinkLabel { AutoSize = true, Text = _uiSettings.GetContextualHelpLinkText() };
            help.LinkClicked += (s, e) => Process.Start(_uiSettings.GetContextualHelpLinkData());
            actions.Controls.Add(new Label { AutoSize = true, Text = _uiSettings.GetContextualHelpText() });
            actions.Controls.Add(help);

            layout.Controls.Add(_storedGrid, 0, 0);
            layout.Controls.Add(copyButtons, 1, 0);
            layout.Controls.Add(_discoveryGrid, 2, 0);
            layout.Controls.Add(orderButtons, 3, 0);
            layout.Controls.Add(actions, 0, 1);
            layout.SetColumnSpan(actions, 4);
            Controls.Add(layout);

            _storedGrid.CellContentClick += (s, e) => CellContentClick(e, true);
            _discoveryGrid.CellContentClick += (s, e) => CellContentClick(e, false);
            _storedGrid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) Edit(e.RowIndex, true); };
            _discoveryGrid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) Edit(e.RowIndex, false); };
        }

        /// <summary>Loads the credential lists for the map being discovered.</summary>
        public override void InitScene(IInitDataForScene data)
        {
            _controller.ParentForm = FindForm();
            _controller.Initialize(data);
            _storedGrid.DataSource = _controller.StoredCredentialsSource;
            _discoveryGrid.DataSource = _controller.DiscoveryCredentialsSource;
        }

        /// <summary>Writes the chosen credentials into the discovery's job configuration.</summary>
        public override IDataToModify FillData(IDataToModify dataToModify)
        {
            var settings = dataToModify as DiscoverySettingsWizardAdapter;
            if (settings != null)
            {
                _controller.FillData(settings.JobConfiguration);
            }

            return dataToModify;
        }

        #region ISummarySupportable

        public List<Control[]> GetSummaryControls(DiscoverySettingsWizardAdapter data)
        {
            var padding = SummaryHelper.GetDefaultPadding();
            var names = _controller.GetCurrentCredentials().Where(c => c != null).Select(c => c.Name).ToList();
            return new List<Control[]>
            {
                new Control[]
                {
                    SummaryHelper.GetSimpleLabel(string.Format(Resources.LSGUICODE_MD0_1, SceneTitle), SummaryHelper.GetSceneNamePadding(), SummaryHelper.GetSceneNameFont()),
                    SummaryHelper.GetSimpleLabel(_uiSettings.GetCredentialsName(), padding),
                    SummaryHelper.GetSimpleLabel(string.Join(", ", names), padding)
                }
            };
        }

        public int ColumnCount
        {
            get { return 3; }
        }

        #endregion ISummarySupportable

        private static DataGridView CreateGrid()
        {
            var grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AutoGenerateColumns = false,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                RowHeadersVisible = false,
                ColumnHeadersVisible = false,
                MultiSelect = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                BackgroundColor = System.Drawing.SystemColors.Window,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            grid.Columns.Add(new DataGridViewCheckBoxColumn { DataPropertyName = "IsChecked", ReadOnly = true, Width = 24, AutoSizeMode = DataGridViewAutoSizeColumnMode.None });
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "CredentialName", ReadOnly = true });
            return grid;
        }

        private static Button CreateButton(string text, EventHandler click)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            return button;
        }

        private void CellContentClick(DataGridViewCellEventArgs e, bool isStored)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex == 0)
            {
                _controller.InvertItemCheck(e.RowIndex, isStored);
                RefreshGrids();
            }
        }

        private void EditCurrent()
        {
            if (_discoveryGrid.Focused && _discoveryGrid.CurrentRow != null)
            {
                Edit(_discoveryGrid.CurrentRow.Index, false);
            }
            else if (_storedGrid.CurrentRow != null)
            {
                Edit(_storedGrid.CurrentRow.Index, true);
            }
        }

        private void Edit(int index, bool isStored)
        {
            _controller.HandleEditRequest(index, isStored);
            RefreshGrids();
        }

        private void RemoveCurrent()
        {
            var isStored = !_discoveryGrid.Focused;
            var grid = isStored ? _storedGrid : _discoveryGrid;
            if (grid.CurrentRow != null)
            {
                _controller.RemoveCredentialFromList(grid.CurrentRow.Index, isStored);
                RefreshGrids();
            }
        }

        private void MoveDiscoveryCredential(int step)
        {
            var row = _discoveryGrid.CurrentRow;
            if (row == null)
            {
                return;
            }

            var target = row.Index + step;
            if (target < 0 || target >= _discoveryGrid.Rows.Count)
            {
                return;
            }

            _controller.Swap(row.Index, target);
            RefreshGrids();
            _discoveryGrid.CurrentCell = _discoveryGrid.Rows[target].Cells[1];
        }

        private void RefreshGrids()
        {
            if (_controller.StoredCredentialsSource != null)
            {
                _controller.StoredCredentialsSource.ResetBindings(false);
            }

            if (_controller.DiscoveryCredentialsSource != null)
            {
                _controller.DiscoveryCredentialsSource.ResetBindings(false);
            }
        }
    }
}
