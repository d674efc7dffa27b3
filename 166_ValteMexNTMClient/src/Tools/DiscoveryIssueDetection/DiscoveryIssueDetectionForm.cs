using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using ValteMex.NTM.Common;

namespace ValteMex.NTM.Client.Tools.DiscoveryIssueDetection
{
    /// <summary>
    /// Shows a discovery results file (discoveryResults XML): the discoveries it holds, and for the
    /// chosen one each node with the result and note of every step of its activity flow.
    /// </summary>
    public class DiscoveryIssueDetectionForm : Form
    {
        private readonly ListBox discoveriesListBox = new ListBox { Dock = DockStyle.Top, Height = 90 };
        private readonly ListView nodesListView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
        private readonly Button openButton = new Button { Text = "Open...", AutoSize = true };
        private readonly Button closeButton = new Button { Text = "Close", AutoSize = true, DialogResult = DialogResult.Cancel };
        private DiscoveryIssueDetectionData data = new DiscoveryIssueDetectionData();

        public DiscoveryIssueDetectionForm()
        {
            Text = "Discovery Log Utility";
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            ClientSize = new Size(720, 420);
            Padding = new Padding(8);
            foreach (var column in new[] { "Name", "IP", "Host name", "Pollers", "Step", "Result", "Note" })
            {
                nodesListView.Columns.Add(column, 100);
            }
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(closeButton);
            buttons.Controls.Add(openButton);
            Controls.Add(nodesListView);
            Controls.Add(discoveriesListBox);
            Controls.Add(buttons);
            CancelButton = closeButton;
            openButton.Click += OpenButtonClick;
            discoveriesListBox.SelectedIndexChanged += (s, e) => FillNodes();
        }

        private void OpenButtonClick(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = "Discovery results (*.xml)|*.xml|All files (*.*)|*.*", InitialDirectory = ConfigsLocationHolder.LogsFolderPath })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                try
                {
                    LoadResults(dialog.FileName);
                }
                catch (InvalidOperationException ex)
                {
                    MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Reads the file and lists its discoveries by start time and duration.
        /// </summary>
        public void LoadResults(string fileName)
        {
            using (var reader = File.OpenRead(fileName))
            {
                data = (DiscoveryIssueDetectionData)new XmlSerializer(typeof(DiscoveryIssueDetectionData)).Deserialize(reader);
            }
            discoveriesListBox.Items.Clear();
            foreach (var item in data.ResultItems)
            {
                discoveriesListBox.Items.Add(string.Format("{0} ({1})", item.DiscoveryStartTime, item.DiscoveryLastFor));
            }
            nodesListView.Items.Clear();
            if (discoveriesListBox.Items.Count > 0)
                discoveriesListBox.SelectedIndex = 0;
        }

        private void FillNodes()
        {
            nodesListView.Items.Clear();
            if (discoveriesListBox.SelectedIndex < 0)
                return;
            foreach (var node in data.ResultItems[discoveriesListBox.SelectedIndex].DiscoveryDetailsItems)
            {
                // One row per step of the node's activity flow: each step property has its
                // "...Comment" partner holding the note.
                var flow = node.ActivityFlow ?? new ActivityFlow();
                foreach (var property in typeof(ActivityFlow).GetProperties())
                {
                    if (property.Name.EndsWith("Comment", StringComparison.Ordinal))
                        continue;
                    var comment = typeof(ActivityFlow).GetProperty(property.Name + "Comment");
                    var item = new ListViewItem(new[]
                    {
                        node.Name, node.Ip, node.HostName, node.NodePollers, property.Name,
                        (string)property.GetValue(flow, null),
                        comment == null ? null : (string)comment.GetValue(flow, null)
                    });
                    nodesListView.Items.Add(item);
                }
            }
        }
    }
}
