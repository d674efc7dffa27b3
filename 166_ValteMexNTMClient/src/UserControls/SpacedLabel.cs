/*
 * Draws multi-line text with a fixed extra gap of Spacing pixels between lines, and sizes itself
 * to fit. Setting Text splits it into lines and recomputes Width and Height. OnPaint draws the
 * stored lines one below another.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.UserControls
{
    public sealed class SpacedLabel : Control
    {
        public int Spacing { get; set; }

        private string[] parts = new string[0];

        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                // Drops carriage returns, then splits on newlines and removes empty lines, so
                // "A\r\n\r\nB" gives ["A","B"].
                parts = (value ?? string.Empty).Replace("\r", string.Empty).Split(new[] {'\n'}, StringSplitOptions.RemoveEmptyEntries);

                // Spacing should be set before Text, because the size is computed only here.
                SetControlSize();
            }
        }

        public SpacedLabel()
        {
            InitializeComponent();
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        private void SetControlSize()
        {
            if (parts.Length == 0)
            {
                Height = 0;
                return;
            }

            using (Graphics g = CreateGraphics())
            {
                // Every line uses the height of "X": with height 13, Spacing 4 and 2 lines, Height
                // is (13+4)*2 = 34.
                Height = (((int)g.MeasureString("X", Font).Height + Spacing) * parts.Length);
                // Width is the widest measured line.
                Width = parts.Max(p => (int) g.MeasureString(p, Font).Width);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            int h = (int)g.MeasureString("X", Font).Height;
            h += Spacing;
            using (Brush brush = new SolidBrush(ForeColor))
            {
                // Line i is drawn at y = i*h, one pixel in from the left edge.
                for (int i = 0; i < parts.Length; ++i)
                    g.DrawString(parts[i], Font, brush, 1, i * h);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;


        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // SpacedLabel
            // 
            Size = new Size(91, 19);
            ResumeLayout(false);
        }
    }
}
