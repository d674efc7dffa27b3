using System;
using System.Drawing;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.UserControls
{
    /// <summary>
    /// The map search box. Inactive, it shows its hint text and search image; typing makes it
    /// active and raises SearchTextChanged, and its close image (or Deactivate) empties it and
    /// raises DeactivatedSearch.
    /// </summary>
    public class SearchBox : UserControl
    {
        private readonly TextBox _text = new TextBox { BorderStyle = BorderStyle.None, Dock = DockStyle.Fill };
        private readonly PictureBox _image = new PictureBox { Dock = DockStyle.Right, Width = 20, SizeMode = PictureBoxSizeMode.CenterImage };
        private bool _isActive;
        private bool _updating;

        public SearchBox()
        {
            Height = 22;
            Controls.Add(_text);
            Controls.Add(_image);
            _text.GotFocus += (sender, args) => { if (!_isActive) Show(string.Empty, true); };
            _text.LostFocus += (sender, args) => { if (_text.Text.Length == 0) Deactivate(); };
            _text.TextChanged += TextTextChanged;
            _image.Click += (sender, args) => { if (_isActive) Deactivate(); };
        }

        public event EventHandler SearchTextChanged;

        public event EventHandler DeactivatedSearch;

        public Font ActiveFont { get; set; }

        public Color ActiveForeColor { get; set; }

        public Image ActiveImage { get; set; }

        public Font InActiveFont { get; set; }

        public Color InActiveForeColor { get; set; }

        public Image InActiveImage { get; set; }

        public string InActiveText { get; set; }

        public bool IsActive
        {
            get { return _isActive; }
        }

        /// <summary>The searched text; empty while the box is inactive.</summary>
        public override string Text
        {
            get { return _isActive ? _text.Text : string.Empty; }
            set { _text.Text = value; }
        }

        public void Deactivate()
        {
            var wasActive = _isActive;
            Show(InActiveText, false);
            if (wasActive && DeactivatedSearch != null)
            {
                DeactivatedSearch(this, EventArgs.Empty);
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            Show(InActiveText, false);
        }

        private void Show(string text, bool active)
        {
            _updating = true;
            _isActive = active;
            _text.Text = text ?? string.Empty;
            _text.Font = (active ? ActiveFont : InActiveFont) ?? Font;
            _text.ForeColor = active ? ActiveForeColor : InActiveForeColor;
            _image.Image = active ? ActiveImage : InActiveImage;
            _updating = false;
        }

        private void TextTextChanged(object sender, EventArgs e)
        {
            if (!_updating && _isActive && SearchTextChanged != null)
            {
                SearchTextChanged(this, EventArgs.Empty);
            }
        }
    }
}
