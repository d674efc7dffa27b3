using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.Tools
{
    /// <summary>
    /// Lists the user's custom tools and lets them be added, changed (saved under the same name) and
    /// removed; each tool is a program path and a command line that may hold ${IP}, ${HOSTNAME} and
    /// ${COMMUNITY}.
    /// </summary>
    public class CustomToolCreator : Form
    {
        private readonly ListBox toolsListBox = new ListBox { Dock = DockStyle.Left, Width = 160 };
        private readonly TextBox nameTextBox = new TextBox { Dock = DockStyle.Top };
        private readonly TextBox pathTextBox = new TextBox { Dock = DockStyle.Top };
        private readonly TextBox commandTextBox = new TextBox { Dock = DockStyle.Top };
        private readonly Button browseButton = new Button { Text = "Browse...", AutoSize = true };
        private readonly Button saveButton = new Button { Text = "Save", AutoSize = true };
        private readonly Button removeButton = new Button { Text = "Remove", AutoSize = true };
        private readonly Button closeButton = new Button { Text = "Close", AutoSize = true, DialogResult = DialogResult.Cancel };

        public CustomToolCreator()
        {
            Text = "Custom Tools";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(520, 230);
            Padding = new Padding(8);

            var fields = new Panel { Dock = DockStyle.Fill, Padding = new Padding(8, 0, 0, 0) };
            fields.Controls.Add(new Label { Dock = DockStyle.Top, Height = 32, Text = "The command may use ${IP}, ${HOSTNAME} and ${COMMUNITY}." });
            fields.Controls.Add(commandTextBox);
            fields.Controls.Add(new Label { Dock = DockStyle.Top, Text = "Command line:", Height = 18 });
            fields.Controls.Add(browseButton);
            browseButton.Dock = DockStyle.Top;
            fields.Controls.Add(pathTextBox);
            fields.Controls.Add(new Label { Dock = DockStyle.Top, Text = "Program:", Height = 18 });
            fields.Controls.Add(nameTextBox);
            fields.Controls.Add(new Label { Dock = DockStyle.Top, Text = "Name:", Height = 18 });

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(closeButton);
            buttons.Controls.Add(removeButton);
            buttons.Controls.Add(saveButton);

            Controls.Add(fields);
            Controls.Add(toolsListBox);
            Controls.Add(buttons);
            CancelButton = closeButton;

            toolsListBox.SelectedIndexChanged += ToolsListBoxSelectedIndexChanged;
            nameTextBox.TextChanged += (s, e) => UpdateButtons();
            pathTextBox.TextChanged += (s, e) => UpdateButtons();
            browseButton.Click += BrowseButtonClick;
            saveButton.Click += SaveButtonClick;
            removeButton.Click += RemoveButtonClick;
            FillTools(null);
        }

        private void FillTools(string selectedName)
        {
            toolsListBox.Items.Clear();
            foreach (var name in CustomToolsManager.GetTools().Keys.OrderBy(n => n))
            {
                toolsListBox.Items.Add(name);
            }
            toolsListBox.SelectedItem = selectedName;
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            // A tool needs a name and a program; only a listed tool can be removed.
            saveButton.Enabled = !string.IsNullOrWhiteSpace(nameTextBox.Text) && !string.IsNullOrWhiteSpace(pathTextBox.Text);
            removeButton.Enabled = toolsListBox.SelectedItem != null;
        }

        private void ToolsListBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            var tool = toolsListBox.SelectedItem == null ? null : CustomToolsManager.GetTool((string)toolsListBox.SelectedItem);
            if (tool != null)
            {
                nameTextBox.Text = tool.Name;
                pathTextBox.Text = tool.Path;
                commandTextBox.Text = tool.Command;
            }
            UpdateButtons();
        }

        private void BrowseButtonClick(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = "Programs (*.exe)|*.exe|All files (*.*)|*.*" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    pathTextBox.Text = dialog.FileName;
                }
            }
        }

        private void SaveButtonClick(object sender, EventArgs e)
        {
            // A tool saved under an existing name replaces that tool.
            var definition = new CustomToolDefinition
            {
                Name = nameTextBox.Text.Trim(),
                Path = pathTextBox.Text.Trim(),
                Command = commandTextBox.Text.Trim()
            };
            CustomToolsManager.AddTool(definition);
            FillTools(definition.Name);
        }

        private void RemoveButtonClick(object sender, EventArgs e)
        {
            if (toolsListBox.SelectedItem == null)
                return;
            CustomToolsManager.RemoveTool((string)toolsListBox.SelectedItem);
            nameTextBox.Clear();
            pathTextBox.Clear();
            commandTextBox.Clear();
            FillTools(null);
        }
    }
}
