/*
 * Lets the user pick online or offline activation, enter an activation key and optionally set up
 * an HTTP proxy with credentials. InitializeScene sets the captions and fills the proxy fields
 * from the wizard form's stored proxy settings. After that, every control change runs GetState,
 * which enables or disables inputs, rebuilds wizardForm.ProxySettings, stores or clears the
 * activation key and raises a scene state change. GetNextScene then saves the proxy settings and
 * moves to user registration when the online option is chosen, or to offline activation otherwise.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.UI.Properties;
using ValteMex.Licensing.Gen4.Utils;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.UI.ActivationWizardScenes
{
    internal class ActivationEntry : ActivationSceneBase
    {
        /// <summary>
        /// Used only to record a failure to open the customer portal link.
        /// </summary>
        private static readonly Log _log = new Log();

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.TextBox activationKeyBox;
        private System.Windows.Forms.Label activationKeyLabel;
        private System.Windows.Forms.RadioButton connectedNoButton;
        private System.Windows.Forms.RadioButton connectedYesButton;
        private System.Windows.Forms.TextBox proxyPortTextbox;
        private System.Windows.Forms.TextBox proxyHostTextbox;
        private System.Windows.Forms.Label proxyAddrCaption;
        private System.Windows.Forms.Panel proxyPanel;
        private System.Windows.Forms.Label proxyPortCaption;
        private System.Windows.Forms.CheckBox useProxyChkBox;
        private System.Windows.Forms.LinkLabel activationKeyFoundLnkLabel;
        private System.Windows.Forms.Label connectedNoLabel;
        private System.Windows.Forms.TextBox proxyPasswordTextBox;
        private System.Windows.Forms.TextBox proxyUsernameTextBox;
        private System.Windows.Forms.Label proxyPasswordCaption;
        private System.Windows.Forms.Label proxyUsernameCaption;
        private System.Windows.Forms.CheckBox useProxyAuthenticationChkBox;

        /// <summary>
        /// Throws before any controls are built when the product name is null or empty, so a scene
        /// is never created without one.
        /// </summary>
        public ActivationEntry(ILicenseServices services, ActivationParameters activationParams)
            : base(services, activationParams)
        {
            if (string.IsNullOrEmpty(this.activationParameters.ProductName))
            {
                throw new ArgumentNullException("productName");
            }

            this.InitializeComponent();

            this.UpdateTexts();
        }

        /// <summary>
        /// InitializeScene later replaces every caption set here with its own resource strings.
        /// </summary>
        private void UpdateTexts()
        {
            this.activationKeyLabel.Text = Resources.LICFCODE_AK0_10;
            this.proxyAddrCaption.Text = Resources.ActivationEntry_Proxy_Address_Lbl;
            this.proxyPortCaption.Text = Resources.LICFCODE_AK0_11;
            this.useProxyChkBox.Text = Resources.LICFCODE_AK0_12;
            this.activationKeyFoundLnkLabel.Text = Resources.LICFCODE_AK0_13;
            this.connectedNoLabel.Text = Resources.LICFCODE_AK0_14;
        }

        public override ActivationSceneBase GetNextScene()
        {
            // Raises an all-false state before choosing the next scene, whichever branch is taken.
            RaiseStateChanged(new SceneStateChangeEventArgs(false, false, false));

            if (this.connectedYesButton.Checked)
            {
                // Persists the settings last rebuilt by GetState, so they match the fields as they
                // stood at the final control change.
                wizardForm.SaveProxySettings(this.Services);
                return new UserRegistration(this.Services, this.activationParameters);
            }

            return new ActivationOffline(this.activationParameters);
        }

        public override void InitializeScene()
        {
            this.activationKeyLabel.Text = SceneResourceManager.GetString("ActivationEntry_KeyInput");

            // The portal URL is placed into the resource text and then located in the result to
            // work out the clickable range.
            string portalConnectedText = string.Format(Resources.ActivationEntry_Connected_Yes, Resources.CustomerPortalURL);
            this.activationKeyFoundLnkLabel.Text = portalConnectedText;
            int portalURLStartPos = portalConnectedText.LastIndexOf(Resources.CustomerPortalURL);
            // For example, if the URL starts at index 120, the link covers 120 up to 120 plus the
            // URL length. If the URL is not found, the LinkArea of (0, 0) set during control setup
            // stays in place.
            if (portalURLStartPos >= 0)
            {
                this.activationKeyFoundLnkLabel.LinkArea = new LinkArea(portalURLStartPos, Resources.CustomerPortalURL.Length);
            }

            this.connectedNoLabel.Text = Resources.ActivationEntry_Connected_No;
            this.useProxyChkBox.Text = Resources.ActivationEntry_Proxy_Caption;
            this.proxyAddrCaption.Text = Resources.ActivationEntry_Proxy_Address_Lbl;
            this.proxyPortCaption.Text = Resources.ActivationEntry_Proxy_Port_Lbl;
            this.proxyPasswordCaption.Text = Resources.ActivationEntry_Proxy_Password_Lbl;
            this.proxyUsernameCaption.Text = Resources.ActivationEntry_Proxy_Username_Lbl;
            this.useProxyAuthenticationChkBox.Text = Resources.ActivationEntry_Proxy_UseAuthentication_Lbl;
            // Filling the fields runs GetState, which can raise a permissive state. The all-false
            // event on the next line is sent after it, so it is the last state raised during
            // initialization.
            this.FillInProxySettings();
            RaiseStateChanged(new SceneStateChangeEventArgs(false, false, false));
        }

        private void FillInProxySettings()
        {
            // Assigning the text boxes fires TextChanged, which runs GetState and replaces
            // wizardForm.ProxySettings with a new object. For that reason, all later reads go
            // through this local reference, taken before the first assignment.
            var proxySettings = wizardForm.ProxySettings.Clone();
            this.proxyHostTextbox.Text = proxySettings.GetHost();
            this.proxyPortTextbox.Text = proxySettings.GetPort()?.ToString(CultureInfo.InvariantCulture) ?? string.Empty;
            // The proxy box is ticked only when proxy use is not disallowed and a non-blank host
            // was loaded.
            this.useProxyChkBox.Checked = !proxySettings.DisallowProxyUse && !string.IsNullOrWhiteSpace(this.proxyHostTextbox.Text);
            this.useProxyAuthenticationChkBox.Checked = !string.IsNullOrWhiteSpace(proxySettings.Username);
            this.proxyUsernameTextBox.Text = proxySettings.Username;
            this.proxyPasswordTextBox.Text = proxySettings.Password;
            // Called directly so the state is still recomputed when the assignments left every
            // value unchanged and raised no change event.
            this.GetState();
        }

        protected override void SceneControlChangedEventHandler(object sender, EventArgs e)
        {
            this.GetState();
        }

        public override void GetState()
        {
            // The proxy settings are rebuilt from nothing on each call. When the proxy is unticked
            // or no valid port is entered, they stay as a default ProxyDetails.
            wizardForm.ProxySettings = new ProxyDetails();
            if (this.connectedNoButton.Checked)
            {
                //disable all
                this.proxyHostTextbox.Enabled = false;
                this.proxyPortTextbox.Enabled = false;
                this.proxyUsernameTextBox.Enabled = false;
                this.proxyPasswordTextBox.Enabled = false;
                this.useProxyChkBox.Enabled = false;
                this.useProxyAuthenticationChkBox.Enabled = false;
                this.activationKeyBox.Enabled = false;
                // Choosing offline lets the wizard continue without any key or proxy input.
                this.RaiseStateChanged(new SceneStateChangeEventArgs(false, true, false));
            }
            else
            {
                this.activationKeyBox.Enabled = true;
                this.useProxyChkBox.Enabled = true;
                if (this.useProxyChkBox.Checked)
                {
                    this.proxyHostTextbox.Enabled = true;
                    this.proxyPortTextbox.Enabled = true;
                    this.useProxyAuthenticationChkBox.Enabled = true;
                    var proxyAuthNeeded = this.useProxyAuthenticationChkBox.Checked;
                    this.proxyUsernameTextBox.Enabled = proxyAuthNeeded;
                    this.proxyPasswordTextBox.Enabled = proxyAuthNeeded;

                    // The port stays 0 unless both the host and the port text are non-empty.
                    int port = 0;
                    if (!string.IsNullOrEmpty(this.proxyHostTextbox.Text) && !string.IsNullOrEmpty(this.proxyPortTextbox.Text))
                    {
                        try
                        {
                            // Non-numeric or overflowing text throws and is swallowed, leaving the
                            // port at 0. For example, "8080" gives 8080, "80a" gives 0 and "-1"
                            // gives -1.
                            port = int.Parse(this.proxyPortTextbox.Text);
                        }
                        catch
                        {
                            //do nothing
                        }
                    }

                    // Only a positive port counts, so 0 from a failed parse and negative input
                    // both block the wizard.
                    if (port > 0)
                    {
                        wizardForm.ProxySettings.DisallowProxyUse = false;
                        wizardForm.ProxySettings.ProxyUri = $"http://{this.proxyHostTextbox.Text}:{port}";
                        // Credentials are kept only while the authentication box is ticked;
                        // otherwise they are cleared to null.
                        wizardForm.ProxySettings.Username = proxyAuthNeeded ? this.proxyUsernameTextBox.Text : null;
                        wizardForm.ProxySettings.Password = proxyAuthNeeded ? this.proxyPasswordTextBox.Text : null;
                        if (this.connectedYesButton.Checked && Utility.IsValidKeyFormat(this.activationKeyBox.Text))
                        {
                            this.activationParameters.ActivationKey = this.activationKeyBox.Text;
                            // Continuing is blocked when authentication is ticked but the username
                            // is blank. An empty password is allowed.
                            this.RaiseStateChanged(
                                proxyAuthNeeded && string.IsNullOrWhiteSpace(wizardForm.ProxySettings.Username) ?
                                new SceneStateChangeEventArgs(false, false, false) :
                                new SceneStateChangeEventArgs(false, true, false)
                                );
                        }
                        else
                        {
                            // The key is cleared so that a key from an earlier valid entry does
                            // not linger after the text becomes invalid.
                            this.activationParameters.ActivationKey = null;
                            this.RaiseStateChanged(new SceneStateChangeEventArgs(false, false, false));
                        }
                    }
                    else
                    {
                        this.RaiseStateChanged(new SceneStateChangeEventArgs(false, false, false));
                    }
                }
                else
                {
                    this.proxyHostTextbox.Enabled = false;
                    this.proxyPortTextbox.Enabled = false;
                    this.useProxyAuthenticationChkBox.Enabled = false;
                    this.proxyUsernameTextBox.Enabled = false;
                    this.proxyPasswordTextBox.Enabled = false;

                    // With no proxy in use, only the activation key format decides whether the
                    // wizard may continue.
                    if (this.connectedYesButton.Checked && Utility.IsValidKeyFormat(this.activationKeyBox.Text))
                    {
                        this.activationParameters.ActivationKey = this.activationKeyBox.Text;
                        this.RaiseStateChanged(new SceneStateChangeEventArgs(false, true, false));
                    }
                    else
                    {
                        this.activationParameters.ActivationKey = null;
                        this.RaiseStateChanged(new SceneStateChangeEventArgs(false, false, false));
                    }
                }
            }
        }

        /// <summary>
        /// Opens the portal URL with Process.Start. Any exception is logged and not rethrown, so
        /// the wizard stays open.
        /// </summary>
        private void activationKeyFoundLnkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string sUrl = Resources.CustomerPortalURL;
            try
            {
                if (sUrl != null)
                {
                    System.Diagnostics.Process.Start(sUrl);
                }
            }
            catch (Exception ex)
            {
                _log.Error("Unable to open portal URL in browser.", ex);
            }
        }

        /// <summary>
        /// A click anywhere on the label selects the online option, which triggers GetState through
        /// CheckedChanged.
        /// </summary>
        private void activationKeyFoundLnkLabel_Click(object sender, EventArgs e)
        {
            this.connectedYesButton.Checked = true;
        }

        /// <summary>
        /// Makes the text beside the offline radio button act as part of that button.
        /// </summary>
        private void connectedNoLabel_Click(object sender, EventArgs e)
        {
            this.connectedNoButton.Checked = true;
        }

        protected override void Dispose(bool disposing)
        {
            // Only managed components are released, and only when disposing explicitly.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places the controls. Every input raises SceneControlChangedEventHandler, so
        /// each edit or toggle reruns GetState. The online option starts selected, the proxy fields
        /// start disabled and the key box takes at most 39 characters.
        /// </summary>
        private void InitializeComponent()
        {
            this.activationKeyBox = new TextBox();
            this.activationKeyLabel = new Label();
            this.connectedNoButton = new RadioButton();
            this.connectedYesButton = new RadioButton();
            this.proxyPortTextbox = new TextBox();
            this.proxyHostTextbox = new TextBox();
            this.proxyAddrCaption = new Label();
            this.proxyPanel = new Panel();
            this.useProxyAuthenticationChkBox = new CheckBox();
            this.proxyPortCaption = new Label();
            this.proxyPasswordTextBox = new TextBox();
            this.proxyUsernameTextBox = new TextBox();
            this.proxyPasswordCaption = new Label();
            this.proxyUsernameCaption = new Label();
            this.useProxyChkBox = new CheckBox();
            this.activationKeyFoundLnkLabel = new LinkLabel();
            this.connectedNoLabel = new Label();
            this.proxyPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // activationKeyBox
            // 
            this.activationKeyBox.Location = new System.Drawing.Point(53, 98);
            this.activationKeyBox.MaxLength = 39;
            this.activationKeyBox.Name = "activationKeyBox";
            this.activationKeyBox.Size = new System.Drawing.Size(275, 20);
            this.activationKeyBox.TabIndex = 1;
            this.activationKeyBox.TextChanged += new EventHandler(this.SceneControlChangedEventHandler);
            // 
            // activationKeyLabel
            // 
            this.activationKeyLabel.AutoSize = true;
            this.activationKeyLabel.Location = new System.Drawing.Point(50, 82);
            this.activationKeyLabel.Name = "activationKeyLabel";
            this.activationKeyLabel.Size = new System.Drawing.Size(161, 13);
            this.activationKeyLabel.TabIndex = 13;
            this.activationKeyLabel.Text = "Please enter your activation key:";
            // 
            // connectedNoButton
            // 
            this.connectedNoButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.connectedNoButton.AutoSize = true;
            this.connectedNoButton.Location = new System.Drawing.Point(30, 279);
            this.connectedNoButton.Name = "connectedNoButton";
            this.connectedNoButton.Size = new System.Drawing.Size(14, 13);
            this.connectedNoButton.TabIndex = 18;
            this.connectedNoButton.UseVisualStyleBackColor = true;
            this.connectedNoButton.CheckedChanged += new EventHandler(this.SceneControlChangedEventHandler);
            // 
            // connectedYesButton
            // 
            this.connectedYesButton.AutoSize = true;
            this.connectedYesButton.Checked = true;
            this.connectedYesButton.Location = new System.Drawing.Point(30, 18);
            this.connectedYesButton.Name = "connectedYesButton";
            this.connectedYesButton.Size = new System.Drawing.Size(14, 13);
            this.connectedYesButton.TabIndex = 0;
            this.connectedYesButton.TabStop = true;
            this.connectedYesButton.UseVisualStyleBackColor = true;
            this.connectedYesButton.CheckedChanged += new EventHandler(this.SceneControlChangedEventHandler);
            // 
            // proxyPortTextbox
            // 
            this.proxyPortTextbox.Enabled = false;
            this.proxyPortTextbox.Location = new System.Drawing.Point(258, 48);
            this.proxyPortTextbox.Name = "proxyPortTextbox";
            this.proxyPortTextbox.Size = new System.Drawing.Size(54, 20);
            this.proxyPortTextbox.TabIndex = 1;
            this.proxyPortTextbox.TextChanged += new EventHandler(this.SceneControlChangedEventHandler);
            // 
            // proxyHostTextbox
            // 
            this.proxyHostTextbox.Enabled = false;
            this.proxyHostTextbox.Location = new System.Drawing.Point(8, 48);
            this.proxyHostTextbox.Name = "proxyHostTextbox";
            this.proxyHostTextbox.Size = new System.Drawing.Size(213, 20);
            this.proxyHostTextbox.TabIndex = 0;
            this.proxyHostTextbox.TextChanged += new EventHandler(this.SceneControlChangedEventHandler);
            // 
            // proxyAddrCaption
            // 
            this.proxyAddrCaption.AutoSize = true;
            this.proxyAddrCaption.Location = new System.Drawing.Point(5, 31);
            this.proxyAddrCaption.Name = "proxyAddrCaption";
            this.proxyAddrCaption.Size = new System.Drawing.Size(76, 13);
            this.proxyAddrCaption.TabIndex = 1;
            this.proxyAddrCaption.Text = "Proxy address:";
            // 
            // proxyPanel
            // 
            this.proxyPanel.BackColor = System.Drawing.Color.Gainsboro;
            this.proxyPanel.Controls.Add(this.useProxyAuthenticationChkBox);
            this.proxyPanel.Controls.Add(this.proxyPortTextbox);
            this.proxyPanel.Controls.Add(this.proxyPortCaption);
            this.proxyPanel.Controls.Add(this.proxyPasswordTextBox);
            this.proxyPanel.Controls.Add(this.proxyUsernameTextBox);
            this.proxyPanel.Controls.Add(this.proxyPasswordCaption);
            this.proxyPanel.Controls.Add(this.proxyHostTextbox);
            this.proxyPanel.Controls.Add(this.proxyUsernameCaption);
            this.proxyPanel.Controls.Add(this.proxyAddrCaption);
            this.proxyPanel.Controls.Add(this.useProxyChkBox);
            this.proxyPanel.Location = new System.Drawing.Point(53, 124);
            this.proxyPanel.Name = "proxyPanel";
            this.proxyPanel.Size = new System.Drawing.Size(322, 144);
            this.proxyPanel.TabIndex = 21;
            // 
            // useProxyAuthenticationChkBox
            // 
            this.useProxyAuthenticationChkBox.AutoSize = true;
            this.useProxyAuthenticationChkBox.Location = new System.Drawing.Point(8, 74);
            this.useProxyAuthenticationChkBox.Name = "useProxyAuthenticationChkBox";
            this.useProxyAuthenticationChkBox.Size = new System.Drawing.Size(162, 17);
            this.useProxyAuthenticationChkBox.TabIndex = 5;
            this.useProxyAuthenticationChkBox.Text = "Proxy requires authentication";
            this.useProxyAuthenticationChkBox.UseVisualStyleBackColor = true;
            this.useProxyAuthenticationChkBox.CheckedChanged += new EventHandler(this.SceneControlChangedEventHandler);
            // 
            // proxyPortCaption
            // 
            this.proxyPortCaption.AutoSize = true;
            this.proxyPortCaption.Location = new System.Drawing.Point(255, 31);
            this.proxyPortCaption.Name = "proxyPortCaption";
            this.proxyPortCaption.Size = new System.Drawing.Size(58, 13);
            this.proxyPortCaption.TabIndex = 3;
            this.proxyPortCaption.Text = "Proxy Port:";
            // 
            // proxyPasswordTextBox
            // 
            this.proxyPasswordTextBox.Enabled = false;
            this.proxyPasswordTextBox.Location = new System.Drawing.Point(173, 110);
            this.proxyPasswordTextBox.Name = "proxyPasswordTextBox";
            this.proxyPasswordTextBox.PasswordChar = '*';
            this.proxyPasswordTextBox.Size = new System.Drawing.Size(140, 20);
            this.proxyPasswordTextBox.TabIndex = 3;
            this.proxyPasswordTextBox.TextChanged += new EventHandler(this.SceneControlChangedEventHandler);
            // 
            // proxyUsernameTextBox
            // 
            this.proxyUsernameTextBox.Enabled = false;
            this.proxyUsernameTextBox.Location = new System.Drawing.Point(8, 110);
            this.proxyUsernameTextBox.Name = "proxyUsernameTextBox";
            this.proxyUsernameTextBox.Size = new System.Drawing.Size(140, 20);
            this.proxyUsernameTextBox.TabIndex = 2;
            this.proxyUsernameTextBox.TextChanged += new EventHandler(this.SceneControlChangedEventHandler);
            // 
            // proxyPasswordCaption
            // 
            this.proxyPasswordCaption.AutoSize = true;
            this.proxyPasswordCaption.Location = new System.Drawing.Point(170, 94);
            this.proxyPasswordCaption.Name = "proxyPasswordCaption";
            this.proxyPasswordCaption.Size = new System.Drawing.Size(56, 13);
            this.proxyPasswordCaption.TabIndex = 1;
            this.proxyPasswordCaption.Text = "Password:";
            // 
            // proxyUsernameCaption
            // 
            this.proxyUsernameCaption.AutoSize = true;
            this.proxyUsernameCaption.Location = new System.Drawing.Point(5, 94);
            this.proxyUsernameCaption.Name = "proxyUsernameCaption";
            this.proxyUsernameCaption.Size = new System.Drawing.Size(58, 13);
            this.proxyUsernameCaption.TabIndex = 1;
            this.proxyUsernameCaption.Text = "Username:";
            // 
            // useProxyChkBox
            // 
            this.useProxyChkBox.AutoSize = true;
            this.useProxyChkBox.Location = new System.Drawing.Point(8, 7);
            this.useProxyChkBox.Name = "useProxyChkBox";
            this.useProxyChkBox.Size = new System.Drawing.Size(117, 17);
            this.useProxyChkBox.TabIndex = 0;
            this.useProxyChkBox.Text = "Use a proxy server:";
            this.useProxyChkBox.UseVisualStyleBackColor = true;
            this.useProxyChkBox.CheckedChanged += new EventHandler(this.SceneControlChangedEventHandler);
            // 
            // activationKeyFoundLnkLabel
            // 
            this.activationKeyFoundLnkLabel.AutoSize = true;
            this.activationKeyFoundLnkLabel.LinkArea = new LinkArea(0, 0);
            this.activationKeyFoundLnkLabel.Location = new System.Drawing.Point(50, 18);
            this.activationKeyFoundLnkLabel.MaximumSize = new System.Drawing.Size(343, 0);
            this.activationKeyFoundLnkLabel.Name = "activationKeyFoundLnkLabel";
            this.activationKeyFoundLnkLabel.Size = new System.Drawing.Size(340, 39);
            this.activationKeyFoundLnkLabel.TabIndex = 22;
            this.activationKeyFoundLnkLabel.Text = "I have  internet access and an activation key from my customer portal license mana" +
    "gement page. Activation keys can be found by logging in to the customer portal a" +
    "t {0}.";
            this.activationKeyFoundLnkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.activationKeyFoundLnkLabel_LinkClicked);
            this.activationKeyFoundLnkLabel.Click += new EventHandler(this.activationKeyFoundLnkLabel_Click);
            // 
            // connectedNoLabel
            // 
            this.connectedNoLabel.Location = new System.Drawing.Point(53, 279);
            this.connectedNoLabel.Name = "connectedNoLabel";
            this.connectedNoLabel.Size = new System.Drawing.Size(340, 52);
            this.connectedNoLabel.TabIndex = 23;
            this.connectedNoLabel.Text = "No, I don't have internet access";
            this.connectedNoLabel.Click += new EventHandler(this.connectedNoLabel_Click);
            // 
            // ActivationEntry
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.connectedNoLabel);
            this.Controls.Add(this.activationKeyFoundLnkLabel);
            this.Controls.Add(this.proxyPanel);
            this.Controls.Add(this.connectedNoButton);
            this.Controls.Add(this.connectedYesButton);
            this.Controls.Add(this.activationKeyBox);
            this.Controls.Add(this.activationKeyLabel);
            this.Name = "ActivationEntry";
            this.proxyPanel.ResumeLayout(false);
            this.proxyPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
