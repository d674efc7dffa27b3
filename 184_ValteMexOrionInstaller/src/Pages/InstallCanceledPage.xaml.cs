/*
 * Code-behind for the page shown after the install is cancelled. It keeps a BTSSurveyDisabled
 * registry flag in step with a toggle. When that flag is already set on load, the page hides the
 * survey panel and the submit button and uses the exit wording instead.
 */
using System.Windows;
using System.Windows.Controls;
using ValteMex.OrionImprovement.Client;

namespace ValteMex.Orion.Installer.Pages
{
    /// <summary>
    /// Interaction logic for InstallCanceledPage.xaml
    /// </summary>
    public partial class InstallCanceledPage : Page
    {

        public InstallCanceledPage()
        {
            InitializeComponent();
            OipClient.Instance.Event("Orion Bootstrapper Application", "InstallCanceledPage", "Contructor called");
            // The read defaults to false when the value is absent, so the survey shows until the
            // toggle has been checked once.
            bool btsSurveyDisabled = RegistryHelper.ReadRegistry<bool>("BTSSurveyDisabled", false);
            if (btsSurveyDisabled)
            {
                SubmitButton.Visibility = Visibility.Hidden;
                ExitButton.Content = TextContent.ExitSetupWizard;
                TextCancelledDescription.Text = TextContent.CancelledDescription;
                SurveyPanel.Visibility = Visibility.Hidden;
            }
        }

        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            RegistryHelper.WriteRegistry<bool>("BTSSurveyDisabled", true);
        }

        private void ToggleButton_OnUnchecked(object sender, RoutedEventArgs e)
        {
            RegistryHelper.WriteRegistry<bool>("BTSSurveyDisabled", false);
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // The submit button starts disabled as far as this code goes and is enabled by the
            // first click routed to this handler.
            SubmitButton.IsEnabled = true;
        }
    }
}
