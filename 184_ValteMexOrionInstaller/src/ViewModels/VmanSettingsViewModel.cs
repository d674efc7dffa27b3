/*
 * Backs the settings page for a Vman install directory. Back and Next ask the root's left-pane
 * navigation for the previous or next item and show that item's page, while Cancel jumps to the
 * canceled step. The directory property reads and writes the root model directly.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using ValteMex.Orion.Installer.Pages;

namespace ValteMex.Orion.Installer.ViewModels
{
    public class VmanSettingsViewModel : NotificationObject
    {
        private readonly RootViewModel root;

        public VmanSettingsViewModel(RootViewModel root)
        {
            this.root = root;

            BackButtonCommand = new DelegateCommand(() =>
            {
                var page = this.root.LeftPaneNavigationViewModel.PreviousItem().Page;
                OrionBootstrapperApplication.View.ShowPage(page);
            });
            NextButtonCommand = new DelegateCommand(() =>
            {
                var page = this.root.LeftPaneNavigationViewModel.NextItem().Page;
                OrionBootstrapperApplication.View.ShowPage(page);
            });
            CancelButtonCommand = new DelegateCommand(() => OrionBootstrapperApplication.View.ShowPage(WizardStep.InstallCanceledStep));
        }

        public ICommand BackButtonCommand { get; private set; }
        public ICommand NextButtonCommand { get; private set; }
        public ICommand CancelButtonCommand { get; private set; }

        public string VmanInstallDirectory
        {
            get { return root.Model.VmanInstallDirectory; }
            set
            {
                // Notifying only when the value differs avoids redundant updates to bound
                // controls. The model holds the value, so this view model keeps no copy of it.
                if (root.Model.VmanInstallDirectory != value)
                {
                    root.Model.VmanInstallDirectory = value;
                    RaisePropertyChanged(() => VmanInstallDirectory);
                }
            }
        }
    }
}
