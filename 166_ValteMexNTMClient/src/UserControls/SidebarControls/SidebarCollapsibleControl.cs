using System;
using System.Drawing;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.UserControls.SidebarControls
{
    /// <summary>
    /// A sidebar section: a header that collapses and expands the section, and a content panel the
    /// derived controls fill. Derived controls say how tall their content wants to be.
    /// </summary>
    public class SidebarCollapsibleControl : UserControl
    {
        protected readonly Panel headerPanel;
        protected readonly Label headerLabel;
        protected readonly Panel mainContentPanel;
        protected readonly TableLayoutPanel layoutPanel;
        private bool _isCollapsed;

        public SidebarCollapsibleControl()
        {
            headerLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, Font = new Font(Font, FontStyle.Bold) };
            headerPanel = new Panel { Dock = DockStyle.Fill, Height = 24, Margin = Padding.Empty };
            headerPanel.Controls.Add(headerLabel);
            mainContentPanel = new Panel { Dock = DockStyle.Fill, Margin = Padding.Empty };
            layoutPanel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 2 };
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            layoutPanel.Controls.Add(headerPanel, 0, 0);
            layoutPanel.Controls.Add(mainContentPanel, 0, 1);
            Controls.Add(layoutPanel);
            headerLabel.Click += (sender, args) => { if (IsCollapsed) Expand(); else Collapse(); };
            MinExpandedHeight = 100;
        }

        public event EventHandler Collapsed;

        public event EventHandler Expanded;

        public string HeaderText
        {
            get { return headerLabel.Text; }
            set { headerLabel.Text = value; }
        }

        public Color BorderColor { get; set; }

        public int MinExpandedHeight { get; set; }

        public bool Resizable { get; set; }

        /// <summary>While set, the section ignores map changes until the map is drawn again.</summary>
        public bool IsSuspended { get; set; }

        public bool IsCollapsed
        {
            get { return _isCollapsed; }
            set { _isCollapsed = value; }
        }

        public void Expand()
        {
            _isCollapsed = false;
            mainContentPanel.Visible = true;
            Height = Math.Max(MinExpandedHeight, GetRequiredHeight());
            Expanded?.Invoke(this, EventArgs.Empty);
        }

        public void Collapse()
        {
            _isCollapsed = true;
            mainContentPanel.Visible = false;
            Height = headerPanel.Height;
            Collapsed?.Invoke(this, EventArgs.Empty);
        }

        public virtual int GetRequiredHeight()
        {
            return MinExpandedHeight;
        }

        public virtual void UpdateHeight()
        {
            if (!IsCollapsed)
            {
                Height = Math.Max(MinExpandedHeight, GetRequiredHeight());
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var pen = new Pen(BorderColor))
            {
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }
    }
}
