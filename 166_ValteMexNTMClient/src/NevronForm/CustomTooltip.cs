/*
 * Hosts any WinForms control as the sole content of an Infragistics tooltip and lets the tooltip
 * size itself to that control.
 */
using Infragistics.Win;
using System.Drawing;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.NevronForm
{
    public class CustomTooltip : Infragistics.Win.ToolTip
    {
        public Control InnerControl { get; private set; }
        public object Tag { set; get; }

        /// <summary>
        /// Creates tooltip that contains the given control
        /// </summary>
        public CustomTooltip(Control innerControl) : base(null)
        {
            BackColor = Color.Transparent;
            InnerControl = innerControl;
            InnerControl.Margin = new Padding(0);
            this.Control.Visible = false;
            // Clearing first leaves the passed control as the only child.
            this.Control.Controls.Clear();
            this.Control.Controls.Add(InnerControl);
            this.Control.AutoSize = true;
        }
    }
}
