using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Storages;

namespace ValteMex.NTM.Client.CustomProperties
{
    /// <summary>
    /// Edits the custom property definitions (name and type) of the open map: add, rename or retype,
    /// and remove. Each stored change raises CustomPropertiesUpdated.
    /// </summary>
    public class CustomPropertiesEditor : Form
    {
        private readonly ICustomPropertiesDataAccessor accessor;
        private readonly ListView definitionsListView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
        private readonly TextBox nameTextBox = new TextBox { Width = 180 };
        private readonly ComboBox typeComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };
        private readonly Button addButton = new Button { Text = "Add", AutoSize = true };
        private readonly Button saveButton = new Button { Text = "Save", AutoSize = true };
        private readonly Button removeButton = new Button { Text = "Remove", AutoSize = true };
        private readonly Button closeButton = new Button { Text = "Close", AutoSize = true, DialogResult = DialogResult.Cancel };

        public event EventHandler CustomPropertiesUpdated;

        public CustomPropertiesEditor(ConnectionProviderBase connectionProvider)
        {
            var factory = new DirectDataAccessorsFactory();
            factory.Initialize(new DefaultStorage(connectionProvider));
            accessor = factory.GetDataAccessor<ICustomPropertiesDataAccessor>();

            Text = "Custom Properties";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(460, 300);
            Padding = new Padding(8);

            definitionsListView.Columns.Add("Name", 250);
            definitionsListView.Columns.Add("Type", 150);
            // Keys are the type names; the shown text comes from the resources, else the name.
            typeComboBox.DisplayMember = "Value";
            typeComboBox.ValueMember = "Key";
            typeComboBox.DataSource = UIHelper.GetCPTypeNames().Select(p => new { p.Key, Value = p.Value ?? p.Key }).ToList();

            var editPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32 };
            editPanel.Controls.Add(nameTextBox);
            editPanel.Controls.Add(typeComboBox);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(closeButton);
            buttons.Controls.Add(removeButton);
            buttons.Controls.Add(saveButton);
            buttons.Controls.Add(addButton);
            Controls.Add(definitionsListView);
            Controls.Add(editPanel);
            Controls.Add(buttons);
            CancelButton = closeButton;

            definitionsListView.SelectedIndexChanged += DefinitionsSelectedIndexChanged;
            nameTextBox.TextChanged += (s, e) => UpdateButtons();
            addButton.Click += (s, e) => Store(null);
            saveButton.Click += (s, e) => Store(SelectedId);
            removeButton.Click += RemoveButtonClick;
            FillDefinitions();
        }

        private int? SelectedId
        {
            get { return definitionsListView.SelectedItems.Count == 0 ? null : (int)definitionsListView.SelectedItems[0].Tag; }
        }

        private void FillDefinitions()
        {
            definitionsListView.Items.Clear();
            foreach (var definition in accessor.GetAllCustomPropertyDefinitions().OrderBy(d => d.Value.Item1))
            {
                var item = new ListViewItem(definition.Value.Item1) { Tag = definition.Key };
                item.SubItems.Add(UIHelper.GetCPTypeName(definition.Value.Item2.ToString()) ?? definition.Value.Item2.ToString());
                definitionsListView.Items.Add(item);
            }
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            var hasName = !string.IsNullOrWhiteSpace(nameTextBox.Text);
            addButton.Enabled = hasName;
            saveButton.Enabled = removeButton.Enabled = SelectedId != null;
            saveButton.Enabled &= hasName;
        }

        private void DefinitionsSelectedIndexChanged(object sender, EventArgs e)
        {
            var id = SelectedId;
            if (id != null)
            {
                var definition = accessor.GetAllCustomPropertyDefinitions()[id.Value];
                nameTextBox.Text = definition.Item1;
                typeComboBox.SelectedValue = definition.Item2.ToString();
            }
            UpdateButtons();
        }

        private void Store(int? definitionId)
        {
            // A new definition gives every node the type's default value; a changed type replaces
            // the values with defaults, a rename keeps them.
            var type = (CustomPropertyType)Enum.Parse(typeof(CustomPropertyType), (string)typeComboBox.SelectedValue);
            try
            {
                accessor.StoreDefinition(definitionId, nameTextBox.Text.Trim(), type);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            FillDefinitions();
            OnCustomPropertiesUpdated();
        }

        private void RemoveButtonClick(object sender, EventArgs e)
        {
            if (SelectedId == null)
                return;
            var name = definitionsListView.SelectedItems[0].Text;
            if (MessageBox.Show(this, string.Format("Remove the custom property '{0}' and its values from all nodes?", name), Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            accessor.RemoveCustomProperties(name);
            nameTextBox.Clear();
            FillDefinitions();
            OnCustomPropertiesUpdated();
        }

        private void OnCustomPropertiesUpdated()
        {
            var handler = CustomPropertiesUpdated;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
