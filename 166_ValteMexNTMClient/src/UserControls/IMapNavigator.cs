/*
 * Contract for a map navigator window. It can be shown with an optional owner, hidden or closed,
 * and takes a Nevron drawing view that can only be set. It also returns its viewport band and
 * updates the master view.
 */
using System.Windows.Forms;
using Nevron.Diagram.WinForm;

namespace ValteMex.NTM.Client.UserControls
{
    public interface IMapNavigator
    {
        bool IsAppCloosing { get; set; }

        NDrawingView DrawingView { set; }

        void ShowNavigator(IWin32Window owner = null);
        void HideNavigator();
        void CloseNavigator();
        NViewportBand GetViewportBand();
        void UpdateMasterView();

        Form NavigatorOwner { get; set; }
    }
}
