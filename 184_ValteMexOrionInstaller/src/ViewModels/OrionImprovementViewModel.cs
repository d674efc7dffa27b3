/*
 * Holds the user's opt-in choice for the improvement program, which starts as opted in. It also
 * provides a help command that opens a culture-specific page, and decides whether the opt-in
 * control is shown at all. That decision is based on the registry and the root model's licensing
 * flags.
 */
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using ValteMex.Orion.InstallerServices;

namespace ValteMex.Orion.Installer.ViewModels
{
    public class OrionImprovementViewModel : NotificationObject
    {
        private RootViewModel root;

        public OrionImprovementViewModel(RootViewModel root)
        {
            this.root = root;
            // The backing field is set directly, so no change notification is raised during
            // construction.
            orionImprovementOptIn = true;
            this.LaunchHelpCommand = new DelegateCommand(() =>
                        {
                            // The current UI culture's IETF tag, such as "en-US", is placed in the
                            // query so the page matches the user's language.
                            UrlLauncher.LaunchUrl($"http://docs.example/documentation/kbLoader.aspx?lang={System.Globalization.CultureInfo.CurrentUICulture.IetfLanguageTag}&kb=4678");
                        }
                    );
        }

        public System.Windows.Input.ICommand LaunchHelpCommand { get; private set; }

        private bool orionImprovementOptIn;
        public bool OrionImprovementOptIn
        {
            get { return orionImprovementOptIn; }
            set
            {
                // PropertyChanged is raised only on an actual change.
                if (orionImprovementOptIn != value)
                {
                    orionImprovementOptIn = value;
                    RaisePropertyChanged(() => OrionImprovementOptIn);
                }
            }
        }

        public Visibility OrionImprovementOptInVisibility
        {
            get
            {
                // A missing registry value counts as false through GetValueOrDefault. The control
                // is visible only when the registry shows no prior opt-in, the program is allowed,
                // and a licensed product exists. If any one of these fails, it is collapsed.
                return (ValteMexRegistry.OrionImprovementOptIn.GetValueOrDefault()
                    || !root.Model.AllowOrionImprovementProgram
                    || !root.Model.HasLicensedValteMexProduct
                    )
                    ? Visibility.Collapsed
                    : Visibility.Visible;
            }
        }
    }
}
