using System.Drawing;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.NetworkScan
{
    /// <summary>
    /// Asked before a scan's results are merged into an existing map: back the map up first or
    /// only update it, and whether the nodes' custom properties are left as they are. Closing the
    /// window without OK leaves MapAction at None.
    /// </summary>
    public class NetworkScanMapActionDialog : Form
    {
        private readonly RadioButton _backupAndUpdate = new RadioButton { AutoSize = true, Checked = true, Text = "Back up the map, then update it" };
        private readonly RadioButton _updateOnly = new RadioButton { AutoSize = true, Text = "Update the map only" };
        private readonly CheckBox _dontUpdateCustomProps = new CheckBox { AutoSize = true, Text = "Keep the nodes' custom properties" };

        public NetworkScanMapActionDialog(string profileName)
        {
            Text = profileName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 150);
            var options = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(8) };
            options.Controls.Add(_backupAndUpdate);
            options.Controls.Add(_updateOnly);
            options.Controls.Add(_dontUpdateCustomProps);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, AutoSize = true };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, AutoSize = true };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(options);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public MapActionResult MapAction
        {
            get
            {
                if (DialogResult != DialogResult.OK)
                {
                    return MapActionResult.None;
                }

                return _backupAndUpdate.Checked ? MapActionResult.BackupAndUpdate : MapActionResult.UpdateOnly;
            }
        }

        public bool DontUpdateCustomProps
        {
            get { return _dontUpdateCustomProps.Checked; }
        }
    }
}
