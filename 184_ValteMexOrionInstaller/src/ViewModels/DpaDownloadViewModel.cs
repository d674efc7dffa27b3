/*
 * View model for the DPA download step of the wizard. The back and next commands ask the left-pane
 * navigation model for the previous or next item and show that item's page. Cancel jumps straight
 * to the cancelled page. DPADownloadDirectory reads and writes the shared model held by the root
 * view model.
 */
using System.CodeDom;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using ValteMex.Orion.Installer.Pages;

namespace ValteMex.Orion.Installer.ViewModels
{
	public class DpaDownloadViewModel : NotificationObject
	{
		private readonly RootViewModel root;

        public ICommand BackButtonCommand { get; private set; }

        public ICommand NextButtonCommand { get; private set; }

		public ICommand CancelButtonCommand { get; private set; }

		public DpaDownloadViewModel(RootViewModel root)
		{
			this.root = root;

		    // These commands have no can-execute condition, so their buttons stay enabled. Page is
		    // read from the returned navigation item without a null check.
		    BackButtonCommand = new DelegateCommand(delegate
		                                                {
		                                                    WizardStep gotoPage = this.root.LeftPaneNavigationViewModel.PreviousItem().Page;
		                                                    OrionBootstrapperApplication.View.ShowPage(gotoPage);
		                                                });
		    NextButtonCommand = new DelegateCommand(delegate
		                                                {
		                                                    WizardStep gotoPage = this.root.LeftPaneNavigationViewModel.NextItem().Page;
                                                            OrionBootstrapperApplication.View.ShowPage(gotoPage);
		                                                });
            CancelButtonCommand = new DelegateCommand(delegate
		                                                {
		                                                    OrionBootstrapperApplication.View.ShowPage(WizardStep.InstallCanceledStep);
		                                                });
		}

	    public string DPADownloadDirectory
        {
            get { return root.Model.DPADownloadDirectory; }
            set
            {
                // Equal values are skipped so no redundant change notification is raised. The
                // value is stored only in root.Model, so any other view model reading that model
                // sees the same directory.
                if (root.Model.DPADownloadDirectory == value)
                    return;
                root.Model.DPADownloadDirectory = value;
                RaisePropertyChanged(() => DPADownloadDirectory);
            }
        }
	}
}
