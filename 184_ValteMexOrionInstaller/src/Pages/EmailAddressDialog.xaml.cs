/*
 * Asks for an email address: Continue is enabled only while the text matches the pattern, and
 * clicking it stores the text in the model's EmailAddress engine variable and closes with
 * DialogResult true.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace ValteMex.Orion.Installer.Pages
{
    public partial class EmailAddressDialog : Window
    {
        Model model;

        public EmailAddressDialog(Model model)
        {
            this.model = model;

            InitializeComponent();
        }

        private void ContinueButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.model.EmailAddress = this.EmailAddressTextBox.Text;
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Cancel leaves DialogResult unset and shuts down the window's dispatcher, ending that
        /// thread's message loop rather than only closing the window.
        /// </summary>
        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
            this.Dispatcher.InvokeShutdown();
        }

        private void EmailAddressTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // This expression guarantees we have text in the following format: text@text.text
            const string pattern = @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";

            this.ContinueButton.IsEnabled = Regex.IsMatch(this.EmailAddressTextBox.Text, pattern);
        }
    }
}
