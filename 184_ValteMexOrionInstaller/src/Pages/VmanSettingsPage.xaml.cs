/*
 * Code-behind for the VMAN settings page. A Browse button opens a folder picker that starts at the
 * path currently in the text box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using ValteMex.Orion.Installer.ViewModels;
using ValteMex.OrionImprovement.Client;

namespace ValteMex.Orion.Installer.Pages
{
    /// <summary>
    /// Interaction logic for VmanSettingsPage.xaml
    /// </summary>
    public partial class VmanSettingsPage : Page
    {
        public VmanSettingsPage()
        {
            InitializeComponent();
            OipClient.Instance.Event("Orion Bootstrapper Application", "VmanSettingsPage", "Constructor called");
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = "Select the install folder.";
            fbd.SelectedPath = InstallFolderTextBox.Text;
            DialogResult result = fbd.ShowDialog();

            // Only an OK result changes anything. The chosen path is written to both the text box
            // and the model's VmanInstallDirectory, the latter through DataContext, which must be
            // a RootViewModel or the cast throws.
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                this.InstallFolderTextBox.Text = fbd.SelectedPath;
                ((RootViewModel)this.DataContext).Model.VmanInstallDirectory = InstallFolderTextBox.Text;
            }
        }
    }
}
