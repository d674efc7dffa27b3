/*
 * Builds a DPAContent from the configured content version and moves its file to the user's desktop
 * as soon as the page is created. The Browse button moves the file again, to any folder the user
 * picks. Both steps are logged through OipClient.
 */
using System;
using System.Windows;
using System.Configuration;
using System.Windows.Controls;
using System.Windows.Media.TextFormatting;

using ValteMex.OrionImprovement.Client;

namespace ValteMex.Orion.Installer.Pages
{
    /// <summary>
    /// Interaction logic for DPADownloadPage.xaml
    /// </summary>
    public partial class DPADownloadPage : Page
    {
        /// <summary>
        /// The field initializer runs before the constructor, so the app setting is read at page
        /// creation; AppSettings yields null for a missing key.
        /// </summary>
        protected DPAContent dpaContent = new DPAContent(ConfigurationManager.AppSettings["DPAContentVersion"]);
        protected string destinationDir;

        public DPADownloadPage()
        {
            InitializeComponent();
            OipClient.Instance.Event("Orion Bootstrapper Application", "DPADownloadPage", "Constructor called");
            destinationDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            // The file is moved here, before the user has chosen anything.
            dpaContent.MoveFile(destinationDir);
        }
        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "BrowseButton_Click", "");
            var dlg = new System.Windows.Forms.FolderBrowserDialog();
            dlg.Description = "Select the destination folder.";
            // The dialog opens at whatever folder the text box currently shows.
            dlg.SelectedPath = InstallFolderTextBox.Text;
            System.Windows.Forms.DialogResult result = dlg.ShowDialog();
            // On Cancel, neither the text box nor the file location changes.
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                InstallFolderTextBox.Text = dlg.SelectedPath;
                dpaContent.MoveFile(dlg.SelectedPath);
            }
        }
    }
}
