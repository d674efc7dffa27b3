using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Common;

namespace ValteMex.NTM.Client.MapFilesMapper
{
    /// <summary>
    /// Lists the scheduled discoveries whose map files are gone: each can be pointed at the map's
    /// new place or its link dropped; the links are saved when the dialog closes.
    /// </summary>
    public class MapFilesLinkResolver : Form
    {
        private readonly MapFilesChecker mapFilesChecker;
        private readonly ListView linksListView;

        public MapFilesLinkResolver(MapFilesChecker mapFilesChecker)
        {
            this.mapFilesChecker = mapFilesChecker;
            Text = "Scheduled discoveries of missing maps";
            StartPosition = FormStartPosition.CenterParent;
            Width = 600;
            Height = 300;

            linksListView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false };
            linksListView.Columns.Add("Map", 150);
            linksListView.Columns.Add("Path", 420);
            foreach (var link in mapFilesChecker.RemovedMapLinks)
            {
                linksListView.Items.Add(new ListViewItem(new[] { link.MapName, link.MapPath }) { Tag = link });
            }

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var closeButton = new Button { Text = "Close", DialogResult = DialogResult.OK };
            var removeButton = new Button { Text = "Remove link" };
            var locateButton = new Button { Text = "Locate map..." };
            removeButton.Click += RemoveButtonClick;
            locateButton.Click += LocateButtonClick;
            buttons.Controls.AddRange(new Control[] { closeButton, removeButton, locateButton });

            Controls.Add(linksListView);
            Controls.Add(buttons);
            AcceptButton = closeButton;
        }

        private ScheduledDiscoveryMapper SelectedLink
        {
            get { return linksListView.SelectedItems.Cast<ListViewItem>().Select(i => i.Tag as ScheduledDiscoveryMapper).FirstOrDefault(); }
        }

        private void LocateButtonClick(object sender, EventArgs e)
        {
            var link = SelectedLink;
            if (link == null)
            {
                return;
            }

            var ofd = new OpenFileDialog { Filter = Resources.LSGUICODE_IB0_59 + "|*" + DataSettings.MapFileExtension, FileName = Path.GetFileName(link.MapPath) };
            if (ofd.ShowDialog(this) == DialogResult.OK)
            {
                mapFilesChecker.ChangeLinkPath(link.MapPath, ofd.FileName);
                linksListView.SelectedItems[0].Remove();
            }
        }

        private void RemoveButtonClick(object sender, EventArgs e)
        {
            var link = SelectedLink;
            if (link != null)
            {
                mapFilesChecker.RemoveLinkByPath(link.MapPath);
                linksListView.SelectedItems[0].Remove();
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            mapFilesChecker.SaveData();
            base.OnFormClosed(e);
        }
    }
}
