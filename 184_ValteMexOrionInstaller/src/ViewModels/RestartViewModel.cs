/*
 * Exposes two commands for the restart prompt, and both close the bootstrapper view. The later
 * option first sets the model's Restart to ApplyRestart.None, while restarting now leaves whatever
 * restart value the model already held.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace ValteMex.Orion.Installer.ViewModels
{
    public class RestartViewModel : NotificationObject
    {
        private readonly RootViewModel root;

        public RestartViewModel(RootViewModel root)
        {
            this.root = root;

            RestartNowButtonCommand = new DelegateCommand(() => OrionBootstrapperApplication.View.Close());
            RestartLaterButtonCommand = new DelegateCommand(() =>
            {
                this.root.Model.Restart = ApplyRestart.None;
                OrionBootstrapperApplication.View.Close();
            });
        }

        public ICommand RestartNowButtonCommand { get; private set; }
        public ICommand RestartLaterButtonCommand { get; private set; }
    }
}
