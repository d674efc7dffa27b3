/*
 * Code-behind for a navigation user control; it only loads its markup.
 */
using System.Windows.Controls;

namespace ValteMex.Orion.Installer.Controls
{
    public partial class LeftPaneNavigationControl : UserControl
    {
        public LeftPaneNavigationControl()
        {
            InitializeComponent();
        }
    }
}
