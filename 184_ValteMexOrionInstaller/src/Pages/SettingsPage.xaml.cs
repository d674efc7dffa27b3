/*
 * Code-behind for the settings page, where the user picks an install folder that is checked before
 * moving on. The browse button fills the folder text box from a folder dialog and writes the
 * choice into the model reached through the page's RootViewModel data context. The Next button
 * checks the typed folder in a fixed order: it must not be blank, must be a local rooted path,
 * must not be a bare drive root, and its drive must have at least 2 GiB free. The first failed
 * check shows a warning box and sends a failure telemetry event, and only when every check passes
 * does it run the settings view model's next command.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Navigation;
using ValteMex.Orion.Installer.ViewModels;
using MessageBox = System.Windows.MessageBox;
using Path = System.IO.Path;
using ValteMex.OrionImprovement.Client;

namespace ValteMex.Orion.Installer.Pages
{
    /// <summary>
    /// Interaction logic for SettingsPage.xaml
    /// </summary>
    public partial class SettingsPage : Page
    {
        public SettingsPage()
        {
            InitializeComponent();

            // Every telemetry event on this page passes the same application and page names as its
            // first two arguments.
            OipClient.Instance.Event("Orion Bootstrapper Application", $"SettingsPage", $"Constructor called.");
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new FolderBrowserDialog();
            dialog.Description = "Select the install folder.";
            dialog.SelectedPath = this.InstallFolderTextBox.Text;

            var result = dialog.ShowDialog();
            // The text box and the model change only when the dialog returns OK, so cancelling
            // leaves both as they were.
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                OipClient.Instance.Event("Orion Bootstrapper Application", $"SettingsPage", $"User changed install folder using browse dialog");
                this.InstallFolderTextBox.Text = dialog.SelectedPath;
                ((RootViewModel)this.DataContext).Model.InstallDirectory = this.InstallFolderTextBox.Text;
            }
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);

            if (string.IsNullOrWhiteSpace(this.InstallFolderTextBox.Text))
            {
	            MessageBox.Show(window, TextContent.SettingsPage_InstallFolderValidation_Message1, TextContent.SettingsPage_InstallFolderValidation_Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                OipClient.Instance.Event("Orion Bootstrapper Application", $"SettingsPage", $"{ TextContent.SettingsPage_InstallFolderValidation_Message1}", false);
				return;
            }

            try
            {
                // IsValidLocalPath catches its own exceptions and returns false, so malformed text
                // normally ends up in this branch.
                if (!IsValidLocalPath(InstallFolderTextBox.Text))
                {
	                MessageBox.Show(window, TextContent.SettingsPage_InstallFolderValidation_Message2, TextContent.SettingsPage_InstallFolderValidation_Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    OipClient.Instance.Event("Orion Bootstrapper Application", $"SettingsPage", $"{TextContent.SettingsPage_InstallFolderValidation_Message2}", false);
                    return;
                }
            }
            catch (System.Exception ex)
            {
             MessageBox.Show(window, TextContent.SettingsPage_InstallFolderValidation_Message3, TextContent.SettingsPage_InstallFolderValidation_Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                OipClient.Instance.Event("Orion Bootstrapper Application", $"SettingsPage", $"{TextContent.SettingsPage_InstallFolderValidation_Message3} {ex}", false);
                return;
            }

            // GetPathRoot gives the drive part, for example "C:\" for "C:\Apps\Tool"; if the whole
            // text equals its root, ignoring case, the user chose a bare drive and is refused.
            var root = Path.GetPathRoot(this.InstallFolderTextBox.Text);
            if (string.Compare(root, this.InstallFolderTextBox.Text, true) == 0)
            {
	            MessageBox.Show(window, TextContent.SettingsPage_InstallFolderValidation_Message4, TextContent.SettingsPage_InstallFolderValidation_Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                OipClient.Instance.Event("Orion Bootstrapper Application", $"SettingsPage", $"{TextContent.SettingsPage_InstallFolderValidation_Message4}", false);
                return;
            }

            long freeSpace;
            try
            {
                // Free space is measured on the root drive found above, not on the folder itself;
                // a failure here, such as a drive that does not exist, shows the same message as
                // the earlier exception handler.
                var drive = new DriveInfo(root);
                freeSpace = drive.AvailableFreeSpace;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(window, TextContent.SettingsPage_InstallFolderValidation_Message3, TextContent.SettingsPage_InstallFolderValidation_Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                OipClient.Instance.Event("Orion Bootstrapper Application", $"SettingsPage", $"{TextContent.SettingsPage_InstallFolderValidation_Message3} {ex}", false);
                return;
            }
            // 0x80000000 is 2,147,483,648 bytes, so a drive with less than 2 GiB available is
            // rejected.
            if (freeSpace < 0x80000000)
            {
	            MessageBox.Show(window, TextContent.SettingsPage_InstallFolderValidation_Message5, TextContent.SettingsPage_InstallFolderValidation_Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                OipClient.Instance.Event("Orion Bootstrapper Application", $"SettingsPage", $"{TextContent.SettingsPage_InstallFolderValidation_Message5}", false);
                return;
            }

            // Moved advancing to next page to Settings ViewModel instead of relying on behaviors that are not part of the default blend view
            var rootViewModel = this.DataContext as RootViewModel;
			// The as-cast yields null instead of throwing when the data context is some other
			// type, and that case is reported and stops here.
			if (rootViewModel == null)
            {
	            MessageBox.Show(window, "Unexpected Data Context when casting as RootViewModel.", "Invalid Data Context", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                OipClient.Instance.Event("Orion Bootstrapper Application", $"SettingsPage", $"Unexpected Data Context when casting as RootViewModel.", false);
                return;
            }
            rootViewModel.SettingsViewModel.NextButtonCommand.Execute(null);
        }

	    /// <summary>
	    /// Accepts only a non-blank rooted path with no forward slash whose full form does not
	    /// start with two directory separators; on Windows that last test turns away UNC paths such
	    /// as \\server\share. A relative path such as "Apps" fails IsPathRooted, and any exception
	    /// from DirectoryInfo is logged and yields false.
	    /// </summary>
	    private bool IsValidLocalPath(string path)
	    {
		    try
		    {
                if (!string.IsNullOrWhiteSpace(path) &&
                       !path.Contains("/") &&
                       Path.IsPathRooted(path) &&
                       !new DirectoryInfo(path).FullName.StartsWith(string.Empty.PadLeft(2, Path.DirectorySeparatorChar)))
                {
                    return true;
                }
		    }
		    catch (Exception)
		    {
                OipClient.Instance.Event("Orion Bootstrapper Application", $"SettingsPage", $"Path validation failed.", false);
            }
		    return false;
	    }

        /// <summary>
        /// Marking the event handled stops it from being processed further once the URL launcher
        /// has opened the link.
        /// </summary>
        public void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", $"SettingsPage", $"User clicked link {e.Uri}");
            UrlLauncher.LaunchUrl(e.Uri.AbsoluteUri);
            e.Handled = true;
        }
	}
}
