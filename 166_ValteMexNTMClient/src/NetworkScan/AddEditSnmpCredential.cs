/*
 * Backs a modal dialog for adding or editing an SNMP v2 or v3 credential, optionally kept in the
 * shared credentials store. In add mode the user may pick an existing shared credential from a
 * list headed by a placeholder entry, which fills and locks the inputs, or choose the placeholder
 * and type a new one. Every input change runs ValidateCredentials, which enables or disables the
 * Test and Add buttons and records the result in validated. For a shared credential being edited,
 * the constructor deletes it from the store and the closing handler stores it again, either as
 * edited or restored from the original. Version, authentication and privacy handlers switch
 * controls on and off and call one another, so the order of those calls matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.NTM.Common;
using ValteMex.NTM.Data.DAL.Credentials;
using ValteMex.NTM.Data.Credentials;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Common.Utility;

namespace ValteMex.NTM.Client.NetworkScan
{
    internal sealed partial class AddEditSnmpCredential : Form
    {
        /// <summary>
        /// Chosen by the constructor used: false only for the parameterless one, true for the edit
        /// constructors. Several handlers return early when it is set.
        /// </summary>
        private readonly bool isEdit;
        private readonly ICredentialsManager sharedCredsManager;
        /// <summary>
        /// Names the credential name must not match. The edit constructors take the caller's list
        /// object and remove the edited credential's own name from it, so the caller sees that
        /// removal too.
        /// </summary>
        private readonly IList<string> existingCredentialName = new List<string>();
        /// <summary>
        /// Placeholder that heads the shared credentials list; selecting it, compared by Equals,
        /// means a new credential is being entered.
        /// </summary>
        private readonly SnmpCredentialsV2 dummy = new SnmpCredentialsV2() {Name = "<New Credential>"};
        /// <summary>
        /// Credential passed to an edit constructor; null in add mode, so the ID read from it with
        /// ?. is then null.
        /// </summary>
        private readonly SnmpCredentials editableCred;
        /// <summary>
        /// Shared flag the edited credential had on entry, used with editableCred to restore the
        /// inputs when closing.
        /// </summary>
        private readonly bool wasEditableShared;
        /// <summary>
        /// Result of the latest ValidateCredentials run; read on closing to decide whether the
        /// inputs are reset to the original.
        /// </summary>
        private bool validated;

        /// <summary>
        /// Read by the caller after the dialog closes; follows the shared check box and whatever
        /// FillInputs loads.
        /// </summary>
        public bool IsShared { get; private set; }
        public bool IsSnmpCredentialsV2 { get; private set; }

        /// <summary>
        /// Add mode: the shared list is visible, SNMP v2 is preset, and the placeholder is
        /// selected, so the inputs start empty and unlocked.
        /// </summary>
        public AddEditSnmpCredential()
        {
            this.InitializeComponent();
            sharedCredsManager = new CredentialsManagerBuilder().Build(new SharedCredsAccessorsFactory());
            this.FillComboBoxes();
            this.IsSnmpCredentialsV2 = true;
            // Applies the v2 control state, since the designer's preset Checked value does not run
            // this handler before it is wired.
            this.SnmpV2RbCheckedChanged(null, null);
            Text = Properties.Resources.LSGUICODE_IB0_7;
            addBt.Text = Properties.Resources.LSGUICODE_IB0_8;
            nameTb.Enabled = true;
            isEdit = false;
            IsShared = true;
            // Runs the selection logic for the placeholder to clear and enable the inputs.
            this.SharedCredsComboBoxSelectedIndexChanged(null, null);
        }

        /// <summary>
        /// Edit mode for a v2 credential; the shared credentials list is hidden, and the credential
        /// is taken out of the store while it is being edited.
        /// </summary>
        public AddEditSnmpCredential(SnmpCredentialsV2 snmpCredentials, IList<string> listExistingCredentials, bool isShared)
        {
            InitializeComponent();
            Text = Properties.Resources.LSGUICODE_IB0_10;
            addBt.Text = Properties.Resources.LSGUICODE_IB0_9;
            sharedCredsManager = new CredentialsManagerBuilder().Build(new SharedCredsAccessorsFactory());
            panel1.Visible = false;
            this.editableCred = snmpCredentials;
            this.wasEditableShared = isShared;
            isEdit = true;
            existingCredentialName = listExistingCredentials;
            this.existingCredentialName.Remove(snmpCredentials.Name);
            this.isSharedCheckBox.Checked = IsShared = isShared;
            this.FillComboBoxes();
            this.SharedCredsComboBoxSelectedIndexChanged(null, null);
            // Fill the inputs before the lookup below, because GetSnmpCredentialsV2 reads its
            // values back from those inputs.
            this.FillInputs(Tuple.Create(snmpCredentials as SnmpCredentials, this.wasEditableShared), false);
            if (isShared)
            {
                // The store is asked for the ID of a credential built from the filled inputs, and
                // that entry is deleted; AddEditSnmpCredentialFormClosing stores it again when
                // IsShared is still set.
                int credentialId = sharedCredsManager.GetCredentialId(GetSnmpCredentialsV2());
                sharedCredsManager.DeleteCredential<SnmpCredentialsV2>(credentialId);
            }
            // FillInputs may leave controls locked, so they are reenabled here before the v2
            // handler turns off the v3 fields.
            this.SetInputsAvailability(true);
            this.SnmpV2RbCheckedChanged(null, null);
        }

        /// <summary>
        /// Edit mode for a v3 credential; same sequence as the v2 edit constructor, with v3 lookup
        /// and deletion.
        /// </summary>
        public AddEditSnmpCredential(SnmpCredentialsV3 snmpCredentials, IList<string> listExistingCredentials, bool isShared)
        {
            InitializeComponent();
            Text = Properties.Resources.LSGUICODE_IB0_10;
            addBt.Text = Properties.Resources.LSGUICODE_IB0_9;
            sharedCredsManager = new CredentialsManagerBuilder().Build(new SharedCredsAccessorsFactory());
            panel1.Visible = false;
            this.isEdit = true;
            this.editableCred = snmpCredentials;
            this.wasEditableShared = isShared;
            existingCredentialName = listExistingCredentials;
            this.existingCredentialName.Remove(snmpCredentials.Name);
            isSharedCheckBox.Checked = IsShared = isShared;
            this.FillComboBoxes();
            this.SharedCredsComboBoxSelectedIndexChanged(null, null);
            this.FillInputs(Tuple.Create(snmpCredentials as SnmpCredentials, isShared), false);
            if (isShared)
            {
                isSharedCheckBox.Checked = true;
                int credentialId = sharedCredsManager.GetCredentialId(GetSnmpCredentialsV3());
                sharedCredsManager.DeleteCredential<SnmpCredentialsV3>(credentialId);
            }
            this.SetInputsAvailability(true);
            this.SnmpV3RbCheckedChanged(null, null);
        }

        /// <summary>
        /// Edit mode for a v3 credential that is not shared: the name, the shared flag and the v2
        /// option are locked, so only the v3 settings can change.
        /// </summary>
        public AddEditSnmpCredential(SnmpCredentialsV3 snmpCredentials)
        {
            InitializeComponent();
            Text = Properties.Resources.LSGUICODE_IB0_10;
            addBt.Text = Properties.Resources.LSGUICODE_IB0_9;
            sharedCredsManager = new CredentialsManagerBuilder().Build(new SharedCredsAccessorsFactory());
            panel1.Visible = false;
            this.isEdit = true;
            this.editableCred = snmpCredentials;
            this.wasEditableShared = false;
            this.existingCredentialName = new List<string>();
            this.existingCredentialName.Remove(snmpCredentials.Name);
            isSharedCheckBox.Checked = IsShared = false;
            this.FillComboBoxes();
            this.SharedCredsComboBoxSelectedIndexChanged(null, null);
            this.FillInputs(Tuple.Create(snmpCredentials as SnmpCredentials, false), false);
            this.SetInputsAvailability(true);
            isSharedCheckBox.Enabled = nameTb.Enabled = snmpV2Rb.Enabled = false;
            this.SnmpV3RbCheckedChanged(null, null);
        }

        /// <summary>
        /// Runs the add-mode setup first, then swaps in the names to avoid and reruns the selection
        /// logic so validation sees them.
        /// </summary>
        public AddEditSnmpCredential(IList<string> snmpCredentials) : this()
        {
            existingCredentialName = snmpCredentials;
            this.SharedCredsComboBoxSelectedIndexChanged(null, null);
        }

        /// <summary>
        /// Loads the three combo boxes. Shared credentials are offered after the placeholder at
        /// index 0, v2 first and then v3.
        /// </summary>
        private void FillComboBoxes()
        {
            this.authenMethodCombox.Items.Clear();
            this.privacyComBox.Items.Clear();
            this.sharedCredsComboBox.Items.Clear();
            var authenMethods = new List<I18nKeyValue<string>>
                {
                    new I18nKeyValue<string>(SNMPv3AuthType.None.ToString(), Properties.Resources.LSGUICODE_AK0_92),
                    new I18nKeyValue<string>(SNMPv3AuthType.MD5.ToString(), "MD5"),
                    new I18nKeyValue<string>(SNMPv3AuthType.SHA1.ToString(), "SHA1")
                };

            var privacyMethods = new List<I18nKeyValue<string>>()
                {
                    new I18nKeyValue<string>(SNMPv3PrivacyType.None.ToString(), Properties.Resources.LSGUICODE_AK0_92),
                    new I18nKeyValue<string>(SNMPv3PrivacyType.DES56.ToString(), "DES56"),
                    new I18nKeyValue<string>(SNMPv3PrivacyType.AES128.ToString(), "AES128"),
                    new I18nKeyValue<string>(SNMPv3PrivacyType.AES192.ToString(), "AES192"),
                    new I18nKeyValue<string>(SNMPv3PrivacyType.AES256.ToString(), "AES256")
                };

            var lista = new List<SnmpCredentials>() {dummy};
            lista.AddRange(sharedCredsManager.GetCredentialsList<SnmpCredentialsV2>());
            lista.AddRange(
                sharedCredsManager.GetCredentialsList<SnmpCredentialsV3>().Where(c => {

                    // In FIPS mode, shared v3 credentials using DES56 privacy or MD5
                    // authentication are left out of the list.
                    if (FIPSHelper.FIPSRestrictionEnabled)
                    {
                        return  !(c.PrivacyType == SNMPv3PrivacyType.DES56) && !(c.AuthenticationType == SNMPv3AuthType.MD5) && FIPSHelper.FIPSRestrictionEnabled;
                    }
                    return true;
            }));
            sharedCredsComboBox.DataSource = lista;
            sharedCredsComboBox.DisplayMember = "Name";
            // Item1 carries the enum name, which the handlers parse, and Item2 the text shown to
            // the user.
            this.authenMethodCombox.ValueMember = this.privacyComBox.ValueMember = "Item1";
            this.authenMethodCombox.DisplayMember = this.privacyComBox.DisplayMember = "Item2";
            // Binding the authentication list first may raise its index-changed handler while the
            // privacy list is still empty, which is why that handler checks
            // privacyComBox.SelectedItem for null.
            this.authenMethodCombox.DataSource = authenMethods;
            this.privacyComBox.DataSource = privacyMethods;
            // Index 0 is None in both lists, so a fresh form starts with no authentication and no
            // privacy.
            this.privacyComBox.SelectedIndex = this.authenMethodCombox.SelectedIndex = 0;
        }

        /// <summary>
        /// Builds a v2 credential from the current inputs, reusing the edited credential's ID when
        /// there is one.
        /// </summary>
        public SnmpCredentialsV2 GetSnmpCredentialsV2()
        {
            return new SnmpCredentialsV2()
            {
                ID = editableCred?.ID,
                Name = nameTb.Text,
                Community = comunityTb.Text,
            };
        }

        /// <summary>
        /// Builds a v3 credential from the current inputs; the combo values are enum names parsed
        /// back into SNMPv3AuthType and SNMPv3PrivacyType.
        /// </summary>
        public SnmpCredentialsV3 GetSnmpCredentialsV3()
        {

            var cred = new SnmpCredentialsV3()
            {
                ID = editableCred?.ID,
                Name = nameTb.Text,
                UserName = userNameTb.Text,
                Context = contextTb.Text,
                AuthenticationType = Enum.Parse(typeof(SNMPv3AuthType), authenMethodCombox.SelectedValue as string) is SNMPv3AuthType ? (SNMPv3AuthType)Enum.Parse(typeof(SNMPv3AuthType), authenMethodCombox.SelectedValue as string) : SNMPv3AuthType.None,
                PrivacyType =
                    Enum.Parse(typeof(SNMPv3PrivacyType), privacyComBox.SelectedValue as string) is SNMPv3PrivacyType
                        ? (SNMPv3PrivacyType) Enum.Parse(typeof(SNMPv3PrivacyType), privacyComBox.SelectedValue as string)
                        : SNMPv3PrivacyType.None,
            };
            
            
            // Passwords are read only for the levels in use: privacy settings are taken only when
            // authentication is not None, so with auth None any privacy text is left out.
            if (cred.AuthenticationType != SNMPv3AuthType.None)
            {
                cred.AuthenticationPassword = passwordAuthenTb.Text.Trim();
                // A checked box means the entry is a key, so the flag is inverted; for example,
                // SHA1 with the box checked gives AuthenticationKeyIsPassword false.
                cred.AuthenticationKeyIsPassword = !pIsKeyAuthenCb.Checked;
                if (cred.PrivacyType != SNMPv3PrivacyType.None)
                {
                    cred.PrivacyPassword = passwordPrivecyTb.Text.Trim();
                    cred.PrivacyKeyIsPassword = !pIsKeyPrivacyCb.Checked;
                }
            }
            return cred;
        }

        /// <summary>
        /// In edit mode nothing is stored here, since the closing handler does that. In add mode a
        /// credential reaches the store only when the placeholder is selected and sharing is
        /// checked.
        /// </summary>
        private void AddBtClick(object sender, EventArgs e)
        {
            if (isEdit)
            {
                return;
            }

            if (sharedCredsComboBox.SelectedItem.Equals(dummy) && isSharedCheckBox.Checked )
            {
                var credential = IsSnmpCredentialsV2 ? GetSnmpCredentialsV2() : (Credential)GetSnmpCredentialsV3();
                sharedCredsManager.StoreCredentials(new List<Credential> { credential });
            }
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, which shows its label,
        /// disables Test and Add and clears validated. The order is name, community for v2, user
        /// name for v3, shared name clash, local name clash, then FIPS rules.
        /// </summary>
        private void ValidateCredentials(object sender, EventArgs e)
        {
            Label
                 communityErrorLbl = this.communityErrorLab,
                 nameErrorLbl = this.credentialNameErrorLab,
                 userErrorLbl = this.userNameErrorLab;

            // Hide all error labels first so that only the current failure is visible.
            privFipsLbl.Visible = authFipsLbl.Visible = false;
            userErrorLbl.Visible = false;
            nameErrorLbl.Visible = false;
            communityErrorLbl.Visible = false;

            if (string.IsNullOrEmpty(nameTb.Text.Trim()))
            {
                credentialNameErrorLab.Visible = true;
                credentialNameErrorLab.Text = Properties.Resources.LSGUICODE_VB0_110;
                testBtn.Enabled = addBt.Enabled = false;
                validated = false;
                return;
            }

            if (snmpV2Rb.Checked && string.IsNullOrEmpty(comunityTb.Text.Trim()))
            {
                communityErrorLab.Visible = true;
                testBtn.Enabled = addBt.Enabled = false;
                validated = false;
                return;
            }
          

            if (snmpV3Rb.Checked && string.IsNullOrEmpty(userNameTb.Text.Trim()))
            {
                userNameErrorLab.Visible = true;
                testBtn.Enabled = addBt.Enabled = false;
                validated = false;
                return;
            }
            
            // The store is searched for a name clash only when the credential will be shared.
            if (IsShared)
            {
                // When editing, the edited credential's original name is skipped, so keeping the
                // name is allowed. When adding, the check applies only to a new entry from the
                // placeholder, because a chosen shared credential already has its name in the
                // store.
                if ((isEdit && 
                    sharedCredsManager.GetCredentialsList<SnmpCredentialsV2>().Cast<Credential>().Union(sharedCredsManager.GetCredentialsList<SnmpCredentialsV3>()) //get from both credentials
                                .Where(c => !c.Name.Equals(this.editableCred.Name))                                                             //those which are not this cred
                                .Any(c => c.Name.Equals(nameTb.Text.Trim())))                                                                   //are same as new name
                        ||
                    (!isEdit && sharedCredsComboBox.SelectedItem.Equals(dummy) &&                                                               //on 'new ctd' only 
                    sharedCredsManager.GetCredentialsList<SnmpCredentialsV2>().Cast<Credential>().Union(sharedCredsManager.GetCredentialsList<SnmpCredentialsV3>())//get from both credentials
                                .Any(c => c.Name.Equals(nameTb.Text.Trim()))))                                                                  //are same as new name        
                {
                    credentialNameErrorLab.Visible = true;
                    credentialNameErrorLab.Text = Properties.Resources.LSGUICODE_VB0_111;
                    testBtn.Enabled = addBt.Enabled = false;
                    validated = false;
                    return;
                }
            }

            if (existingCredentialName.Contains(nameTb.Text.Trim()))
            {
                credentialNameErrorLab.Visible = true;
                credentialNameErrorLab.Text = Properties.Resources.LSGUICODE_IB0_1;
                testBtn.Enabled = addBt.Enabled = false;
                validated = false;
                return ;
            }
            // In FIPS mode MD5 authentication is rejected before DES56 privacy is tested, so only
            // one of the two FIPS labels shows at a time.
            if (ValteMex.Common.Utility.FIPSHelper.FIPSRestrictionEnabled)
            {
                if (authenMethodCombox.SelectedItem.ToString().Equals(SNMPv3AuthType.MD5.ToString()))
                {
                    authFipsLbl.Visible = true;
                    testBtn.Enabled = addBt.Enabled = false;
                    validated = false;
                    return;
                }
                else if (privacyComBox.SelectedItem.ToString().Equals(SNMPv3PrivacyType.DES56.ToString()))
                {
                    privFipsLbl.Visible = true;
                    testBtn.Enabled = addBt.Enabled = false;
                    validated = false;
                    return;
                }
            }
            validated = true;
            testBtn.Enabled = addBt.Enabled = true;
        }

        /// <summary>
        /// Switches the inputs to v3: the community is disabled and the v3 fields enabled, then the
        /// authentication handler sets the password and privacy controls. IsSnmpCredentialsV2 is
        /// read from the v2 radio button.
        /// </summary>
        private void SnmpV3RbCheckedChanged(object sender, EventArgs e)
        {
            IsSnmpCredentialsV2 = snmpV2Rb.Checked;
            comunityTb.Enabled = false;
            userNameTb.Enabled = true;
            contextTb.Enabled = true;
            authenMethodCombox.Enabled = true;
            AuthenMethodComboxSelectedIndexChanged(null, null);
            communityErrorLab.Visible = false;
        }
       
        /// <summary>
        /// Switches the inputs to v2 by disabling every v3 control, leaving only the community
        /// field for the version settings.
        /// </summary>
        private void SnmpV2RbCheckedChanged(object sender, EventArgs e)
        {
            IsSnmpCredentialsV2 = snmpV2Rb.Checked;
            comunityTb.Enabled = true;
            userNameTb.Enabled = false;
            contextTb.Enabled = false;
            authenMethodCombox.Enabled = false;
            privacyComBox.Enabled = false;
            passwordAuthenTb.Enabled = false;
            passwordPrivecyTb.Enabled = false;
            pIsKeyAuthenCb.Enabled = false;
            pIsKeyPrivacyCb.Enabled = false;
            userNameErrorLab.Visible = false;
        }

        /// <summary>
        /// With authentication None, privacy is forced to None and every password and key control
        /// is cleared and disabled. Otherwise the authentication inputs are enabled and the privacy
        /// handler settles its own controls. Both paths end with a validation run.
        /// </summary>
        private void AuthenMethodComboxSelectedIndexChanged(object sender, EventArgs e)
        {
            if ((SNMPv3AuthType) Enum.Parse(typeof (SNMPv3AuthType), authenMethodCombox.SelectedValue as string) != SNMPv3AuthType.None)
            {
                privacyComBox.Enabled = true;
                passwordAuthenTb.Enabled = true;
                pIsKeyAuthenCb.Enabled = true;
                // Null while the privacy list is still unbound during FillComboBoxes; parsing its
                // value then would fail.
                if (privacyComBox.SelectedItem != null)
                {
                    PrivacyComBoxSelectedIndexChanged(null, null);
                }
            }
            else
            {
                privacyComBox.Enabled = false;
                privacyComBox.SelectedValue = SNMPv3PrivacyType.None.ToString();
                passwordAuthenTb.Enabled = false;
                passwordAuthenTb.Text = string.Empty;
                pIsKeyAuthenCb.Enabled = false;
                pIsKeyPrivacyCb.Enabled = false;
                pIsKeyAuthenCb.Checked = false;
                pIsKeyPrivacyCb.Checked = false;
                passwordPrivecyTb.Enabled = false;
                passwordPrivecyTb.Text = string.Empty;
            }
            this.ValidateCredentials(null,null);
        }

        /// <summary>
        /// Enables the privacy password and key box only for a privacy type other than None, then
        /// revalidates.
        /// </summary>
        private void PrivacyComBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            if ((SNMPv3PrivacyType)Enum.Parse(typeof(SNMPv3PrivacyType), privacyComBox.SelectedValue as string) != SNMPv3PrivacyType.None)
            {
                passwordPrivecyTb.Enabled = true;
                pIsKeyPrivacyCb.Enabled = true;
            }
            else
            {
                passwordPrivecyTb.Enabled = false;
                pIsKeyPrivacyCb.Enabled = false;
            }
            this.ValidateCredentials(null, null);
        }

        /// <summary>
        /// Builds the credential from the inputs for the selected version and opens the test dialog
        /// modally; nothing is stored.
        /// </summary>
        private void TestBtnClick(object sender, EventArgs e)
        {
            Credential cred = snmpV2Rb.Checked ? GetSnmpCredentialsV2() : GetSnmpCredentialsV3();
            var snmpCredForm = new CredentialsTestForm(cred);
            snmpCredForm.ShowDialog();
        }

        /// <summary>
        /// Does nothing in edit mode. In add mode, choosing a shared credential loads it with the
        /// inputs locked, and Test and Add are enabled; choosing the placeholder clears and unlocks
        /// the inputs.
        /// </summary>
        private void SharedCredsComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            if (isEdit)
            {
                return;
            }
            
            var selectedCred = sharedCredsComboBox.SelectedItem.Equals(dummy);
            addBt.Enabled = testBtn.Enabled = !selectedCred;
            if (!selectedCred)
            {
                FillInputs(Tuple.Create(sharedCredsComboBox.SelectedItem as SnmpCredentials, true), !isEdit);
            }
            else
            {
                passwordAuthenTb.Text = passwordPrivecyTb.Text = comunityTb.Text = userNameTb.Text = contextTb.Text = nameTb.Text = string.Empty;
                SetInputsAvailability(true);

                // Setting false and then true makes the v2 radio button raise CheckedChanged even
                // when it was already checked, so the v2 control state is applied again.
                snmpV2Rb.Checked = false;
                snmpV2Rb.Checked = true;
            }
        }

        /// <summary>
        /// Copies a credential into the inputs. Item2 sets the shared flag, and onAdd locks all
        /// inputs so a chosen shared credential is shown read-only.
        /// </summary>
        private void FillInputs(Tuple<SnmpCredentials, bool> selectedItem, bool onAdd)
        {
            if (selectedItem.Item1 is SnmpCredentialsV2)
            {
                var credentialsV2 = selectedItem.Item1 as SnmpCredentialsV2;
                snmpV2Rb.Checked = true;
                nameTb.Text = credentialsV2.Name;
                comunityTb.Text = credentialsV2.Community;
                // Called directly because the radio button raises no event when it was already
                // checked.
                SnmpV2RbCheckedChanged(null, null);
                passwordAuthenTb.Text = passwordPrivecyTb.Text = string.Empty;
            }
            else
            {
                var credentialsV3 = selectedItem.Item1 as SnmpCredentialsV3;
                nameTb.Text = credentialsV3.Name;
                userNameTb.Text = credentialsV3.UserName;
                contextTb.Text = credentialsV3.Context;
                // Setting SelectedValue runs the authentication and privacy handlers, which set
                // the control states for these values.
                authenMethodCombox.SelectedValue = credentialsV3.AuthenticationType.ToString();
                passwordAuthenTb.Text = credentialsV3.AuthenticationPassword;
                pIsKeyAuthenCb.Checked = !credentialsV3.AuthenticationKeyIsPassword;
                privacyComBox.SelectedValue = credentialsV3.PrivacyType.ToString();
                passwordPrivecyTb.Text = credentialsV3.PrivacyPassword;
                pIsKeyPrivacyCb.Checked = !credentialsV3.PrivacyKeyIsPassword;
                snmpV3Rb.Checked = true;
            }

            isSharedCheckBox.Checked = IsShared = selectedItem.Item2;
          

            if (onAdd)
            {
                SetInputsAvailability(false);
            }
            // Validation runs last so the buttons match the loaded credential.
            ValidateCredentials(null, null);
        }
        
        /// <summary>
        /// One flag for all inputs, including the version buttons and the shared check box; the
        /// version handlers then disable controls that do not apply.
        /// </summary>
        private void SetInputsAvailability(bool enabled)
        {
            snmpV2Rb.Enabled = snmpV3Rb.Enabled = nameTb.Enabled = comunityTb.Enabled = userNameTb.Enabled = contextTb.Enabled
                = authenMethodCombox.Enabled = passwordAuthenTb.Enabled = pIsKeyAuthenCb.Enabled = pIsKeyPrivacyCb.Enabled
                = privacyComBox.Enabled = passwordPrivecyTb.Enabled = isSharedCheckBox.Enabled = enabled;
        }

        /// <summary>
        /// In edit mode, a closing that is not valid, or that comes from the user, the task
        /// manager, shutdown or an application exit, first reloads the original credential into the
        /// inputs. When shared, the inputs are then stored again, which replaces the entry the
        /// constructor deleted.
        /// </summary>
        private void AddEditSnmpCredentialFormClosing(object sender, FormClosingEventArgs e)
        {
            if (!isEdit) return;
            if(!validated || e.CloseReason == CloseReason.UserClosing || e.CloseReason == CloseReason.TaskManagerClosing || e.CloseReason == CloseReason.WindowsShutDown
                || e.CloseReason == CloseReason.ApplicationExitCall)
            FillInputs(Tuple.Create(editableCred, wasEditableShared), false);

          
            if (IsShared)
            {
                sharedCredsManager.StoreCredentials(new List<Credential> { IsSnmpCredentialsV2 ? GetSnmpCredentialsV2() : GetSnmpCredentialsV3() });
            }

        }

        /// <summary>
        /// Revalidates because the clash check against the shared store runs only while sharing is
        /// on.
        /// </summary>
        private void IsSharedCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            IsShared = isSharedCheckBox.Checked;
            ValidateCredentials(null, null);
        }
    }
}
