/*
 * Code-behind for the confirmation page; it only loads the layout defined in XAML through
 * InitializeComponent.
 */
namespace ValteMex.Orion.Installer.Pages
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ConfirmationPage.xaml
    /// </summary>
    public partial class ConfirmationPage : Page
    {
        public ConfirmationPage()
        {
            InitializeComponent();
        }
    }
}
