/*
 * Modal window that InstallFailedPage opens when a checked link is unreachable. It shows the given
 * address in the DownloadUrl element and closes when cancel is clicked.
 */
namespace ValteMex.Orion.Installer.Pages
{
    using System;
    using System.Windows;

    using ValteMex.Orion.InstallerServices;

    /// <summary>
    /// Interaction logic for DownloadUnavailableDialog.xaml
    /// </summary>
    public partial class DownloadUnavailableDialog : Window
    {
        public DownloadUnavailableDialog(String urlAddress)
        {
            InitializeComponent();
            DownloadUrl.Text = urlAddress;
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
