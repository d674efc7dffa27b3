using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Nevron.Diagram.WinForm;

namespace ValteMex.NTM.Client.UserControls.SidebarControls
{
    /// <summary>
    /// The main window's sidebar: its collapsible sections stacked from the top, and, when the map
    /// navigator is docked here, the navigator's pan-and-zoom preview at the bottom.
    /// </summary>
    public class Sidebar : Panel, IMapNavigator
    {
        private readonly NPanAndZoomControl _navigator = new NPanAndZoomControl { Dock = DockStyle.Bottom, Height = 150, Visible = false };

        public Sidebar()
        {
            AutoScroll = true;
            Controls.Add(_navigator);
        }

        public IEnumerable<SidebarCollapsibleControl> CollapsibleControls
        {
            get { return Controls.OfType<SidebarCollapsibleControl>().ToList(); }
        }

        public bool IsNavigatorVisible
        {
            get { return _navigator.Visible; }
        }

        public bool IsAppCloosing { get; set; }

        public NDrawingView DrawingView
        {
            set { _navigator.MasterView = value; }
        }

        public Form NavigatorOwner { get; set; }

        public void CollapseAll()
        {
            foreach (var control in CollapsibleControls)
            {
                control.Collapse();
            }
        }

        public void ShowNavigator(IWin32Window owner = null)
        {
            _navigator.Visible = true;
            Visible = true;
        }

        public void HideNavigator()
        {
            _navigator.Visible = false;
        }

        public void CloseNavigator()
        {
            HideNavigator();
        }

        public NViewportBand GetViewportBand()
        {
            return _navigator.ViewportPreview.Band;
        }

        public void UpdateMasterView()
        {
            _navigator.UpdateMasterView();
        }
    }
}
