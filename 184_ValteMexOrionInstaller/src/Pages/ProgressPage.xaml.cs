/*
 * Installer progress page that reports its construction and each hyperlink click as usage events.
 * It opens the clicked link's absolute URI through UrlLauncher and marks the navigation handled so
 * the page itself does not navigate.
 */
using System;
using System.Windows.Controls;
using System.Windows.Navigation;
using ValteMex.OrionImprovement.Client;

namespace ValteMex.Orion.Installer.Pages
{
    public partial class ProgressPage : Page
    {
        public ProgressPage()
        {
            InitializeComponent();
            OipClient.Instance.Event("Orion Bootstrapper Application", "ProgressPage", "Constructor called");
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "ProgressPage", "User clicked link " + e.Uri);
            UrlLauncher.LaunchUrl(e.Uri.AbsoluteUri);
            e.Handled = true;
        }
    }
}
