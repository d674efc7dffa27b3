using System.Windows.Forms;

namespace ValteMex.NTM.Client.UserControls
{
    /// <summary>
    /// A header link that shows or hides the body text under it.
    /// </summary>
    public class CustomExpander : UserControl
    {
        private readonly LinkLabel _header = new LinkLabel { Dock = DockStyle.Top, AutoSize = true };
        private readonly Label _body = new Label { Dock = DockStyle.Top, AutoSize = true, Visible = false };

        public CustomExpander()
        {
            AutoSize = true;
            Controls.Add(_body);
            Controls.Add(_header);
            _header.LinkClicked += (sender, args) => _body.Visible = !_body.Visible;
        }

        public string Header
        {
            get { return _header.Text; }
            set { _header.Text = value; }
        }

        public string Body
        {
            get { return _body.Text; }
            set { _body.Text = value; }
        }
    }
}
