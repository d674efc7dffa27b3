/*
 * Contract for a menu exposing its item collection and a settable tooltip.
 */
using System.Windows.Forms;

namespace ValteMex.NTM.Client.UserControls.ActiveButtons
{
    public interface IActiveMenu
    {        
        IActiveItems Items { get; }
        ToolTip ToolTip { get; set; }
    }
}
