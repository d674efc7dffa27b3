/*
 * Hosts one of two SNMP credential editors, v1/2c or v3, under a shared name field and a type
 * drop-down. Changing the drop-down swaps which editor sits in the panel. Every call to show,
 * read, validate or clear a credential goes to whichever editor is active, and the name is kept
 * here rather than in the editor. Both editors are created once and reused, so each keeps what was
 * typed into it while the other is showing.
 */
#region using

using System;
using System.Windows.Forms;
using ValteMex.NTM.Client.NetworkScan.Interfaces;
using ValteMex.NTM.Client.Properties;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Core.Models.Credentials;

#endregion

namespace ValteMex.NTM.Client.NetworkScan.Controls
{
    public partial class SnmpCredentialDetails : UserControl, ICredentialDetailsControl
    {
        #region constants

        private const string SNMP_V12 = "SNMPv1/2c";
        private const string SNMP_V3 = "SNMPv3";

        #endregion

        #region private members

        private SnmpV2CredentialDetails _snmpV2Control = new SnmpV2CredentialDetails();
        private SnmpV3CredentialDetails _snmpV3Control = new SnmpV3CredentialDetails();
        /// <summary>
        /// Null until the first SelectedIndexChanged sets it; it always holds one of the two
        /// editors above.
        /// </summary>
        private UserControl? _currentDetailsControl;
        private ICredentialDetailsControl? CurrentSnmpDetailsControl => (ICredentialDetailsControl?)_currentDetailsControl;

        /// <summary>
        /// Stored by SetHelpLink and handed to the active editor each time it is placed in the
        /// panel, so a new link applies from the next swap.
        /// </summary>
        private string _linkData;

        #endregion

        #region cTor

        public SnmpCredentialDetails()
        {
            InitializeComponent();
            credentialTypeComboBox.Items.Add(SNMP_V12);
            credentialTypeComboBox.Items.Add(SNMP_V3);
            // Setting SelectedItem raises SelectedIndexChanged, and the handler sets
            // _currentDetailsControl to the v1/2c editor before the explicit call below.
            credentialTypeComboBox.SelectedItem = SNMP_V12;
            ShowCurrentDetailsControl();
        }

        #endregion

        #region private methods

        private void CredentialTypeComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // The type checks keep the current editor when the selection names the type already
            // shown.
            if (credentialTypeComboBox.SelectedItem.ToString() == SNMP_V3 && !(_currentDetailsControl is SnmpV3CredentialDetails))
            {
                _currentDetailsControl = _snmpV3Control;
            }
            else if (credentialTypeComboBox.SelectedItem.ToString() == SNMP_V12 && !(_currentDetailsControl is SnmpV2CredentialDetails))
            {
                _currentDetailsControl = _snmpV2Control;
            }
            ShowCurrentDetailsControl();
        }

        private void ShowCurrentDetailsControl()
        {
            SuspendLayout();
            // The panel only ever holds the one active editor.
            credentialControlPanel.Controls.Clear();
            _currentDetailsControl!.Height = credentialControlPanel.Height;
            _currentDetailsControl.Width = credentialControlPanel.Width;
            // Sized to the panel and anchored on all four sides, so it grows and shrinks with the
            // panel.
            _currentDetailsControl.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
            CurrentSnmpDetailsControl!.SetHelpLink(_linkData);
            credentialControlPanel.Controls.Add(_currentDetailsControl);
            ResumeLayout(true);
        }

        #endregion

        #region public methods

        public void ShowCredentialDetails(Credential credentialDetails)
        {
            // Credentials that are not SNMP are ignored and leave the fields unchanged.
            if (credentialDetails is not SnmpCredentials credential)
            {
                return;
            }

            Enabled = false;
            nameTextBox.Text = credential.Name;
            if (credential is SnmpCredentialsV2)
            {
                // Changing the selection swaps the active editor through the event handler, so the
                // details below go to the editor that matches the credential.
                credentialTypeComboBox.SelectedItem = SNMP_V12;
            }
            else if (credential is SnmpCredentialsV3)
            {
                credentialTypeComboBox.SelectedItem = SNMP_V3;
            }
            CurrentSnmpDetailsControl!.ShowCredentialDetails(credentialDetails);
            ShowCurrentDetailsControl();
            Enabled = true;
        }

        public Credential GetCredentialDetails()
        {
            Credential? result = CurrentSnmpDetailsControl!.GetCredentialDetails();
            // The editor builds the credential, and the name typed here then overwrites whatever
            // name the editor supplied.
            result.Name = nameTextBox.Text;
            return result;
        }

        public bool IsCredentialValid()
        {
            credentialNameErrorLabel.Visible = false;
            // A name made only of spaces counts as empty. The editor's own checks run only once
            // the name passes.
            if (string.IsNullOrEmpty(nameTextBox.Text.Trim()))
            {
                credentialNameErrorLabel.Text = Resources.LSGUICODE_VB0_110;
                credentialNameErrorLabel.Visible = true;
                return false;
            }
            if (!CurrentSnmpDetailsControl!.IsCredentialValid())
            {
                return false;
            }
            return true;
        }

        public void Clear()
        {
            nameTextBox.Clear();
            // Only the active editor is cleared; the other one keeps its fields.
            CurrentSnmpDetailsControl!.Clear();
        }

        public void Enable(bool enable)
        {
            Enabled = enable;
        }

        #endregion

        private void NameTextBoxTextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(nameTextBox.Text.Trim()))
            {
                credentialNameErrorLabel.Text = Resources.LSGUICODE_VB0_110;
                credentialNameErrorLabel.Visible = true;
                return;
            }
            credentialNameErrorLabel.Visible = false;
        }

        public void SetHelpLink(string? linkData)
        {
            _linkData = linkData;
        }
    }
}
