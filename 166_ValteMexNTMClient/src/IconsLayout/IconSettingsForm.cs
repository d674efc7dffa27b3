using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ValteMex.NTM.Client.IconsLayout.Contracts;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.IconsLayout
{
    /// <summary>
    /// Edits the icon rules (a rule's value and its image file): all rules, or only those that match
    /// the given node. OK writes the rules to the icons configuration file and tells the maps.
    /// </summary>
    public class IconSettingsForm : Form
    {
        private readonly IconManager iconManager;
        private readonly string configFilePath;
        private readonly DataGridView rulesGrid = new DataGridView
        {
            Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false, RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };
        private readonly Button imageButton = new Button { Text = "Image...", AutoSize = true };
        private readonly Button okButton = new Button { Text = "OK", AutoSize = true };
        private readonly Button cancelButton = new Button { Text = "Cancel", AutoSize = true, DialogResult = DialogResult.Cancel };

        public IconSettingsForm(IconManager iconManager, string configFilePath)
            : this(iconManager, configFilePath, null)
        {
        }

        public IconSettingsForm(IconManager iconManager, string configFilePath, NodeData nodeData)
        {
            this.iconManager = iconManager;
            this.configFilePath = configFilePath;

            Text = "Icon Settings";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(520, 340);
            Padding = new Padding(8);
            rulesGrid.Columns.Add("Name", "Rule");
            rulesGrid.Columns.Add("Value", "Value");
            rulesGrid.Columns.Add("FileName", "Image file");
            rulesGrid.Columns[0].ReadOnly = true;
            // For a node only the rules that match it are offered.
            foreach (var rule in iconManager.Rules.Where(r => nodeData == null || r.IsValid(nodeData)))
            {
                var index = rulesGrid.Rows.Add(rule.Name, rule.Value, rule.FileName);
                rulesGrid.Rows[index].Tag = rule;
            }
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            buttons.Controls.Add(imageButton);
            Controls.Add(rulesGrid);
            Controls.Add(buttons);
            CancelButton = cancelButton;
            imageButton.Click += ImageButtonClick;
            okButton.Click += OkButtonClick;
        }

        private void ImageButtonClick(object sender, EventArgs e)
        {
            // Image files are named relative to the icons folder.
            if (rulesGrid.CurrentRow == null)
                return;
            using (var dialog = new OpenFileDialog { Filter = "Images (*.png;*.ico;*.bmp;*.gif;*.jpg)|*.png;*.ico;*.bmp;*.gif;*.jpg|All files (*.*)|*.*", InitialDirectory = Common.ConfigsLocationHolder.IconsFolderPath })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    rulesGrid.CurrentRow.Cells["FileName"].Value = Path.GetFileName(dialog.FileName);
                }
            }
        }

        private void OkButtonClick(object sender, EventArgs e)
        {
            rulesGrid.EndEdit();
            foreach (DataGridViewRow row in rulesGrid.Rows)
            {
                var rule = (IIconRule)row.Tag;
                rule.Value = (string)row.Cells["Value"].Value ?? string.Empty;
                rule.FileName = (string)row.Cells["FileName"].Value ?? string.Empty;
            }
            if (!iconManager.SaveConfiguration(configFilePath))
            {
                MessageBox.Show(this, "The icon settings could not be saved.", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            iconManager.RaiseIconRuleChanged(new IconRuleChangedEventArgs(iconManager.Rules));
            DialogResult = DialogResult.OK;
        }
    }
}
