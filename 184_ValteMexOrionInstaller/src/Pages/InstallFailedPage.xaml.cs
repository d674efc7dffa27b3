/*
 * Code-behind for an installer page that logs usage events through OipClient and handles two kinds
 * of hyperlinks. Plain links open through Process.Start. Checked links first send an HTTP HEAD
 * request to the address. If the request succeeds, the link opens through UrlLauncher; if not,
 * DownloadUnavailableDialog shows the address.
 */
namespace ValteMex.Orion.Installer.Pages
{
    using System;
    using System.Diagnostics;
    using System.Net;
    using System.Windows.Navigation;
    using OrionImprovement;
    using ValteMex.OrionImprovement.Client;

    using ValteMex.Orion.Installer.Configuration;
    using ValteMex.Orion.InstallerServices;

    /// <summary>
    /// Interaction logic for InstallFailedPage.xaml
    /// </summary>
    public partial class InstallFailedPage
    {
        public InstallFailedPage()
        {
            InitializeComponent();
			OipClient.Instance.Event("Orion Bootstrapper Application", "InstallFailedPage", "Constructor called", true);
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The empty catch swallows any failure from logging or launching, and then e.Handled
            // stays false.
            try
            {

				OipClient.Instance.Event("Orion Bootstrapper Application", "InstallFailedPage", "User clicked link " + e.Uri, true);
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
                e.Handled = true;
            }
            catch
            {
            }
        }

        private bool CheckConnection(String url)
        {
            try
            {
                var request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "HEAD";

                // GetResponse throws for network errors and for error status codes such as 404 or
                // 500, so those cases reach the catch and return false without logging.
                var response = request.GetResponse() as HttpWebResponse;

				OipClient.Instance.Event("Orion Bootstrapper Application", "InstallFailedPage", "CheckConnection called for " + url, true);

                // A successful status other than 200, such as 204, still counts as unreachable.
                return response.StatusCode == HttpStatusCode.OK;
            }
            catch
            {
                return false;
            }
        }

        private void Hyperlink_RequestCheckAndNavigate(object sender, RequestNavigateEventArgs e)
        {
            if (CheckConnection(e.Uri.AbsoluteUri))
            {
                UrlLauncher.LaunchUrl(e.Uri.AbsoluteUri);
				OipClient.Instance.Event("Orion Bootstrapper Application", "InstallFailedPage", "Hyperlink_RequestCheckAndNavigate Download " + e.Uri.AbsoluteUri, true);
                e.Handled = true;
            }
            else
            {
                e.Handled = true;
				OipClient.Instance.Event("Orion Bootstrapper Application", "InstallFailedPage", "Hyperlink_RequestCheckAndNavigate DownloadUnavailableDialog", true);
                // ShowDialog blocks this handler until the user closes the dialog.
                DownloadUnavailableDialog downloadDlg = new DownloadUnavailableDialog(e.Uri.AbsoluteUri);
                downloadDlg.ShowDialog();
            }
        }
    }
}
