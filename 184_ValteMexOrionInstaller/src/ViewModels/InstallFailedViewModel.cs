/*
 * Backs the page shown when installation fails. The constructor builds three commands, and the
 * error summary is read from the shared root model on every get. ErrorSummaryVisible hides the
 * summary when that text is null or empty.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace ValteMex.Orion.Installer.ViewModels
{
    public class InstallFailedViewModel : NotificationObject  
    {
        RootViewModel root;

        public InstallFailedViewModel(RootViewModel root)
        {
            this.root = root;
            // Opens Explorer on the product's install log folder under the machine-wide common
            // application data directory.
            SetupLogsCommand = new DelegateCommand(() => Process.Start(
                "explorer",
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"ValteMex\Logs\Orion\Install\")));
			// The help page receives the current UI culture's IETF tag, for example "de-DE".
			HelpAndSupportCommand = new DelegateCommand(() => UrlLauncher.LaunchUrl(string.Format("http://www.vendor.example/support/?lang={0}", CultureInfo.CurrentUICulture.IetfLanguageTag)));
            // Navigation goes through the static application view, not through root.
            CancelButtonCommand = new DelegateCommand(() => OrionBootstrapperApplication.View.ShowPage(WizardStep.InstallCanceledStep));
        }

        public ICommand SetupLogsCommand { get; private set; }

        public ICommand HelpAndSupportCommand { get; private set; }

        public ICommand CancelButtonCommand { get; private set; }
        
		public string ErrorConditionSummary
		{
			get
			{
				return root.Model.ErrorConditionSummary;
			}
		}

		public Visibility ErrorSummaryVisible
		{
			get
			{
				return !string.IsNullOrEmpty(ErrorConditionSummary) ?
					Visibility.Visible :
					Visibility.Collapsed;
			}
		}
	}
}
