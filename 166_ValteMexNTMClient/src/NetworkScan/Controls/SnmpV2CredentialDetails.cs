/*
 * Edits the community string of an SNMP v1/2c credential. It remembers the last credential shown,
 * so its ID and name carry over into the credential that is read back. The community field is
 * checked on every keystroke, and the error label shows whenever it is blank.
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
    public partial class SnmpV2CredentialDetails : UserControl, ICredentialDetailsControl
    {
        #region private members

        /// <summary>
        /// Starts as an empty credential, so reading before any Show call yields that credential's
        /// ID and name.
        /// </summary>
        private SnmpCredentialsV2 _currentDisplayedCredentialDetails = new SnmpCredentialsV2();

        #endregion

        public SnmpV2CredentialDetails()
        {
            InitializeComponent();
        }

        #region public methods

        public void ShowCredentialDetails(Credential credentialDetails)
        {
            SnmpCredentialsV2 snmpCredentials = credentialDetails as SnmpCredentialsV2;
            if (snmpCredentials == null)
            {
                return;
            }
            // Later GetCredentialDetails calls copy the ID and name from this object.
            _currentDisplayedCredentialDetails = snmpCredentials;
            Text = Resources.LSGUICODE_IB0_10;
            comunityTb.Text = _currentDisplayedCredentialDetails.Community;
        }

        public void ShowNewCredentialDetails()
        {
            _currentDisplayedCredentialDetails = new SnmpCredentialsV2();
            Clear();
            Enable(true);
        }

        public Credential GetCredentialDetails()
        {
            // A new object is returned each time. Only the community string comes from the text
            // box.
            SnmpCredentialsV2 result = new SnmpCredentialsV2
            {
                ID = _currentDisplayedCredentialDetails.ID,
                Name = _currentDisplayedCredentialDetails.Name,
                Community = comunityTb.Text
            };
            return result;
        }

        public bool IsCredentialValid()
        {
            communityErrorLab.Visible = false;
            // Whitespace-only input fails, the same as empty input.
            if (string.IsNullOrEmpty(comunityTb.Text.Trim()))
            {
                communityErrorLab.Visible = true;
                return false;
            }
            return true;
        }

        public void Clear()
        {
            comunityTb.Clear();
        }

        public void Enable(bool enable)
        {
            Enabled = enable;
        }

        #endregion

        private void ComunityTbTextChanged(object sender, EventArgs e)
        {
            IsCredentialValid();
        }

        /// <summary>
        /// Left empty, so a help link passed by the host has no effect here.
        /// </summary>
        public void SetHelpLink(string? linkData)
        {
        }
    }
}
