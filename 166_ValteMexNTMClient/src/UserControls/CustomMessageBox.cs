using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.UserControls
{
    /// <summary>
    /// The program's message window: an image, a header, a description, an optional link after
    /// its lead-in text, and its buttons. A Simple box has one Close button; a Dialog box has OK
    /// and Close. The first button runs OnCloseAction when one is set.
    /// </summary>
    internal class CustomMessageBox : Form
    {
        private readonly PictureBox _image = new PictureBox { Dock = DockStyle.Left, Width = 48, SizeMode = PictureBoxSizeMode.CenterImage };
        private readonly Label _header = new Label { Dock = DockStyle.Top, Height = 28, Font = new Font(SystemFonts.MessageBoxFont, FontStyle.Bold) };
        private readonly Label _description = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 60 };
        private readonly Label _preLink = new Label { AutoSize = true };
        private readonly LinkLabel _link = new LinkLabel { AutoSize = true };
        private readonly Panel _logPanel = new Panel { Dock = DockStyle.Top, Height = 24, Visible = false };
        private readonly Button _ok = new Button { AutoSize = true };
        private readonly Button _close = new Button { AutoSize = true };
        private readonly BoxType _boxType;

        public CustomMessageBox()
            : this(BoxType.Dialog)
        {
        }

        public CustomMessageBox(BoxType boxType)
        {
            _boxType = boxType;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 170);

            var linkRow = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 24 };
            linkRow.Controls.Add(_preLink);
            linkRow.Controls.Add(_link);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(_close);
            if (boxType == BoxType.Dialog)
            {
                buttons.Controls.Add(_ok);
            }

            var text = new Panel { Dock = DockStyle.Fill, Padding = new Padding(8) };
            text.Controls.Add(_logPanel);
            text.Controls.Add(linkRow);
            text.Controls.Add(_description);
            text.Controls.Add(_header);
            Controls.Add(text);
            Controls.Add(_image);
            Controls.Add(buttons);

            _link.LinkClicked += (sender, args) => { if (!string.IsNullOrEmpty(Link)) Process.Start(Link); };
            _ok.Click += (sender, args) => Finish(DialogResult.OK, true);
            _close.Click += (sender, args) => Finish(DialogResult.Cancel, _boxType == BoxType.Simple);
            AcceptButton = boxType == BoxType.Dialog ? _ok : _close;
            CancelButton = _close;
        }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public string HeaderText
        {
            get { return _header.Text; }
            set { _header.Text = value; }
        }

        public Image Image
        {
            get { return _image.Image; }
            set { _image.Image = value; }
        }

        public string Description
        {
            get { return _description.Text; }
            set { _description.Text = value; }
        }

        public string PreLinkText
        {
            get { return _preLink.Text; }
            set { _preLink.Text = value; }
        }

        public string LinkText
        {
            get { return _link.Text; }
            set { _link.Text = value; }
        }

        public string Link { get; set; }

        public string DlgBtnOkText
        {
            get { return _ok.Text; }
            set { _ok.Text = value; }
        }

        public string DlgBtnCloseText
        {
            get { return _close.Text; }
            set { _close.Text = value; }
        }

        /// <summary>The Close button's text; in a Dialog box it is the cancelling button.</summary>
        public string DlgBtnCancelText
        {
            get { return _close.Text; }
            set { _close.Text = value; }
        }

        public bool LogPanelVisible
        {
            get { return _logPanel.Visible; }
            set { _logPanel.Visible = value; }
        }

        /// <summary>Runs when the box's first button is pressed, before the box closes.</summary>
        public Action OnCloseAction { get; set; }

        private void Finish(DialogResult result, bool runAction)
        {
            DialogResult = result;
            if (runAction && OnCloseAction != null)
            {
                OnCloseAction();
            }

            Close();
        }
    }
}
