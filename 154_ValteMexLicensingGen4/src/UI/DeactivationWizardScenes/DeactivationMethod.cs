/*
 * Lets the user choose online or offline deactivation and, for online, optionally enter a proxy
 * with credentials. InitializeScene localizes the captions, and FillInProxySettings loads the
 * wizard's stored proxy settings into the controls. Each change to the radio buttons, checkboxes
 * or text boxes runs GetState. GetState rebuilds Wizard.ProxySettings from the current inputs,
 * enables or disables the proxy controls and decides whether Next is allowed. GetNextScene then
 * sets Wizard.IsOfflineMode and routes to DeactivationConfirm for online or DeactivationOffline
 * otherwise. Proxy settings are saved only on the online route.
 */
using ValteMex.Licensing.Gen4.Models;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ValteMex.Logging;
using System.Globalization;
using ValteMex.Licensing.Gen4.Extensions;

namespace ValteMex.Licensing.Gen4.UI.DeactivationWizardScenes
{
    internal class DeactivationMethod : DeactivationSceneBase
    {
        #region System generated code

        private IContainer components;
        private RadioButton connectedNoButton;
        private RadioButton connectedYesButton;
        private TextBox proxyPortTextbox;
        private TextBox proxyHostTextbox;
        private Label proxyAddrCaption;
        private Panel proxyPanel;
        private Label proxyPortCaption;
        private CheckBox useProxyChkBox;
        private TextBox proxyPasswordTextBox;
        private TextBox proxyUsernameTextBox;
        private Label proxyPasswordCaption;
        private Label proxyUsernameCaption;
        private CheckBox useProxyAuthenticationChkBox;
        private Label titleLabel;
        private Label connectedNoDescription;

        public DeactivationMethod(
            DeactivationWizardForm wizard)
            : base(wizard)
        {
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Routing depends only on connectedYesButton. Any state other than "online" is treated as
        /// offline.
        /// </summary>
        public override DeactivationSceneBase GetNextScene()
        {
            this.RaiseStateChanged(new SceneStateChangeEventArgs(
                    backEnabled: true,
                    nextEnabled: true,
                    isFinal: false));

            if (this.connectedYesButton.Checked)
            {
                // Saves whatever GetState last wrote into Wizard.ProxySettings. That is a fresh,
                // empty ProxyDetails unless the inputs formed a valid proxy.
                Wizard.SaveProxySettings();
                this.Wizard.IsOfflineMode = false;

                return new DeactivationConfirm(this.Wizard);
            }
            else
            {
                this.Wizard.IsOfflineMode = true;

                return new DeactivationOffline(this.Wizard);
            }
        }

        public override void InitializeScene()
        {
            this.titleLabel.Text = SceneResourceManager.GetString("LICFCODE_DAK0_7");; 
            this.connectedYesButton.Text = SceneResourceManager.GetString("DeactivationMethod_Connected_Yes");; 
            this.connectedNoButton.Text = SceneResourceManager.GetString("DeactivationMethod_Connected_No");; 
            this.connectedNoDescription.Text = SceneResourceManager.GetString("DeactivationMethod_Connected_No_Description");

            useProxyChkBox.Text = SceneResourceManager.GetString("ActivationEntry_Proxy_Caption");
            proxyAddrCaption.Text = SceneResourceManager.GetString("ActivationEntry_Proxy_Address_Lbl");
            proxyPortCaption.Text = SceneResourceManager.GetString("ActivationEntry_Proxy_Port_Lbl");
            proxyPasswordCaption.Text = SceneResourceManager.GetString("ActivationEntry_Proxy_Password_Lbl");
            proxyUsernameCaption.Text = SceneResourceManager.GetString("ActivationEntry_Proxy_Username_Lbl");
            useProxyAuthenticationChkBox.Text = SceneResourceManager.GetString("ActivationEntry_Proxy_UseAuthentication_Lbl");

            FillInProxySettings();

            this.RaiseStateChanged(new SceneStateChangeEventArgs(
                    backEnabled: true,
                    nextEnabled: true,
                    isFinal: false));
        }

        /// <summary>
        /// The stored settings are read into a local before any control is touched. This matters
        /// because each assignment below raises a change event that runs GetState. GetState
        /// replaces Wizard.ProxySettings with a new, empty object.
        /// </summary>
        private void FillInProxySettings()
        {
            var proxyDetails = Wizard.ProxySettings.Clone();
            proxyHostTextbox.Text = proxyDetails.GetHost();
            // A missing port shows as an empty box rather than "0". The port is formatted with the
            // invariant culture.
            proxyPortTextbox.Text = proxyDetails.GetPort()?.ToString(CultureInfo.InvariantCulture) ?? String.Empty;
            // The proxy box is ticked only when proxy use is not disallowed and a host was just
            // filled in. For example, a stored host with DisallowProxyUse set leaves the box
            // unticked.
            useProxyChkBox.Checked = !proxyDetails.DisallowProxyUse && !string.IsNullOrWhiteSpace(proxyHostTextbox.Text);
            useProxyAuthenticationChkBox.Checked = !string.IsNullOrWhiteSpace(proxyDetails.Username);
            proxyUsernameTextBox.Text = proxyDetails.Username;
            proxyPasswordTextBox.Text = proxyDetails.Password;

            // Runs GetState once more, after every control holds its loaded value, so the enabled
            // states and Next reflect the full set of settings.
            this.GetState();
        }

        protected override void SceneControlChangedEventHandler(object sender, EventArgs e)
        {
            this.GetState();
        }

        /// <summary>
        /// Starting from a new ProxyDetails on every call means the wizard holds a proxy only while
        /// the current inputs are valid. Otherwise the wizard is left with default settings.
        /// </summary>
        public override void GetState()
        {
            Wizard.ProxySettings = new ProxyDetails();

            // Offline mode ignores the proxy. All proxy inputs are disabled, Next is allowed and
            // the settings stay empty.
            if (connectedNoButton.Checked)
            {
                proxyHostTextbox.Enabled = false;
                proxyPortTextbox.Enabled = false;
                proxyUsernameTextBox.Enabled = false;
                proxyPasswordTextBox.Enabled = false;
                useProxyChkBox.Enabled = false;
                useProxyAuthenticationChkBox.Enabled = false;

                this.RaiseStateChanged(new SceneStateChangeEventArgs(
                    backEnabled: true,
                    nextEnabled: true,
                    isFinal: false));
            }
            else
            {
                useProxyChkBox.Enabled = true;
                if (useProxyChkBox.Checked)
                {
                    proxyHostTextbox.Enabled = true;
                    proxyPortTextbox.Enabled = true;
                    useProxyAuthenticationChkBox.Enabled = true;
                    bool useCredentials = useProxyAuthenticationChkBox.Checked;
                    proxyUsernameTextBox.Enabled = useCredentials;
                    proxyPasswordTextBox.Enabled = useCredentials;

                    // The port stays 0 when the host or port box is empty, or when parsing fails,
                    // for example on "abc" or a number too large for an int. Any exception is
                    // swallowed.
                    int port = 0;

                    if (!string.IsNullOrEmpty(proxyHostTextbox.Text) &&
                        !string.IsNullOrEmpty(proxyPortTextbox.Text))
                    {
                        try
                        {
                            port = (int.Parse(proxyPortTextbox.Text));
                        }
                        catch
                        { }
                    }

                    // Zero and negative ports both fail this check. For example, "-5" parses but
                    // still blocks Next.
                    if (port > 0)
                    {
                        Wizard.ProxySettings.DisallowProxyUse = false;
                        Wizard.ProxySettings.ProxyUri = $"http://{proxyHostTextbox.Text}:{port}";
                        // When authentication is unticked, the username and password are stored as
                        // empty even if the boxes still hold text.
                        Wizard.ProxySettings.Username = useCredentials ? proxyUsernameTextBox.Text : string.Empty;
                        Wizard.ProxySettings.Password = useCredentials ? proxyPasswordTextBox.Text : string.Empty;

                        // Next is allowed only while the online option is checked. If neither
                        // radio button is checked, Next stays disabled.
                        if (connectedYesButton.Checked)
                        {
                            // Authentication ticked with a blank username blocks Next. An empty
                            // password is accepted.
                            if (useCredentials && string.IsNullOrWhiteSpace(Wizard.ProxySettings.Username))
                            {
                                this.RaiseStateChanged(new SceneStateChangeEventArgs(
                                true,
                                nextEnabled: false,
                                false));
                            }
                            else
                            {
                                this.RaiseStateChanged(new SceneStateChangeEventArgs(
                                true,
                                nextEnabled: true,
                                false));
                            }
                        }
                        else
                        {
                            this.RaiseStateChanged(new SceneStateChangeEventArgs(
                                true,
                                nextEnabled: false,
                                false));
                        }
                    }
                    else
                    {
                        // Reached when the host is empty or the port is not a positive number.
                        // Next is disabled and the settings remain empty.
                        this.RaiseStateChanged(new SceneStateChangeEventArgs(
                            true,
                            nextEnabled: false,
                            false));
                    }
                }
                else
                {
                    // Without a proxy, all proxy inputs are disabled and Next is allowed. The
                    // wizard keeps the empty settings created above.
                    proxyHostTextbox.Enabled = false;
                    proxyPortTextbox.Enabled = false;
                    useProxyAuthenticationChkBox.Enabled = false;
                    proxyUsernameTextBox.Enabled = false;
                    proxyPasswordTextBox.Enabled = false;

                    this.RaiseStateChanged(new SceneStateChangeEventArgs(
                true,
                nextEnabled: true,
                isFinal: false));
                }
            }
        }

        /// <summary>
        /// Opens the portal URL taken from the resource strings. An empty URL is turned into an
        /// exception so that it follows the same path as a failed launch: logged, with nothing
        /// shown to the user.
        /// </summary>
        private void activationKeyFoundLnkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string url = SceneResourceManager.GetString("CustomerPortalURL");

            try
            {
                if (String.IsNullOrEmpty(url))
                {
                    throw new ArgumentException("Portal URL is null or empty");
                }
                Process.Start(url);
            }
            catch (Exception ex)
            {
                _log.Error("Unable to open portal URL in browser.", ex);
            }
        }

        private static readonly Log _log = new Log();
        /// <summary>
        /// Selects the online option. The radio button's CheckedChanged then runs GetState.
        /// </summary>
        private void activationKeyFoundLnkLabel_Click(object sender, EventArgs e)
        {
            this.connectedYesButton.Checked = true;
        }

        /// <summary>
        /// Selects the offline option, which also runs GetState through CheckedChanged.
        /// </summary>
        private void connectedNoLabel_Click(object sender, EventArgs e)
        {
            this.connectedNoButton.Checked = true;
        }

        #region System generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The online radio button starts checked, and the proxy text boxes start disabled until
        /// GetState enables them. Each radio button, checkbox and text box sends its change event
        /// to SceneControlChangedEventHandler.
        /// </summary>
        private void InitializeComponent()
        {
            this.connectedNoButton = new System.Windows.Forms.RadioButton();
            this.connectedYesButton = new System.Windows.Forms.RadioButton();
            this.proxyPortTextbox = new System.Windows.Forms.TextBox();
            this.proxyHostTextbox = new System.Windows.Forms.TextBox();
            this.proxyAddrCaption = new System.Windows.Forms.Label();
            this.proxyPanel = new System.Windows.Forms.Panel();
            this.useProxyAuthenticationChkBox = new System.Windows.Forms.CheckBox();
            this.proxyPortCaption = new System.Windows.Forms.Label();
            this.proxyPasswordTextBox = new System.Windows.Forms.TextBox();
            this.proxyUsernameTextBox = new System.Windows.Forms.TextBox();
            this.proxyPasswordCaption = new System.Windows.Forms.Label();
            this.proxyUsernameCaption = new System.Windows.Forms.Label();
            this.useProxyChkBox = new System.Windows.Forms.CheckBox();
            this.titleLabel = new System.Windows.Forms.Label();
            this.connectedNoDescription = new System.Windows.Forms.Label();
            this.proxyPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // connectedNoButton
            // 
            this.connectedNoButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.connectedNoButton.AutoSize = true;
            this.connectedNoButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.connectedNoButton.Location = new System.Drawing.Point(30, 259);
            this.connectedNoButton.Name = "connectedNoButton";
            this.connectedNoButton.Size = new System.Drawing.Size(239, 17);
            this.connectedNoButton.TabIndex = 18;
            this.connectedNoButton.Text = "This computer has no Internet access";
            this.connectedNoButton.UseVisualStyleBackColor = true;
            this.connectedNoButton.CheckedChanged += new System.EventHandler(this.SceneControlChangedEventHandler);
            // 
            // connectedYesButton
            // 
            this.connectedYesButton.AutoSize = true;
            this.connectedYesButton.Checked = true;
            this.connectedYesButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.connectedYesButton.Location = new System.Drawing.Point(30, 79);
            this.connectedYesButton.Name = "connectedYesButton";
            this.connectedYesButton.Size = new System.Drawing.Size(267, 17);
            this.connectedYesButton.TabIndex = 17;
            this.connectedYesButton.TabStop = true;
            this.connectedYesButton.Text = "This computer is connected to the Internet";
            this.connectedYesButton.UseVisualStyleBackColor = true;
            this.connectedYesButton.CheckedChanged += new System.EventHandler(this.SceneControlChangedEventHandler);
            // 
            // proxyPortTextbox
            // 
            this.proxyPortTextbox.Enabled = false;
            this.proxyPortTextbox.Location = new System.Drawing.Point(258, 48);
            this.proxyPortTextbox.Name = "proxyPortTextbox";
            this.proxyPortTextbox.Size = new System.Drawing.Size(54, 20);
            this.proxyPortTextbox.TabIndex = 4;
            this.proxyPortTextbox.TextChanged += new System.EventHandler(this.SceneControlChangedEventHandler);
            // 
            // proxyHostTextbox
            // 
            this.proxyHostTextbox.Enabled = false;
            this.proxyHostTextbox.Location = new System.Drawing.Point(8, 48);
            this.proxyHostTextbox.Name = "proxyHostTextbox";
            this.proxyHostTextbox.Size = new System.Drawing.Size(213, 20);
            this.proxyHostTextbox.TabIndex = 2;
            this.proxyHostTextbox.TextChanged += new System.EventHandler(this.SceneControlChangedEventHandler);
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
            this.proxyPanel.Location = new System.Drawing.Point(53, 108);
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
            this.useProxyAuthenticationChkBox.CheckedChanged += new System.EventHandler(this.SceneControlChangedEventHandler);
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
            this.proxyPasswordTextBox.TabIndex = 2;
            this.proxyPasswordTextBox.TextChanged += new System.EventHandler(this.SceneControlChangedEventHandler);
            // 
            // proxyUsernameTextBox
            // 
            this.proxyUsernameTextBox.Enabled = false;
            this.proxyUsernameTextBox.Location = new System.Drawing.Point(8, 110);
            this.proxyUsernameTextBox.Name = "proxyUsernameTextBox";
            this.proxyUsernameTextBox.Size = new System.Drawing.Size(140, 20);
            this.proxyUsernameTextBox.TabIndex = 2;
            this.proxyUsernameTextBox.TextChanged += new System.EventHandler(this.SceneControlChangedEventHandler);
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
            this.useProxyChkBox.CheckedChanged += new System.EventHandler(this.SceneControlChangedEventHandler);
            // 
            // titleLabel
            // 
            this.titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.titleLabel.Location = new System.Drawing.Point(24, 32);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(388, 20);
            this.titleLabel.TabIndex = 24;
            this.titleLabel.Text = "label1";
            // 
            // connectedNoDescription
            // 
            this.connectedNoDescription.Location = new System.Drawing.Point(47, 279);
            this.connectedNoDescription.Name = "connectedNoDescription";
            this.connectedNoDescription.Size = new System.Drawing.Size(325, 39);
            this.connectedNoDescription.TabIndex = 25;
            this.connectedNoDescription.Text = "label1";
            // 
            // DeactivationMethod
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.connectedNoDescription);
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.proxyPanel);
            this.Controls.Add(this.connectedNoButton);
            this.Controls.Add(this.connectedYesButton);
            this.Name = "DeactivationMethod";
            this.proxyPanel.ResumeLayout(false);
            this.proxyPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
