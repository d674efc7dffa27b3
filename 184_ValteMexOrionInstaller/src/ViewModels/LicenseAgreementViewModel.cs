/*
 * Drives the license step of an installer wizard: acceptance is stored on the shared root model,
 * and Next is allowed only once it is set. Back and Next ask the left-pane navigation for the
 * neighbouring item and show its page, while Cancel goes straight to the canceled step.
 */
using Microsoft.Practices.Prism.ViewModel;
using System.Windows.Input;

namespace ValteMex.Orion.Installer.ViewModels
{
	public class LicenseAgreementViewModel : NotificationObject
	{
		private readonly RootViewModel root;

		public ICommand BackButtonCommand { get; private set; }
		public ICommand NextButtonCommand { get; private set; }
		public ICommand CancelButtonCommand { get; private set; }

		public bool IsLicenseAgreementAccepted
		{
			get { return root.Model.IsLicenseAgreementAccepted; }
			set
			{
				// Only a real change raises notifications.
				if (this.root.Model.IsLicenseAgreementAccepted != value)
				{
					this.root.Model.IsLicenseAgreementAccepted = value;
					// Raising CanExecuteChanged makes the bound Next button re-check the
					// predicate, so it enables or disables as the box is toggled.
					RaisePropertyChanged(() => IsLicenseAgreementAccepted);
					((Microsoft.Practices.Prism.Commands.DelegateCommand)NextButtonCommand).RaiseCanExecuteChanged();
				}
			}
		}

		public LicenseAgreementViewModel(RootViewModel root)
		{
			this.root = root;

			this.BackButtonCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(() =>
			{
				WizardStep previousStep = this.root.LeftPaneNavigationViewModel.PreviousItem().Page;
				OrionBootstrapperApplication.View.ShowPage(previousStep);
			});

			// The second lambda is the can-execute predicate.
			this.NextButtonCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(() =>
			{
				WizardStep nextStep = this.root.LeftPaneNavigationViewModel.NextItem().Page;
				OrionBootstrapperApplication.View.ShowPage(nextStep);
			},
			() => this.IsLicenseAgreementAccepted);

			this.CancelButtonCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(() => OrionBootstrapperApplication.View.ShowPage(WizardStep.InstallCanceledStep));
		}
	}
}
