/*
 * Lets the user pick or enter a Network Atlas server, user name and password, keeping them in the
 * application settings. The constructor loads the stored server list and the last address, login
 * and decrypted password into the controls. Changing the combo selection refills or clears the
 * text boxes, and each text change re-checks whether the Set and Test buttons are enabled. Test
 * opens a throwaway connection behind a progress dialog. Set writes the values back and adds a
 * typed address to the list when the placeholder entry is selected. The public properties update a
 * control and its matching setting together.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;
using ValteMex.Logging;
using ValteMex.NTM.BusinessLayer.SWISIntegration;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.Properties;
using SWSettings = ValteMex.NTM.Client.Properties.Settings;
using System.ServiceModel.Security;
using System.ServiceModel;

namespace ValteMex.NTM.Client.NetworkScan
{
    public partial class NetworkAtlasServerSettings : Form
    {
        private static readonly Log Log = new Log();
        /// <summary>
        /// Text of the placeholder entry meaning "new server". It is always compared
        /// case-insensitively, and selecting it clears the fields.
        /// </summary>
        private readonly string _newServer = ValteMex.NTM.Client.Properties.Resources.LSGUICODE_AB0_18;

        public NetworkAtlasServerSettings()
        {
            InitializeComponent();
            FillForm();
        }

        /// <summary>
        /// True only when the combo text, user name and address are all non-blank; the password is
        /// not checked. With a DropDownList the combo text is the selected item, so the placeholder
        /// also counts as non-blank.
        /// </summary>
        public bool Validate()
        {
            return !string.IsNullOrWhiteSpace(serversComboBox.Text) &&
                   !string.IsNullOrWhiteSpace(txtUserName.Text) &&
                   !string.IsNullOrWhiteSpace(txtServerAddress.Text);
        }

        private void FillForm()
        {
            // Without a stored list, the list is created with just the placeholder entry, so
            // index 0 is the placeholder that other methods select.
            if (SWSettings.Default.Servers == null)
            {
                SWSettings.Default.Servers = new StringCollection {_newServer};
            }

            try
            {
                // Any failure while copying the stored list is logged and the combo is left with
                // whatever items were added.
                serversComboBox.Items.AddRange(SWSettings.Default.Servers.OfType<string>().ToArray<object>());
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Failed to get Network Atlas server list form application settings. Error details: {0}", ex);
            }

            txtServerAddress.Text = SWSettings.Default.LastServer;
            txtUserName.Text = SWSettings.Default.LastLogin;
            if (!string.IsNullOrEmpty(SWSettings.Default.LastEncryptedPassword))
            {
                txtPassword.Text = CryptographyHelper.DecryptData(SWSettings.Default.LastEncryptedPassword);
            }

            // Setting the index raises SelectedIndexChanged, so ServerSelectedValueChanged runs
            // and overwrites or clears the text boxes just loaded. An address missing from the
            // list gives IndexOf -1, so nothing is selected.
            serversComboBox.SelectedIndex = string.IsNullOrEmpty(txtServerAddress.Text) ? 0 :
                serversComboBox.Items.IndexOf(txtServerAddress.Text);
        }

        private void CancelButtonClick(object sender, EventArgs e)
        {
            // Selecting the placeholder already clears the fields through the handler. The
            // explicit clears below also cover the case where index 0 was already selected and no
            // event fires.
            serversComboBox.SelectedIndex = 0;
            txtServerAddress.Text = string.Empty;
            txtUserName.Text = string.Empty;
            txtPassword.Text = string.Empty;
            // Nothing resets this flag to false except Cancel. Stored settings are left untouched
            // here.
            ExportDiscoveryResultsToNetworkAtlasChecked = false;
            Close();
        }

        private void TestButtonClick(object sender, EventArgs e)
        {
            new ProgressDialog
            {
                Text = Properties.Resources.LSGUICODE_VK0_1,
                LabelText = Properties.Resources.LSGUICODE_AK0_104,
                Action = progressDialog =>
                {
                    SWISConnection newConnection = null;
                    try
                    {
                        // The test counts as a success if the constructor does not throw. The
                        // connection is used only to prove that login works.
                        newConnection = new SWISConnection(txtUserName.Text, txtPassword.Text, txtServerAddress.Text);
                        // Message boxes and the dialog close are queued onto this form's UI thread
                        // with BeginInvoke.
                        BeginInvoke(new MethodInvoker(() =>
                        {
                            MessageBox.Show(Properties.Resources.LSGUICODE_AK0_103,
                                Properties.Resources.LSGUICODE_AK0_100, MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk);
                        }));
                    }
                    catch (Exception ex)
                    {
                        BeginInvoke(new MethodInvoker(() =>
                        {
                            // ArgumentNullException derives from ArgumentException, so this branch
                            // must stay before the ArgumentException check or null credentials
                            // would be reported as an unknown server.
                            if (ex is SecurityNegotiationException || ex is MessageSecurityException ||
                                ex is ArgumentNullException)
                            {
                                Log.Warn(
                                    "Could not log in to server. Incorrect user name or password.",
                                    ex);
                                MessageBox.Show(Properties.Resources.LSGUICODE_AK0_101,
                                    Properties.Resources.LSGUICODE_AK0_100, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            else if (ex is EndpointNotFoundException || ex is ArgumentException ||
                                     ex is UriFormatException)
                            {
                                Log.Warn(
                                    "Could not log in to server. Server could not be found.",
                                    ex);
                                MessageBox.Show(Properties.Resources.LSGUICODE_AK0_99,
                                    Properties.Resources.LSGUICODE_AK0_100, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            else
                            {
                                Log.Warn("Unexpected Exception during the CORE server test.",
                                    ex);
                                MessageBox.Show(Properties.Resources.LSGUICODE_AK0_102,
                                    Properties.Resources.LSGUICODE_AK0_100, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }));
                    }
                    finally
                    {
                        // The connection stays null if construction threw, so only one that was
                        // actually created is disposed.
                        if (newConnection != null)
                        {
                            newConnection.Dispose();
                        }
                        
                        BeginInvoke(new MethodInvoker(() =>
                        {
                            if (progressDialog != null)
                            {
                                progressDialog.Close();
                            }
                        }));
                    }
                }
            }.ShowDialog();
        }

        private void SetButtonClick(object sender, EventArgs e)
        {
            // Only while the placeholder is selected is the typed address added to the stored
            // list. Editing the address of an existing entry saves it as LastServer without adding
            // it.
            if (serversComboBox.Text.Equals(_newServer, StringComparison.OrdinalIgnoreCase))
            {
                AddNewServer(txtServerAddress.Text.Trim());
            }

            // The address is trimmed before saving, the login is saved exactly as typed, and the
            // password is stored only in encrypted form.
            SWSettings.Default.LastServer = txtServerAddress.Text.Trim();
            SWSettings.Default.LastLogin = txtUserName.Text;
            SWSettings.Default.LastEncryptedPassword = CryptographyHelper.EncryptData(txtPassword.Text);
            
            Close();
        }

        private void AddNewServer(string serverAddress)
        {
            try
            {
                // Duplicates are skipped case-insensitively, and the address is added to both the
                // settings list and the combo. Any failure, such as a null list, is logged and
                // swallowed.
                if (!SWSettings.Default.Servers.OfType<string>()
                   .Any(s => s.Equals(serverAddress, StringComparison.OrdinalIgnoreCase)))
                {
                    SWSettings.Default.Servers.Add(serverAddress);
                    serversComboBox.Items.Add(serverAddress);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Failed to add new Network Atlas server ip address to application settings. Error details: {0}", ex);
            }
        }

        private void OnTextBoxTextChanged(object sender, EventArgs e)
        {
            // Wired to the combo, address and user name text only, so editing the password never
            // changes the button state.
            setButton.Enabled = testButton.Enabled = Validate();
        }

        private void ServerSelectedValueChanged(object sender, EventArgs e)
        {
            string value = (string)serversComboBox.SelectedItem;
            if (value != null && !value.Equals(_newServer, StringComparison.OrdinalIgnoreCase))
            {
                txtServerAddress.Text = value;
                // Login and password are restored only for the last-used server. For any other
                // listed server they keep their current text.
                if (value.Equals(SWSettings.Default.LastServer, StringComparison.OrdinalIgnoreCase))
                {
                    txtUserName.Text = SWSettings.Default.LastLogin;
                    if (!string.IsNullOrEmpty(SWSettings.Default.LastEncryptedPassword))
                    {
                        txtPassword.Text = CryptographyHelper.DecryptData(SWSettings.Default.LastEncryptedPassword);
                    }
                }
            }
            else
            {
                txtServerAddress.Text = string.Empty;
                txtUserName.Text = string.Empty;
                txtPassword.Text = string.Empty;
            }
        }

        public string Login
        {
            get => txtUserName.Text;
            set
            {
                // A null value throws here. The trimmed login is written both to the box and to
                // LastLogin.
                txtUserName.Text = value.Trim();
                SWSettings.Default.LastLogin = value.Trim();
            }
        }

        public bool ExportDiscoveryResultsToNetworkAtlasChecked { get; set; }

        public string Password
        {
            get => txtPassword.Text;
            set
            {
                txtPassword.Text = value;
                // Setting the password also replaces the stored encrypted password immediately.
                SWSettings.Default.LastEncryptedPassword = CryptographyHelper.EncryptData(value);
            }
        }

        public string ServerAddress
        {
            get => txtServerAddress.Text;
            set
            {
                txtServerAddress.Text = value;
                if (string.IsNullOrEmpty(txtServerAddress.Text))
                {
                    // An empty address selects the placeholder, which clears the fields through
                    // the handler. LastServer is not updated on this path.
                    serversComboBox.SelectedIndex = 0; 
                    return;
                }

                // IndexOf is case-sensitive while AddNewServer skips case-insensitive duplicates.
                // For example, "host" with "HOST" already listed is not added, IndexOf still
                // returns -1, and nothing is selected.
                if (serversComboBox.Items.IndexOf(txtServerAddress.Text) == -1)
                {
                    AddNewServer(txtServerAddress.Text);
                }

                // The selection handler runs before LastServer is updated, so it restores
                // credentials only if the value already matched the previous LastServer.
                serversComboBox.SelectedIndex = serversComboBox.Items.IndexOf(txtServerAddress.Text);
                SWSettings.Default.LastServer = value;
            }
        }
    }
}
