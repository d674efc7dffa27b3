/*
 * Exposes the root model's install directory to the destination-folder step. It also provides a
 * flag that allows editing only while that directory does not yet exist, and a localized
 * description containing the product name.
 */
using System.IO;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;

namespace ValteMex.Orion.Installer.ViewModels
{
    public class DestinationFolderViewModel : NotificationObject
    {
        private readonly RootViewModel root;

        public DestinationFolderViewModel(RootViewModel root)
        {
            this.root = root;
        }

        public System.Windows.Input.ICommand LaunchHelpCommand { get; private set; }

        public string InstallDirectory
        {
            get { return this.root.Model.InstallDirectory; }
            set
            {
                // Skipping unchanged values avoids raising a redundant PropertyChanged for
                // identical input.
                if (this.root.Model.InstallDirectory == value) 
                    return;
                
                this.root.Model.InstallDirectory = value;
                this.RaisePropertyChanged(() => InstallDirectory);
            }
        }

            public bool DestinationFolderEditEnabled
        {
            get
            {
                try {
                    // Editing is allowed only when the directory is absent; a folder that already
                    // exists locks the field.
                    return !Directory.Exists(root.Model.InstallDirectory);

                } catch {
                    // If the check throws, editing stays enabled.
                    return true;
                }
            }
        }


        public string ChooseDestinationDescription
        {
            get
            {
                // The root's ProductName is substituted into the localized template's first
                // placeholder.
                string text = string.Format(TextContent.OINSTDATA_VB1_81, root.ProductName);
                return text;
            }
        }
    }
}
