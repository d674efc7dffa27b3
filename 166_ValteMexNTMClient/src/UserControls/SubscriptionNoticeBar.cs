using System.Windows.Forms;

namespace ValteMex.NTM.Client.UserControls
{
    /// <summary>The bar for subscription notices; the main window only places it.</summary>
    public class SubscriptionNoticeBar : UserControl
    {
        public SubscriptionNoticeBar()
        {
            Height = 24;
            Dock = DockStyle.Top;
            Visible = false;
        }
    }
}
