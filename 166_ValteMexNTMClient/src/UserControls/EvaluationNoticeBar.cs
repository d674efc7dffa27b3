using System;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.UserControls
{
    /// <summary>The bar shown while the product runs as an evaluation, with a link to buy it.</summary>
    public class EvaluationNoticeBar : UserControl
    {
        private readonly LinkLabel _buyNow = new LinkLabel { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };

        public EvaluationNoticeBar()
        {
            Height = 24;
            Dock = DockStyle.Top;
            _buyNow.Text = "Buy now";
            Controls.Add(_buyNow);
            _buyNow.LinkClicked += (sender, args) => BuyNowClicked?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler BuyNowClicked;
    }
}
