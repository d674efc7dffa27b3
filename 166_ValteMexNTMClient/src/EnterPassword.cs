using System.Drawing;
using System.Windows.Forms;

namespace ValteMex.NTM.Client
{
    /// <summary>
    /// Asks for a map's password: a hint naming the map, a masked box, and the action and cancel
    /// buttons; OK returns the typed password.
    /// </summary>
    public class EnterPassword : Form
    {
        private readonly Label _hint = new Label { Dock = DockStyle.Top, Height = 40 };
        private readonly TextBox _password = new TextBox { Dock = DockStyle.Top, UseSystemPasswordChar = true };
        private readonly Button _action = new Button { DialogResult = DialogResult.OK, AutoSize = true };
        private readonly Button _cancel = new Button { DialogResult = DialogResult.Cancel, AutoSize = true };

        public EnterPassword(string title)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 120);
            Padding = new Padding(8);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(_cancel);
            buttons.Controls.Add(_action);
            Controls.Add(_password);
            Controls.Add(_hint);
            Controls.Add(buttons);
            AcceptButton = _action;
            CancelButton = _cancel;
        }

        public string Hint
        {
            get { return _hint.Text; }
            set { _hint.Text = value; }
        }

        public string ActionText
        {
            get { return _action.Text; }
            set { _action.Text = value; }
        }

        public string CancelText
        {
            get { return _cancel.Text; }
            set { _cancel.Text = value; }
        }

        public string Password
        {
            get { return _password.Text; }
        }

        protected override void OnShown(System.EventArgs e)
        {
            base.OnShown(e);
            _password.Clear();
            _password.Focus();
        }
    }
}
