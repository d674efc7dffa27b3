/*
 * Backs the traffic-monitoring wizard page. It exposes Back, Next and Cancel commands that move
 * through RootViewModel's left-pane navigation and show the chosen page. It reports whether the
 * machine supports the feature, and it copies the user's option into Model.InstallWinPcap.
 */
using System;
using System.Globalization;
using System.Windows.Input;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace ValteMex.Orion.Installer.ViewModels
{
	public class TrafficMonitoringViewModel : NotificationObject
	{
		private readonly RootViewModel root;

		public TrafficMonitoringViewModel(RootViewModel root)
		{
		    this.root = root;

			// Builds the help URL from the current UI culture's IETF tag, such as "en-US";
			// UrlLauncher handles any failure to open it.
			LaunchLearnMoreCommand = new DelegateCommand(() =>
			    {
                    UrlLauncher.LaunchUrl(
				        string.Format("http://www.help.example/documentation/helpLoader.aspx?lang={0}&topic=OrionDPIIntroduction.htm",
				                      CultureInfo.CurrentUICulture.IetfLanguageTag));
			    });
			BackButtonCommand = new DelegateCommand(() =>
			                                            {
			                                                // PreviousItem moves the shared navigation back and
			                                                // returns the item whose Page is shown, so the
			                                                // sidebar and the view stay in step.
			                                                WizardStep previousPage = this.root.LeftPaneNavigationViewModel.PreviousItem().Page;
			                                                OrionBootstrapperApplication.View.ShowPage(previousPage);
			                                            });

			NextButtonCommand = new DelegateCommand(() =>
			    {
			        WizardStep nextPage = root.LeftPaneNavigationViewModel.NextItem().Page;
			        OrionBootstrapperApplication.View.ShowPage(nextPage);
			    });

		    // Only shows the cancel page; it does not set RootViewModel.Canceled itself.
		    CancelButtonCommand = new DelegateCommand(() => OrionBootstrapperApplication.View.ShowPage(WizardStep.InstallCanceledStep));
		}

		public ICommand LaunchLearnMoreCommand { get; private set; }
		public ICommand BackButtonCommand { get; private set; }
		public ICommand NextButtonCommand { get; private set; }
		public ICommand CancelButtonCommand { get; private set; }

		/// <summary>
		/// Both conditions must hold: a 32-bit OS fails whatever its version, and a 64-bit OS with
		/// major version 5 also fails. RootViewModel hides the step when this is false.
		/// </summary>
		public bool CanInstallTrafficMonitoring
		{
            get
            {
                return Environment.Is64BitOperatingSystem && Environment.OSVersion.Version.Major >= 6;
            }
		}

		TrafficMonitoringOption installTrafficMonitoring;

		/// <summary>
		/// Only EnableNow sets Model.InstallWinPcap to true; any other option sets it to false.
		/// Setting the same value again changes nothing.
		/// </summary>
		public TrafficMonitoringOption InstallTrafficMonitoring
		{
			get { return installTrafficMonitoring; }
			set
			{
				if (installTrafficMonitoring != value)
				{
					installTrafficMonitoring = value;
					root.Model.InstallWinPcap = value == TrafficMonitoringOption.EnableNow;
					RaisePropertyChanged(() => InstallTrafficMonitoring);
				}
			}
		}
	}
}
