using System.Drawing;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.UserControls
{
    /// <summary>
    /// Asks for a map's new name, starting from its current one; OK is possible only with a
    /// non-blank name, which MapName returns trimmed.
    /// </summary>
    public class RenameMapDialog : Form
    {
        private readonly TextBox _name = new TextBox { Dock = DockStyle.Top };
        private readonly Button _ok = new Button { Text = "OK", DialogResult = DialogResult.OK, AutoSize = true };
        private readonly Button _cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, AutoSize = true };

        public RenameMapDialog(string currentName)
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(320, 80);
            Padding = new Padding(8);
            Text = currentName;
            _name.Text = currentName;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(_cancel);
            buttons.Controls.Add(_ok);
            Controls.Add(_name);
            Controls.Add(buttons);
            AcceptButton = _ok;
            CancelButton = _cancel;
            _name.TextChanged += (sender, args) => _ok.Enabled = MapName.Length > 0;
        }

        public string MapName
        {
            get { return _name.Text.Trim(); }
        }
    }
}
