/*
 * Backs the installer's cancel screen by recording the user's radio choice and free-text answer.
 * Submit and exit both set Canceled on the shared root view model, log an event through OipClient
 * and close the bootstrapper view.
 */
using System;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using ValteMex.OrionImprovement.Client;

namespace ValteMex.Orion.Installer.ViewModels
{
    public class InstallCanceledViewModel: NotificationObject
    {
        private RootViewModel root; 
        /// <summary>
        /// Set only through RadioCommand; if no radio was chosen it stays null, which string.Format
        /// writes as empty text.
        /// </summary>
        public string CheckedRadio;
        public string DescriptiveAnswer { get; set; }

        public InstallCanceledViewModel(RootViewModel root)
        {
            this.root = root;

            SubmitButtonCommand = new DelegateCommand(() =>
                {
                    root.Canceled = true;

                    // With option "2" and answer "slow", the message is "User Option: 2", a
                    // newline, then " User Answer:slow".
                    OipClient.Instance.Event("Orion Bootstrapper Application", "InstallationCanceledViewModel", string.Format("User Option: {0}{1} User Answer:{2}", CheckedRadio, Environment.NewLine, DescriptiveAnswer));
                    OipClient.Instance.FinishEventsTransmission();
                    OrionBootstrapperApplication.View.Close();
                });

            ExitButtonCommand = new DelegateCommand(() =>
                {
                    root.Canceled = true;
                    // Logs a fixed option of -1 with no answer, and skips FinishEventsTransmission
                    // before closing.
                    OipClient.Instance.Event("Orion Bootstrapper Application", "InstallationCanceledViewModel", string.Format("User Option: -1 User Answer:"));
                    OrionBootstrapperApplication.View.Close();
                });

            RadioCommand = new DelegateCommand<string>((param) =>
                {
                    CheckedRadio = param;
                });
        }

        public ICommand SubmitButtonCommand { get; private set; }

        public ICommand ExitButtonCommand { get; private set; }

        public ICommand RadioCommand { get; set; }

    }
}
