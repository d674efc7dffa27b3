using System.Drawing;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.NetworkScan
{
    /// <summary>
    /// Asked when a credential's name is already in the list: Retry renames the new credential,
    /// OK overwrites the existing one, Cancel keeps the list as it is.
    /// </summary>
    internal class SameNameDialog : Form
    {
        public SameNameDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(380, 100);
            Padding = new Padding(8);
            Text = "Credential name in use";
            var text = new Label { Dock = DockStyle.Fill, Text = "A credential with this name already exists." };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, AutoSize = true };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(new Button { Text = "Overwrite", DialogResult = DialogResult.OK, AutoSize = true });
            buttons.Controls.Add(new Button { Text = "Rename", DialogResult = DialogResult.Retry, AutoSize = true });
            Controls.Add(text);
            Controls.Add(buttons);
            CancelButton = cancel;
        }
    }
}
