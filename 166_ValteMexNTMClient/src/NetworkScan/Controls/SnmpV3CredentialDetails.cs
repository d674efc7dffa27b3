/*
 * A Windows Forms control for viewing and editing an SNMPv3 credential: user name, context, an
 * authentication method with its password, and a privacy method with its password.
 * ShowCredentialDetails copies a credential into the fields. GetCredentialDetails builds a fresh
 * SnmpCredentialsV3 from the fields and keeps only the ID and Name of the last credential shown.
 * IsCredentialValid checks the user name and, under FIPS restriction, the chosen methods. Changing
 * either method combo box clears that side's password and enables or disables it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ValteMex.NTM.Client.NetworkScan.Interfaces;
using ValteMex.NTM.Common;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.NTM.Client.NetworkScan.Controls
{
    public class SnmpV3CredentialDetails : UserControl, ICredentialDetailsControl
    {
        /// <summary>
        /// The credential last loaded, or a blank one from ShowNewCredentialDetails. It supplies ID
        /// and Name to GetCredentialDetails, so it must be set before that call; the constructor
        /// does this.
        /// </summary>
        private SnmpCredentialsV3 _currentDisplayedCredentialDetails;
        private IContainer components;
        private TextBox contextTextBox;
        private Label contextLabel;
        private Label userNameErrorLabel;
        private TextBox userNameTextBox;
        private Label userNameLabel;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private CheckBox pIsKeyPrivacyCheckBox;
        private Label privFipsLbl;
        private TextBox passwordPrivacyTextBox;
        private Label lblPrivacy;
        private Label label1;
        private ComboBox privacyComBox;
        private Panel panel2;
        private Label authenMethodLabel;
        private TextBox passwordAuthenTextBox;
        private CheckBox pIsKeyAuthenCheckBox;
        private Label label3;
        private ComboBox authenMethodComBox;
        private Label authFipsLabel;

        /// <summary>
        /// Combo boxes filling with data
        /// </summary>
        private void FillComboBoxes()
        {
            // The data sources are unbound first because WinForms throws if Items is changed while
            // a DataSource is set.
            this.privacyComBox.DataSource = null;
            this.authenMethodComBox.DataSource = null;
            this.authenMethodComBox.Items.Clear();
            this.privacyComBox.Items.Clear();

            var authenMethodComBoxSource = new System.Collections.Generic.List<I18nKeyValue<string>>()
            {
                new I18nKeyValue<string>(SNMPv3AuthType.None.ToString(), Properties.Resources.LSGUICODE_AK0_92),
                new I18nKeyValue<string>(SNMPv3AuthType.MD5.ToString(), "MD5"),
                new I18nKeyValue<string>(SNMPv3AuthType.SHA1.ToString(), "SHA1")
            };

            var privacyComBoxSource = new System.Collections.Generic.List<I18nKeyValue<string>>()
            {
                new I18nKeyValue<string>(SNMPv3PrivacyType.None.ToString(), Properties.Resources.LSGUICODE_AK0_92),
                new I18nKeyValue<string>(SNMPv3PrivacyType.DES56.ToString(), "DES56"),
                new I18nKeyValue<string>(SNMPv3PrivacyType.AES128.ToString(), "AES128"),
                new I18nKeyValue<string>(SNMPv3PrivacyType.AES192.ToString(), "AES192"),
                new I18nKeyValue<string>(SNMPv3PrivacyType.AES256.ToString(), "AES256")            
            };

            // Each entry's enum name is the bound value and its text is what is displayed.
            // Enum.Parse and SelectedValue assignments rely on these name strings.
            this.authenMethodComBox.ValueMember = this.privacyComBox.ValueMember = "Item1";
            this.authenMethodComBox.DisplayMember = this.privacyComBox.DisplayMember = "Item2";

            this.authenMethodComBox.DataSource = authenMethodComBoxSource;
            this.privacyComBox.DataSource = privacyComBoxSource;

            // Index 0 is None in both lists, so a freshly filled control starts with no
            // authentication and no privacy.
            this.privacyComBox.SelectedIndex = this.authenMethodComBox.SelectedIndex = 0;
        }

        public void ShowCredentialDetails(Credential credentialDetails)
        {
            var snmpCredentialDetails = credentialDetails as SnmpCredentialsV3;
            if (snmpCredentialDetails == null)
                return;
            // Anything that is not an SnmpCredentialsV3 is ignored above, which leaves the
            // previous credential and fields in place.
            _currentDisplayedCredentialDetails = snmpCredentialDetails;
            FillComboBoxes();
            Text = Properties.Resources.LSGUICODE_IB0_10;

            userNameTextBox.Text = _currentDisplayedCredentialDetails.UserName;
            contextTextBox.Text = _currentDisplayedCredentialDetails.Context;
            // The method is selected before the password is set. A selection change fires the
            // handler that clears the password and its checkbox, so reversing the order would wipe
            // the loaded password.
            authenMethodComBox.SelectedValue = _currentDisplayedCredentialDetails.AuthenticationType.ToString();
            this.passwordAuthenTextBox.Text = _currentDisplayedCredentialDetails.AuthenticationPassword;
            // The checkbox is the inverse of the stored flag. Ticked means the text is a key, so
            // KeyIsPassword becomes false.
            this.pIsKeyAuthenCheckBox.Checked = !_currentDisplayedCredentialDetails.AuthenticationKeyIsPassword;
            privacyComBox.SelectedValue = _currentDisplayedCredentialDetails.PrivacyType.ToString();
            this.passwordPrivacyTextBox.Text = _currentDisplayedCredentialDetails.PrivacyPassword;
            this.pIsKeyPrivacyCheckBox.Checked = !_currentDisplayedCredentialDetails.PrivacyKeyIsPassword;
        }

        public void ShowNewCredentialDetails()
        {
            Clear();
            _currentDisplayedCredentialDetails = new SnmpCredentialsV3();
            Enable(true);
        }

        public Credential GetCredentialDetails()
        {
            // The selected value names are parsed back into enums, for example "SHA1" becomes
            // SNMPv3AuthType.SHA1.
            var credentialDetails = new SnmpCredentialsV3
                {
                    ID = _currentDisplayedCredentialDetails.ID,
                    Name = _currentDisplayedCredentialDetails.Name,
                    UserName = userNameTextBox.Text,
                    Context = contextTextBox.Text,
                    AuthenticationType = Enum.Parse(typeof (SNMPv3AuthType), authenMethodComBox.SelectedValue as string) is SNMPv3AuthType
                        ? (SNMPv3AuthType) Enum.Parse(typeof (SNMPv3AuthType), authenMethodComBox.SelectedValue as string) : SNMPv3AuthType.None,
                    PrivacyType = Enum.Parse(typeof (SNMPv3PrivacyType), privacyComBox.SelectedValue as string) is SNMPv3PrivacyType
                        ? (SNMPv3PrivacyType) Enum.Parse(typeof (SNMPv3PrivacyType), privacyComBox.SelectedValue as string) : SNMPv3PrivacyType.None
                };

            // Passwords are copied only for active methods, and privacy is read only inside the
            // authentication branch. With authentication None and privacy AES128, PrivacyType is
            // AES128 but PrivacyPassword is never set. Passwords lose surrounding whitespace.
            if (credentialDetails.AuthenticationType != SNMPv3AuthType.None)
            {
                credentialDetails.AuthenticationPassword = passwordAuthenTextBox.Text.Trim();
                credentialDetails.AuthenticationKeyIsPassword = !pIsKeyAuthenCheckBox.Checked;
                if (credentialDetails.PrivacyType != SNMPv3PrivacyType.None)
                {
                    credentialDetails.PrivacyPassword = passwordPrivacyTextBox.Text.Trim();
                    credentialDetails.PrivacyKeyIsPassword = !pIsKeyPrivacyCheckBox.Checked;
                }
            }
            return credentialDetails;
        }

        public bool IsCredentialValid()
        {
            userNameErrorLabel.Visible = false;

            // Trimming makes a name of only spaces count as empty. The error label shown here is
            // hidden again by UserNameTextBoxTextChanged on the next edit.
            if (string.IsNullOrEmpty(userNameTextBox.Text.Trim()))
            {
                userNameErrorLabel.Visible = true;
                return false;
            }

            if (ValteMex.Common.Utility.FIPSHelper.FIPSRestrictionEnabled)
            {
                // Both warnings are hidden first so a warning from an earlier check does not
                // linger. Authentication is tested before privacy, so MD5 with DES56 shows only
                // the MD5 warning.
                this.authFipsLabel.Visible = false;
                this.privFipsLbl.Visible = false;
                // This compares the selected item's text with the enum name.
                if (authenMethodComBox.SelectedItem.ToString().Equals(SNMPv3AuthType.MD5.ToString()))
                {
                    this.authFipsLabel.Visible = true;
                    return false;
                }
                else if (privacyComBox.SelectedItem.ToString().Equals(SNMPv3PrivacyType.DES56.ToString()))
                {
                    this.privFipsLbl.Visible = true;
                    return false;
                }          
            }

            return true;
        }

        public void Clear()
        {
            // Selecting None below fires the selection handlers, which also disable both password
            // boxes and their checkboxes.
            userNameTextBox.Clear();
            contextTextBox.Clear();
            authenMethodComBox.SelectedValue = SNMPv3AuthType.None.ToString();
            this.passwordAuthenTextBox.Clear();
            this.pIsKeyAuthenCheckBox.Checked = false;
            privacyComBox.SelectedValue = SNMPv3PrivacyType.None.ToString();
            this.passwordPrivacyTextBox.Clear();
            this.pIsKeyPrivacyCheckBox.Checked = false;
        }

        public void Enable(bool enable)
        {
            Enabled = enable;
        }

        /// <summary>
        /// Order matters: the controls must exist before binding, and the lists must be bound
        /// before ShowNewCredentialDetails calls Clear, which selects None by value.
        /// </summary>
        public SnmpV3CredentialDetails()
        {
            InitializeComponent();
            FillComboBoxes();
            ShowNewCredentialDetails();
        }

        private void UserNameTextBoxTextChanged(object sender, EventArgs e)
        {
            userNameErrorLabel.Visible = false;
        }

        /// <summary>
        /// On Privacy Combo Box Selected Index Changed -> clear fields
        /// </summary>
        private void PrivacyComBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            
            // The selection can be null while FillComboBoxes rebinds the list, so nothing is
            // touched then.
            if (privacyComBox.SelectedItem != null)
            {
                // The password fields are enabled only for a real cipher. The text and checkbox
                // are reset on every change, so a password never carries over from one method to
                // another.
                var status = !privacyComBox.SelectedItem.ToString().Equals(SNMPv3PrivacyType.None.ToString());
                this.label1.Enabled = status;
                this.passwordPrivacyTextBox.Text = string.Empty;
                this.passwordPrivacyTextBox.Enabled = status;
                this.pIsKeyPrivacyCheckBox.Checked = false;
                this.pIsKeyPrivacyCheckBox.Enabled = status;
            }
        }

        /// <summary>
        /// On Authentication Method Combo Box Selected Index Changed -> clear fields 
        /// </summary>
        private void AuthenMethodComBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            if (authenMethodComBox.SelectedItem != null)
            {
                // This mirrors the privacy handler for the authentication side: None disables its
                // password box, label and checkbox.
                var status = !authenMethodComBox.SelectedItem.ToString().Equals(SNMPv3AuthType.None.ToString());
                this.label3.Enabled = status;
                this.passwordAuthenTextBox.Text = string.Empty;
                this.passwordAuthenTextBox.Enabled = status;
                this.pIsKeyAuthenCheckBox.Checked = false;
                this.pIsKeyAuthenCheckBox.Enabled = status;
            }
        }

        public void SetHelpLink(string linkData)
        {
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the component container is disposed here; child controls are released by
            // base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both password boxes mask input with '*' and, like the name and context boxes, accept at
        /// most 50 characters. The required-name and FIPS warnings start hidden and are toggled by
        /// IsCredentialValid. Layout is suspended until all controls are added.
        /// </summary>
        private void InitializeComponent()
        {
            this.contextTextBox = new System.Windows.Forms.TextBox();
            this.contextLabel = new System.Windows.Forms.Label();
            this.userNameErrorLabel = new System.Windows.Forms.Label();
            this.userNameTextBox = new System.Windows.Forms.TextBox();
            this.userNameLabel = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pIsKeyPrivacyCheckBox = new System.Windows.Forms.CheckBox();
            this.privFipsLbl = new System.Windows.Forms.Label();
            this.passwordPrivacyTextBox = new System.Windows.Forms.TextBox();
            this.lblPrivacy = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.privacyComBox = new System.Windows.Forms.ComboBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.authenMethodLabel = new System.Windows.Forms.Label();
            this.passwordAuthenTextBox = new System.Windows.Forms.TextBox();
            this.pIsKeyAuthenCheckBox = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.authenMethodComBox = new System.Windows.Forms.ComboBox();
            this.authFipsLabel = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextTextBox
            // 
            this.contextTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.contextTextBox.Location = new System.Drawing.Point(2, 68);
            this.contextTextBox.MaxLength = 50;
            this.contextTextBox.Name = "contextTextBox";
            this.contextTextBox.Size = new System.Drawing.Size(627, 20);
            this.contextTextBox.TabIndex = 637;
            // 
            // contextLabel
            // 
            this.contextLabel.AutoSize = true;
            this.contextLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.contextLabel.Location = new System.Drawing.Point(0, 52);
            this.contextLabel.Name = "contextLabel";
            this.contextLabel.Size = new System.Drawing.Size(46, 13);
            this.contextLabel.TabIndex = 636;
            this.contextLabel.Text = "&Context:";
            // 
            // userNameErrorLabel
            // 
            this.userNameErrorLabel.AutoSize = true;
            this.userNameErrorLabel.ForeColor = System.Drawing.Color.Red;
            this.userNameErrorLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.userNameErrorLabel.Location = new System.Drawing.Point(-3, 39);
            this.userNameErrorLabel.Name = "userNameErrorLabel";
            this.userNameErrorLabel.Size = new System.Drawing.Size(118, 13);
            this.userNameErrorLabel.TabIndex = 635;
            this.userNameErrorLabel.Text = "* User Name is required";
            this.userNameErrorLabel.Visible = false;
            // 
            // userNameTextBox
            // 
            this.userNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.userNameTextBox.Location = new System.Drawing.Point(2, 16);
            this.userNameTextBox.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.userNameTextBox.MaxLength = 50;
            this.userNameTextBox.Name = "userNameTextBox";
            this.userNameTextBox.Size = new System.Drawing.Size(627, 20);
            this.userNameTextBox.TabIndex = 634;
            this.userNameTextBox.TextChanged += new System.EventHandler(this.UserNameTextBoxTextChanged);
            // 
            // userNameLabel
            // 
            this.userNameLabel.AutoSize = true;
            this.userNameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.userNameLabel.Location = new System.Drawing.Point(0, 0);
            this.userNameLabel.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.userNameLabel.Name = "userNameLabel";
            this.userNameLabel.Size = new System.Drawing.Size(63, 13);
            this.userNameLabel.TabIndex = 633;
            this.userNameLabel.Text = "&User Name:";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 94);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(624, 115);
            this.tableLayoutPanel1.TabIndex = 652;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pIsKeyPrivacyCheckBox);
            this.panel1.Controls.Add(this.privFipsLbl);
            this.panel1.Controls.Add(this.passwordPrivacyTextBox);
            this.panel1.Controls.Add(this.lblPrivacy);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.privacyComBox);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(315, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(306, 109);
            this.panel1.TabIndex = 0;
            // 
            // pIsKeyPrivacyCheckBox
            // 
            this.pIsKeyPrivacyCheckBox.AutoSize = true;
            this.pIsKeyPrivacyCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pIsKeyPrivacyCheckBox.Location = new System.Drawing.Point(9, 88);
            this.pIsKeyPrivacyCheckBox.Margin = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.pIsKeyPrivacyCheckBox.Name = "pIsKeyPrivacyCheckBox";
            this.pIsKeyPrivacyCheckBox.Size = new System.Drawing.Size(111, 17);
            this.pIsKeyPrivacyCheckBox.TabIndex = 654;
            this.pIsKeyPrivacyCheckBox.Text = "Password is a key";
            this.pIsKeyPrivacyCheckBox.UseVisualStyleBackColor = true;
            // 
            // privFipsLbl
            // 
            this.privFipsLbl.AutoSize = true;
            this.privFipsLbl.ForeColor = System.Drawing.Color.Red;
            this.privFipsLbl.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.privFipsLbl.Location = new System.Drawing.Point(119, 19);
            this.privFipsLbl.Margin = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.privFipsLbl.Name = "privFipsLbl";
            this.privFipsLbl.Size = new System.Drawing.Size(188, 13);
            this.privFipsLbl.TabIndex = 655;
            this.privFipsLbl.Text = "* DES56 method is not FIPS compliant";
            this.privFipsLbl.Visible = false;
            // 
            // passwordPrivacyTextBox
            // 
            this.passwordPrivacyTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.passwordPrivacyTextBox.Location = new System.Drawing.Point(9, 62);
            this.passwordPrivacyTextBox.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.passwordPrivacyTextBox.MaxLength = 50;
            this.passwordPrivacyTextBox.Name = "passwordPrivacyTextBox";
            this.passwordPrivacyTextBox.PasswordChar = '*';
            this.passwordPrivacyTextBox.Size = new System.Drawing.Size(297, 20);
            this.passwordPrivacyTextBox.TabIndex = 653;
            // 
            // lblPrivacy
            // 
            this.lblPrivacy.AutoSize = true;
            this.lblPrivacy.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblPrivacy.Location = new System.Drawing.Point(-3, 0);
            this.lblPrivacy.Name = "lblPrivacy";
            this.lblPrivacy.Size = new System.Drawing.Size(145, 13);
            this.lblPrivacy.TabIndex = 651;
            this.lblPrivacy.Text = "Privacy / Encryption Method:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(6, 46);
            this.label1.Margin = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(85, 13);
            this.label1.TabIndex = 656;
            this.label1.Text = "Password / Key:";
            // 
            // privacyComBox
            // 
            this.privacyComBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.privacyComBox.FormattingEnabled = true;
            this.privacyComBox.Location = new System.Drawing.Point(9, 16);
            this.privacyComBox.Margin = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.privacyComBox.Name = "privacyComBox";
            this.privacyComBox.Size = new System.Drawing.Size(105, 21);
            this.privacyComBox.TabIndex = 652;
            this.privacyComBox.SelectedIndexChanged += new System.EventHandler(this.PrivacyComBoxSelectedIndexChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.authenMethodLabel);
            this.panel2.Controls.Add(this.passwordAuthenTextBox);
            this.panel2.Controls.Add(this.pIsKeyAuthenCheckBox);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.authenMethodComBox);
            this.panel2.Controls.Add(this.authFipsLabel);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(3, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(306, 109);
            this.panel2.TabIndex = 1;
            // 
            // authenMethodLabel
            // 
            this.authenMethodLabel.AutoSize = true;
            this.authenMethodLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.authenMethodLabel.Location = new System.Drawing.Point(2, 0);
            this.authenMethodLabel.Name = "authenMethodLabel";
            this.authenMethodLabel.Size = new System.Drawing.Size(117, 13);
            this.authenMethodLabel.TabIndex = 646;
            this.authenMethodLabel.Text = "Authentication Method:";
            // 
            // passwordAuthenTextBox
            // 
            this.passwordAuthenTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.passwordAuthenTextBox.Location = new System.Drawing.Point(11, 62);
            this.passwordAuthenTextBox.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.passwordAuthenTextBox.MaxLength = 50;
            this.passwordAuthenTextBox.Name = "passwordAuthenTextBox";
            this.passwordAuthenTextBox.PasswordChar = '*';
            this.passwordAuthenTextBox.Size = new System.Drawing.Size(291, 20);
            this.passwordAuthenTextBox.TabIndex = 651;
            // 
            // pIsKeyAuthenCheckBox
            // 
            this.pIsKeyAuthenCheckBox.AutoSize = true;
            this.pIsKeyAuthenCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pIsKeyAuthenCheckBox.Location = new System.Drawing.Point(14, 88);
            this.pIsKeyAuthenCheckBox.Margin = new System.Windows.Forms.Padding(20, 3, 3, 3);
            this.pIsKeyAuthenCheckBox.Name = "pIsKeyAuthenCheckBox";
            this.pIsKeyAuthenCheckBox.Size = new System.Drawing.Size(111, 17);
            this.pIsKeyAuthenCheckBox.TabIndex = 650;
            this.pIsKeyAuthenCheckBox.Text = "Password is a key";
            this.pIsKeyAuthenCheckBox.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(11, 46);
            this.label3.Margin = new System.Windows.Forms.Padding(20, 0, 3, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(85, 13);
            this.label3.TabIndex = 649;
            this.label3.Text = "Password / Key:";
            // 
            // authenMethodComBox
            // 
            this.authenMethodComBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.authenMethodComBox.FormattingEnabled = true;
            this.authenMethodComBox.Location = new System.Drawing.Point(14, 19);
            this.authenMethodComBox.Margin = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.authenMethodComBox.Name = "authenMethodComBox";
            this.authenMethodComBox.Size = new System.Drawing.Size(105, 21);
            this.authenMethodComBox.TabIndex = 647;
            this.authenMethodComBox.SelectedIndexChanged += new System.EventHandler(this.AuthenMethodComBoxSelectedIndexChanged);
            // 
            // authFipsLabel
            // 
            this.authFipsLabel.AutoSize = true;
            this.authFipsLabel.ForeColor = System.Drawing.Color.Red;
            this.authFipsLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.authFipsLabel.Location = new System.Drawing.Point(124, 19);
            this.authFipsLabel.Margin = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.authFipsLabel.Name = "authFipsLabel";
            this.authFipsLabel.Size = new System.Drawing.Size(177, 13);
            this.authFipsLabel.TabIndex = 648;
            this.authFipsLabel.Text = "* MD5 method is not FIPS compliant";
            this.authFipsLabel.Visible = false;
            // 
            // SnmpV3CredentialDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.contextTextBox);
            this.Controls.Add(this.contextLabel);
            this.Controls.Add(this.userNameErrorLabel);
            this.Controls.Add(this.userNameTextBox);
            this.Controls.Add(this.userNameLabel);
            this.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.MinimumSize = new System.Drawing.Size(0, 230);
            this.Name = "SnmpV3CredentialDetails";
            this.Size = new System.Drawing.Size(630, 230);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
