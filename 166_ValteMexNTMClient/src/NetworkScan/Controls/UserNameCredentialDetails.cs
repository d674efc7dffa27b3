using System.Windows.Forms;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.NetworkScan.Interfaces;
using ValteMex.NTM.Data.Credentials;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.NTM.Client.NetworkScan.Controls
{
    /// <summary>
    /// Shows and edits a user name and password credential (Windows or VMware); the help link opens
    /// the offline help page named by the controller.
    /// </summary>
    public class UserNameCredentialDetails : UserControl, ICredentialDetailsControl
    {
        private UsernameCredentials _currentDisplayedCredentialDetails = new UsernameCredentials();
        private readonly TextBox userNameTextBox = new TextBox { Dock = DockStyle.Top };
        private readonly TextBox passwordTextBox = new TextBox { Dock = DockStyle.Top, UseSystemPasswordChar = true };
        private readonly Label userNameErrorLabel = new Label { Dock = DockStyle.Top, Text = "The user name is required.", ForeColor = System.Drawing.Color.Red, Visible = false };
        private readonly LinkLabel helpLink = new LinkLabel { Dock = DockStyle.Top, Text = "Help", Visible = false };
        private string _helpLinkData;

        public UserNameCredentialDetails()
        {
            Padding = new Padding(4);
            Controls.Add(helpLink);
            Controls.Add(passwordTextBox);
            Controls.Add(new Label { Dock = DockStyle.Top, Text = "Password:", Height = 18 });
            Controls.Add(userNameErrorLabel);
            Controls.Add(userNameTextBox);
            Controls.Add(new Label { Dock = DockStyle.Top, Text = "User name:", Height = 18 });
            userNameTextBox.TextChanged += (s, e) => userNameErrorLabel.Visible = false;
            helpLink.LinkClicked += (s, e) => OfflineHelpViewer.Show(_helpLinkData);
        }

        public void ShowCredentialDetails(Credential credentialDetails)
        {
            // Anything but a user name credential leaves the fields as they were.
            var details = credentialDetails as UsernameCredentials;
            if (details == null)
                return;
            _currentDisplayedCredentialDetails = details;
            userNameTextBox.Text = details.Username;
            passwordTextBox.Text = details.Password;
        }

        public void SetHelpLink(string linkData)
        {
            _helpLinkData = linkData;
            helpLink.Visible = !string.IsNullOrEmpty(linkData);
        }

        public void Clear()
        {
            userNameTextBox.Clear();
            passwordTextBox.Clear();
        }

        public Credential GetCredentialDetails()
        {
            // ID, name and the virtualization flag carry over from the credential last shown.
            return new UsernameCredentials
            {
                ID = _currentDisplayedCredentialDetails.ID,
                Name = _currentDisplayedCredentialDetails.Name,
                IsVimCredential = _currentDisplayedCredentialDetails.IsVimCredential,
                Username = userNameTextBox.Text.Trim(),
                Password = passwordTextBox.Text
            };
        }

        public void Enable(bool enable)
        {
            Enabled = enable;
        }

        public bool IsCredentialValid()
        {
            userNameErrorLabel.Visible = string.IsNullOrEmpty(userNameTextBox.Text.Trim());
            return !userNameErrorLabel.Visible;
        }
    }
}
