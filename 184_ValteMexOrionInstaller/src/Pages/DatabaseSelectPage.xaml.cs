/*
 * Code-behind for the database selection page. Each hyperlink click first probes its target with
 * an HTTP HEAD request. The link opens in the browser only when the server answers 200 OK;
 * otherwise a dialog reports the download as unavailable. Usage events are logged along the way.
 */
using System;
using System.Net;
using System.Windows.Controls;
using System.Windows.Navigation;
using ValteMex.OrionImprovement.Client;

namespace ValteMex.Orion.Installer.Pages
{
    public partial class DatabaseSelectPage : Page
    {
        public DatabaseSelectPage()
        {
            InitializeComponent();
            OipClient.Instance.Event("Orion Bootstrapper Application", "DatabaseSelectPage", "Constructor called");
        }

        private bool CheckConnection(String url)
        {
            // Any exception leads to false instead of propagating. This covers a failed name
            // lookup or connection, and a 4xx or 5xx status, which GetResponse raises as a
            // WebException.
            try
            {
                var request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "HEAD";
                var response = request.GetResponse() as HttpWebResponse;
                OipClient.Instance.Event("Orion Bootstrapper Application", "DatabaseSelectPage", "CheckConnection called for " + url);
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
                OipClient.Instance.Event("Orion Bootstrapper Application", "DatabaseSelectPage", "Hyperlink_RequestCheckAndNavigate Download " + e.Uri.AbsoluteUri);
                // Handled is set in both branches, so WPF does not perform its own navigation for
                // the hyperlink.
                e.Handled = true;
            }
            else
            {
                e.Handled = true;
                OipClient.Instance.Event("Orion Bootstrapper Application", "FeatureSelectPage", "Hyperlink_RequestCheckAndNavigate DownloadUnavailableDialog");
                var downloadUnavailableDialog = new DownloadUnavailableDialog(e.Uri.AbsoluteUri);
                downloadUnavailableDialog.ShowDialog();
            }
        }
    }
}
