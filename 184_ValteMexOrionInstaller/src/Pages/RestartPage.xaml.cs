/*
 * Installer restart page whose constructor loads its markup and then reports a usage event.
 */
using System.Windows.Controls;
using ValteMex.OrionImprovement.Client;

namespace ValteMex.Orion.Installer.Pages
{
    public partial class RestartPage : Page
    {
        public RestartPage()
        {
            InitializeComponent();
            OipClient.Instance.Event("Orion Bootstrapper Application", "RestartPage", "Constructor called");
        }
    }
}
