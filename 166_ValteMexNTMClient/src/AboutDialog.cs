using System.Drawing;
using System.Windows.Forms;
using ValteMex.NTM.Client.Properties;

namespace ValteMex.NTM.Client
{
    /// <summary>The Help menu's About window: the product's name and version.</summary>
    public class AboutDialog : Form
    {
        public AboutDialog()
        {
            Text = Application.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 120);
            var picture = new PictureBox { Dock = DockStyle.Left, Width = 64, SizeMode = PictureBoxSizeMode.CenterImage, Image = Resources.AboutNTM };
            var text = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                Text = Application.ProductName + "\n" + Application.ProductVersion
            };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(text);
            Controls.Add(picture);
            Controls.Add(ok);
            AcceptButton = CancelButton = ok;
        }
    }
}
