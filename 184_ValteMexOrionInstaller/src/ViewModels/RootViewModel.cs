/*
 * Acts as the root view model of the installer wizard: it owns one child view model per page and
 * gives each a reference back to itself. It also builds the left-pane step list that drives
 * Back/Next navigation. Optional steps are shown or hidden by lambdas that read the current Model
 * selections and detected packages each time they are evaluated. User cancellation and other
 * events go out as telemetry through the Telemetry event.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ValteMex.Orion.Installer.Pages;
using ValteMex.Orion.Installer.WarningAndBlockerDetection;
using ValteMex.Orion.InstallerServices;

namespace ValteMex.Orion.Installer.ViewModels
{
	/// <summary>
	/// Most state lives in Model. This class adds page view models, navigation, cancel and state
	/// flags, and change notification through Prism's NotificationObject.
	/// </summary>
	public class RootViewModel : NotificationObject
	{
		bool canceled;
		InstallationState state;
		
		public Model Model { get; private set; }

		/// <summary>
		/// The child view models are created before the navigation list. The visibility lambdas
		/// read TrafficMonitoringViewModel, so it must not be null when the navigation evaluates
		/// them.
		/// </summary>
		public RootViewModel(Model model)
		{
			Model = model;

			this.InstallationViewModel = new InstallationViewModel(this);
			this.ProgressViewModel = new ProgressViewModel(this);
			this.UpdateViewModel = new UpdateViewModel(this);
			this.LanguageViewModel = new LanguageViewModel(this);
			this.TrafficMonitoringViewModel = new TrafficMonitoringViewModel(this);
			this.DpaDownloadViewModel = new DpaDownloadViewModel(this);
			this.VmanSettingsViewModel = new VmanSettingsViewModel(this);
			this.FeatureSelectViewModel = new FeatureSelectViewModel(this);
			this.LicenseAgreementViewModel = new LicenseAgreementViewModel(this);
		    this.DestinationFolderViewModel = new DestinationFolderViewModel(this);
			this.ConfirmationViewModel = new ConfirmationViewModel(this);
		    this.InstallCanceledViewModel = new InstallCanceledViewModel(this);
		    this.InstallFailedViewModel = new InstallFailedViewModel(this);
			this.DatabaseSelectViewModel = new DatabaseSelectViewModel(this);
			this.OrionImprovementViewModel = new OrionImprovementViewModel(this);
			this.SettingsViewModel = new SettingsViewModel(this);
			this.RestartViewModel = new RestartViewModel(this);
			
			PopulateLeftPaneNavigationViewModel();

			CloseCommand = new DelegateCommand(() => OrionBootstrapperApplication.View.Close());
		}

		/// <summary>
		/// Builds the sidebar with four step images, adds the items in display order and advances
		/// the navigation once before publishing it. The order of the AddLast calls is the order in
		/// which Next and Back move through pages.
		/// </summary>
		void PopulateLeftPaneNavigationViewModel()
		{
			// Each image loads from an assembly resource pack URI. Setting UriSource between
			// BeginInit and EndInit makes the load happen once, at EndInit.
			var navigationMajorStepCompleted = new BitmapImage();
			navigationMajorStepCompleted.BeginInit();
			navigationMajorStepCompleted.UriSource =
				new Uri("/ValteMex.Orion.Installer;component/Resources/Completed-Major-Step_Sidebar-Step-Assets.png", UriKind.Relative);
			navigationMajorStepCompleted.EndInit();

			var navigationMajorStepCurrent = new BitmapImage();
			navigationMajorStepCurrent.BeginInit();
			navigationMajorStepCurrent.UriSource =
				new Uri("/ValteMex.Orion.Installer;component/Resources/Current-Major-Step_Sidebar-Step-Assets.png", UriKind.Relative);
			navigationMajorStepCurrent.EndInit();

			var navigationMinorStepCompleted = new BitmapImage();
			navigationMinorStepCompleted.BeginInit();
			navigationMinorStepCompleted.UriSource =
				new Uri("/ValteMex.Orion.Installer;component/Resources/Completed-Minor-Step_Sidebar-Step-Assets.png", UriKind.Relative);
			navigationMinorStepCompleted.EndInit();

			var navigationMinorStepCurrent = new BitmapImage();
			navigationMinorStepCurrent.BeginInit();
			navigationMinorStepCurrent.UriSource =
				new Uri("/ValteMex.Orion.Installer;component/Resources/Current-Minor-Step_Sidebar-Step-Assets.png", UriKind.Relative);
			navigationMinorStepCurrent.EndInit();

			// The arguments go in this order: completed major, current major, completed minor,
			// current minor.
			var leftPaneNavigationViewModel = new LeftPaneNavigationViewModel(navigationMajorStepCompleted, navigationMajorStepCurrent, navigationMinorStepCompleted, navigationMinorStepCurrent);
			
			//as we do not show major step headers, dummy "WizardStep.None" has to be set as Page
			leftPaneNavigationViewModel.Items.AddLast(new LeftPaneNavigationViewModel.LeftPaneNavigationItemViewModel(leftPaneNavigationViewModel, false, WizardStep.FeatureSelectStep)
			{
				Text = TextContent.FeatureSelectPage_Navigation
			});

			leftPaneNavigationViewModel.Items.AddLast(new LeftPaneNavigationViewModel.LeftPaneNavigationItemViewModel(leftPaneNavigationViewModel, false, WizardStep.None)
			{
				Text = TextContent.NavigationTitle_SelectSettings
			});

			leftPaneNavigationViewModel.Items.AddLast(new LeftPaneNavigationViewModel.LeftPaneNavigationItemViewModel(leftPaneNavigationViewModel, true, WizardStep.DatabaseSelectStep)
			{
				Text = TextContent.DatabaseSelectPage_Navigation,
			});

			leftPaneNavigationViewModel.Items.AddLast(new LeftPaneNavigationViewModel.LeftPaneNavigationItemViewModel(leftPaneNavigationViewModel, true, WizardStep.SettingsStep)
			{
				Text = TextContent.SettingsPage_Navigation,
			});

			leftPaneNavigationViewModel.Items.AddLast(new LeftPaneNavigationViewModel.LeftPaneNavigationItemViewModel(leftPaneNavigationViewModel, true, WizardStep.LicenseAgreementStep)
			{
				Text = TextContent.LicenseAgreement_Navigation
			});

            // The lambda runs when the navigation invokes it, not here, so the visibility check
            // sees the selections made on earlier pages. It returns true exactly when
            // ShowTrafficMonitoringStep returns false.
            leftPaneNavigationViewModel.Items.AddLast(new LeftPaneNavigationViewModel.LeftPaneNavigationItemViewModel(leftPaneNavigationViewModel, true, WizardStep.TrafficMonitoringStep, 
                item => {return !ShowTrafficMonitoringStep;})
            {
                Text = TextContent.DPIPage_Navigation
            });

			// Same pattern: the lambda returns true when InstallVman is off.
			leftPaneNavigationViewModel.Items.AddLast(new LeftPaneNavigationViewModel.LeftPaneNavigationItemViewModel(leftPaneNavigationViewModel, true, WizardStep.VmanSettingsStep, item => !ShowVmanSettingsStep)
			{
				Text = TextContent.VmanSettingsPage_Navigation,
			});

            // Same pattern: the lambda returns true when InstallDpa is off.
            leftPaneNavigationViewModel.Items.AddLast(new LeftPaneNavigationViewModel.LeftPaneNavigationItemViewModel(leftPaneNavigationViewModel, true, WizardStep.DpaDownloadStep, item => !ShowDpaSettingsStep)
			{
				Text = TextContent.DpaDownloadPage_Navigation
			});

			leftPaneNavigationViewModel.Items.AddLast(new LeftPaneNavigationViewModel.LeftPaneNavigationItemViewModel(leftPaneNavigationViewModel, false, WizardStep.None)
			{
				Text = TextContent.NavigationTitle_Install
			});

			leftPaneNavigationViewModel.Items.AddLast(new LeftPaneNavigationViewModel.LeftPaneNavigationItemViewModel(leftPaneNavigationViewModel, true, WizardStep.ConfirmationStep)
			{
				Text = TextContent.ConfirmationPage_Navigation,
			});

			leftPaneNavigationViewModel.Items.AddLast(new LeftPaneNavigationViewModel.LeftPaneNavigationItemViewModel(leftPaneNavigationViewModel, true, WizardStep.ProgressStep)
			{
				Text = TextContent.ProgressPage_Navigation,
			});

			// Moves the navigation off its initial position before it is exposed; the returned
			// item is not used here.
			leftPaneNavigationViewModel.NextItem();

			// Assigned only after the list is complete, so readers never see a half-built
			// navigation.
			LeftPaneNavigationViewModel = leftPaneNavigationViewModel;
		}

		public InstallationViewModel InstallationViewModel { get; private set; }
		public ProgressViewModel ProgressViewModel { get; private set; }
		public UpdateViewModel UpdateViewModel { get; private set; }
		public LanguageViewModel LanguageViewModel { get; private set; }
		public OrionImprovementViewModel OrionImprovementViewModel { get; private set; }
		public FeatureSelectViewModel FeatureSelectViewModel { get; private set; }
		public LicenseAgreementViewModel LicenseAgreementViewModel { get; private set; }
        public DestinationFolderViewModel DestinationFolderViewModel { get; private set; }
		public ConfirmationViewModel ConfirmationViewModel { get; private set; }
        public InstallCanceledViewModel InstallCanceledViewModel { get; private set; }
        public InstallFailedViewModel InstallFailedViewModel { get; private set; }
		public DatabaseSelectViewModel DatabaseSelectViewModel { get; private set; }
		public TrafficMonitoringViewModel TrafficMonitoringViewModel { get; private set; }
		public DpaDownloadViewModel DpaDownloadViewModel { get; private set; }
		public VmanSettingsViewModel VmanSettingsViewModel { get; private set; }
		public SettingsViewModel SettingsViewModel { get; private set; }
		public RestartViewModel RestartViewModel { get; private set; }
		public LeftPaneNavigationViewModel LeftPaneNavigationViewModel { get; private set; }
		/// <summary>
		/// A fixed display name that does not depend on Model.
		/// </summary>
		public string ProductName { get { return "ValteMex Orion"; } }
		public bool EmbeddedPayload { get { return false; } }
		/// <summary>
		/// Settable by the view once its window exists; not filled in here.
		/// </summary>
		public IntPtr ViewWindowHandle { get; set; }
		public ICommand CloseCommand { get; private set; }

		/// <summary>
		/// Only a real change does anything. Going to true sends a "Canceled" telemetry event and
		/// writes a verbose engine log line. Going back to false only raises the change
		/// notification.
		/// </summary>
		public bool Canceled
		{
			get { return canceled; }
			set
			{
				if (canceled != value)
				{
					canceled = value;

					if (value)
					{
						ReportTelemetry("Canceled", "CanceledByUser", "", true, 0);

						Model.Engine.Log(LogLevel.Verbose, "Installation canceled by the user.");
					}

					RaisePropertyChanged(() => Canceled);
				}
			}
		}

		public InstallationState State
		{
			get { return state; }
			set
			{
				if (state != value)
				{
					state = value;
					RaisePropertyChanged(() => State);
				}
			}
		}

		/// <summary>
		/// A plain auto-property with no change notification, unlike State.
		/// </summary>
		public InstallationState PreApplyState { get; set; }

		/// <summary>
		/// Backed by Model.InstallDirectory, so the value is shared with anything else that reads
		/// the model. Notification fires only when the new value differs from the stored one.
		/// </summary>
		public string InstallDirectory
		{
			get { return Model.InstallDirectory; }
			set
			{
				if (Model.InstallDirectory != value )
				{
					Model.InstallDirectory = value;
					RaisePropertyChanged(() => InstallDirectory);
				}
			}
		}

        /// <summary>
        /// The checks run in order and the first reason to hide wins, each logged verbosely. For
        /// example, if both packages are present, the step is hidden even when InstallNpm is
        /// selected. The step shows only if at least one of the two is selected, the machine passes
        /// CanInstallTrafficMonitoring, and the registry flag is false.
        /// </summary>
        private bool ShowTrafficMonitoringStep
        {
            get
            {
                // A package counts only when its detected state is Present; an entry in any other
                // state does not hide the step.
                var isNPMInstalled = this.Model.DetectedPackages.Any(p => p.PackageId == "NPMInstaller.msi" && p.State == PackageState.Present);
                var isSamInstalled = this.Model.DetectedPackages.Any(p => p.PackageId == "ValteMex_Server_and_Application_Monitor.msi" && p.State == PackageState.Present);

                // NPM and SAM already installed - continue with the rest of the wizard
                if (isNPMInstalled && isSamInstalled)
                {
                    this.Model.Engine.Log(LogLevel.Verbose, "Hiding Traffic Monitoring step because NPM and SAM are already installed.");
                    return false;
                }

                // Reached only when at least one of the two packages is not already present.
                if (!this.Model.InstallNpm && !this.Model.InstallSam)
                {
                    this.Model.Engine.Log(LogLevel.Verbose, "Hiding Traffic Monitoring step because neither NPM nor SAM is selected.");
                    return false;
                }

                // Install SAM or NPM - and not supported environment
                if (!TrafficMonitoringViewModel.CanInstallTrafficMonitoring)
                {
                    this.Model.Engine.Log(LogLevel.Verbose, "Hiding Traffic Monitoring step because it is not supported on this machine.");
                    return false;
                }

                // A true registry value hides the step even when everything else would show it.
                if (ValteMexRegistry.InstallLocalProbe)
                {
                    this.Model.Engine.Log(LogLevel.Verbose, "Hiding Traffic Monitoring step because it is already installed (detected in Registry).");
                    return false;
                }

                this.Model.Engine.Log(LogLevel.Verbose, "Showing Traffic Monitoring step.");
                return true;
            }
        }

		/// <summary>
		/// Depends only on InstallVman; logs its decision on every call.
		/// </summary>
		private bool ShowVmanSettingsStep
		{
			get
			{
				if (!this.Model.InstallVman)
				{
					this.Model.Engine.Log(LogLevel.Verbose, "Hiding VMAN Settings step because VMAN is not selected.");
					return false;
				}

				this.Model.Engine.Log(LogLevel.Verbose, "Showing VMAN settings step.");
				return true;
			}
		}

        /// <summary>
        /// Depends only on InstallDpa; logs its decision on every call.
        /// </summary>
        private bool ShowDpaSettingsStep
        {
            get
            {
                if (!this.Model.InstallDpa)
                {
                    this.Model.Engine.Log(LogLevel.Verbose, "Hiding DPA download step because DPA is not selected.");
                    return false;
                }

                this.Model.Engine.Log(LogLevel.Verbose, "Showing DPA download step.");
                return true;
            }
        }
		/// <summary>
		/// Raised through OnTelemetry; if no handler is attached, reports are dropped silently.
		/// </summary>
		public event EventHandler<TelemetryEventArgs> Telemetry;

		protected virtual void OnTelemetry(TelemetryEventArgs e)
		{
			if (Telemetry != null)
            {
				Telemetry(this, e);
            }
		}

		/// <summary>
		/// Packs the arguments into one TelemetryEventArgs. Flush defaults to false, so a caller
		/// must pass true to ask handlers to flush.
		/// </summary>
		public void ReportTelemetry(string type, string name, string message, bool succeeded, int durationMs, bool flush = false)
		{
			OnTelemetry(new TelemetryEventArgs()
			{
				Type = type,
				Name = name,
				Message = message,
				Succeeded = succeeded,
				DurationMs = durationMs,
				Flush = flush
			});
		}
	}
}
