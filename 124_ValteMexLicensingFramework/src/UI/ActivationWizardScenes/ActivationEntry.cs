/*
 * Wizard scene that collects an activation key and optional HTTP proxy details, then picks the
 * online or offline activation path. The constructor builds the controls and sets their captions.
 * InitializeScene localizes the texts, links the portal URL and loads the wizard's proxy settings
 * into the controls. Edits to the key, proxy and credential boxes, and changes to the radio
 * buttons and check boxes, route to GetState. GetState rebuilds the shared
 * wizardForm.ProxySettings, stores or clears activationParameters.ActivationKey, and raises a
 * state change. GetNextScene then saves the proxy settings and returns UserRegistration when
 * online is selected, or ActivationOffline otherwise.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using ValteMex.Logging;
using ValteMex.Licensing.Framework.Diagnostic;
using ValteMex.Licensing.Framework.Properties;

namespace ValteMex.Licensing.Framework.UI.ActivationWizardScenes
{

	public class ActivationEntry : ActivationSceneBase
	{
		#region Fields
		/// <summary>
		/// InitializeComponent never assigns this container, so it can stay null; Dispose checks
		/// for that.
		/// </summary>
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
		#endregion
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="ActivationEntry"/> class.
		/// </summary>
		/// <param name="activationParams">The activation parameters.</param>
		public ActivationEntry(ActivationParameters activationParams)
			: base(activationParams)
		{
			//Check what we have as a product name
			if (string.IsNullOrEmpty(activationParameters.ProductName))
			{
				// This reads activationParameters, which the base constructor must already have
				// set. An empty name is rejected the same way as a null one.
				throw new ArgumentNullException("productName");
				
			}

			InitializeComponent();
			// This must run after InitializeComponent, which creates the controls. InitializeScene
			// later overwrites all six of these captions.
			UpdateTexts();
		}
		#endregion

		#region Private Methods

		private void UpdateTexts()
		{
			activationKeyLabel.Text = Properties.Resources.LICFCODE_AK0_10;
			proxyAddrCaption.Text = Properties.Resources.ActivationEntry_Proxy_Address_Lbl;
			proxyPortCaption.Text = Properties.Resources.LICFCODE_AK0_11;
			useProxyChkBox.Text = Properties.Resources.LICFCODE_AK0_12;
			activationKeyFoundLnkLabel.Text = Properties.Resources.LICFCODE_AK0_13;
			connectedNoLabel.Text = Properties.Resources.LICFCODE_AK0_14;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Gets the next scene.
		/// </summary>
		/// <returns></returns>
		public override ActivationSceneBase GetNextScene()
		{
			// Every state flag is reset before leaving the scene, whichever path is taken.
			RaiseStateChanged(new SceneStateChangeEventArgs(false, false, false));

			if (this.connectedYesButton.Checked)
			{
				// Proxy settings are persisted only on the online path, where UserRegistration
				// will need them.
				wizardForm.SaveProxySettings();

				return new UserRegistration(activationParameters);
			}

			return new ActivationOffline(activationParameters);
		}
		/// <summary>
		/// Initializes the scene.
		/// </summary>
		public override void InitializeScene()
		{
			activationKeyLabel.Text = SceneResourceManager.GetString("ActivationEntry_KeyInput");
			string linkText = string.Format(Properties.Resources.ActivationEntry_Connected_Yes,
						   Properties.Resources.CustomerPortalURL);
			activationKeyFoundLnkLabel.Text = linkText;
			
			// URL is expected in text, add link only to the URL part of the text.
			int linkBegin = linkText.LastIndexOf(Properties.Resources.CustomerPortalURL);
			// LastIndexOf links the last occurrence of the URL. For example, with text "Visit
			// {0}." and a 20-character URL, LinkArea becomes (6, 20). If the URL is absent, the
			// designer's empty LinkArea(0, 0) stays and nothing is clickable.
			if (linkBegin >= 0)
			{
				activationKeyFoundLnkLabel.LinkArea =
					new LinkArea(linkBegin, Properties.Resources.CustomerPortalURL.Length);
			}
			connectedNoLabel.Text = Properties.Resources.ActivationEntry_Connected_No; ;
			useProxyChkBox.Text = Properties.Resources.ActivationEntry_Proxy_Caption;
			proxyAddrCaption.Text = Properties.Resources.ActivationEntry_Proxy_Address_Lbl;
			proxyPortCaption.Text = Properties.Resources.ActivationEntry_Proxy_Port_Lbl;
			proxyPasswordCaption.Text = Properties.Resources.ActivationEntry_Proxy_Password_Lbl;
			proxyUsernameCaption.Text = Properties.Resources.ActivationEntry_Proxy_Username_Lbl;
			useProxyAuthenticationChkBox.Text = Properties.Resources.ActivationEntry_Proxy_UseAuthentication_Lbl;

			FillInProxySettings();

			RaiseStateChanged(new SceneStateChangeEventArgs(false, false, false));

		}

		private void FillInProxySettings()
		{
			// The clone is needed because each assignment below can fire a change event that runs
			// GetState, and GetState clears wizardForm.ProxySettings. Reading from the live object
			// would lose every value after the first change.
			HttpProxyDetails httpProxyDetails = (HttpProxyDetails)this.wizardForm.ProxySettings.Clone();

			useProxyChkBox.Checked = httpProxyDetails.UseProxy;
			proxyHostTextbox.Text = httpProxyDetails.Hostname;
			proxyPortTextbox.Text = httpProxyDetails.Port.ToString(System.Globalization.CultureInfo.InvariantCulture);
			useProxyAuthenticationChkBox.Checked = httpProxyDetails.UseAuthentication;
			proxyUsernameTextBox.Text = httpProxyDetails.UsernameWithDomain;
			proxyPasswordTextBox.Text = httpProxyDetails.Password;

			// Setting a control to its current value raises no event, so state is computed
			// explicitly here.
			GetState();

		}

		/// <summary>
		/// Event Handler for SceneControl changed event.
		/// </summary>
		/// <param name="sender">The sender object.</param>
		/// <param name="e">The event arguments.</param>
		protected override void SceneControlChangedEventHandler(object sender, EventArgs e)
		{
			GetState();
		}

		/// <summary>
		/// Updates the state of this activation scene.
		/// </summary>
		public override void GetState()
		{
			// Settings are rebuilt from scratch on each change, so only a complete, parseable
			// proxy entry survives.
			this.wizardForm.ProxySettings.Clear();

			// Offline mode disables every input and raises the second flag true regardless of the
			// key. ActivationKey is left unchanged here.
			if (connectedNoButton.Checked)
			{
				proxyHostTextbox.Enabled = false;
				proxyPortTextbox.Enabled = false;
				proxyUsernameTextBox.Enabled = false;
				proxyPasswordTextBox.Enabled = false;
				useProxyChkBox.Enabled = false;
				useProxyAuthenticationChkBox.Enabled = false;
				activationKeyBox.Enabled = false;

				RaiseStateChanged(new SceneStateChangeEventArgs(false, true, false));
				return;
			}
			
			activationKeyBox.Enabled = true;
			useProxyChkBox.Enabled = true;

			// Attempt to parse the port must succeed before allowing to move forward.
			if (useProxyChkBox.Checked)
			{
				proxyHostTextbox.Enabled = true;
				proxyPortTextbox.Enabled = true;
				useProxyAuthenticationChkBox.Enabled = true;

				bool bIsProxyAuthenticationRequired = useProxyAuthenticationChkBox.Checked;

				proxyUsernameTextBox.Enabled = bIsProxyAuthenticationRequired;
				proxyPasswordTextBox.Enabled = bIsProxyAuthenticationRequired;

				int port = 0;
				// An empty host or port, a parse exception (e.g. "80a") or a value of 0 or below
				// all leave the entry rejected. "8080" yields 8080.
				if (!string.IsNullOrEmpty(proxyHostTextbox.Text) && !string.IsNullOrEmpty(proxyPortTextbox.Text))
				{
					try
					{
						port = Int32.Parse(proxyPortTextbox.Text);
					}
					catch
					{
						
					}
				}
				if (port > 0)
				{
					this.wizardForm.ProxySettings.UseProxy = true;
					this.wizardForm.ProxySettings.Hostname = proxyHostTextbox.Text;
					this.wizardForm.ProxySettings.Port = port;
					// Credentials are blanked when authentication is unchecked, so stale entries
					// are not saved.
					this.wizardForm.ProxySettings.UsernameWithDomain = bIsProxyAuthenticationRequired ? proxyUsernameTextBox.Text : String.Empty;
					this.wizardForm.ProxySettings.Password = bIsProxyAuthenticationRequired ? proxyPasswordTextBox.Text : String.Empty;
					if (connectedYesButton.Checked && Utility.IsValidKeyFormat(activationKeyBox.Text))
					{
						activationParameters.ActivationKey = activationKeyBox.Text;
						// UseAuthentication is read back from the settings object after username
						// and password are assigned. If the box is checked but that object does
						// not report authentication, the scene stays all-false.
						if (bIsProxyAuthenticationRequired && !this.wizardForm.ProxySettings.UseAuthentication)
						{
							RaiseStateChanged(new SceneStateChangeEventArgs(false, false, false));
						}
						else
						{
							RaiseStateChanged(new SceneStateChangeEventArgs(false, true, false));
						}
					}
					else
					{
						// Clearing the key stops a previously accepted key from carrying over once
						// the input becomes invalid.
						activationParameters.ActivationKey = null;

						RaiseStateChanged(new SceneStateChangeEventArgs(false, false, false));
					}
				}
				else
				{
					RaiseStateChanged(new SceneStateChangeEventArgs(false, false, false));
					
				}
			}
			else
			{
				proxyHostTextbox.Enabled = false;
				proxyPortTextbox.Enabled = false;

				useProxyAuthenticationChkBox.Enabled = false;
				proxyUsernameTextBox.Enabled = false;
				proxyPasswordTextBox.Enabled = false;

				// Without a proxy, only the online choice and a valid key format are needed for
				// the second flag.
				if ( connectedYesButton.Checked && Utility.IsValidKeyFormat(activationKeyBox.Text))
				{
					activationParameters.ActivationKey = activationKeyBox.Text;
						RaiseStateChanged(new SceneStateChangeEventArgs(false, true, false));
				}
				else
				{
					activationParameters.ActivationKey = null;

					RaiseStateChanged(new SceneStateChangeEventArgs(false, false, false));
				}
			}
		}
		#endregion

		#region Clean-up
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && 
				(components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.activationKeyBox = new System.Windows.Forms.TextBox();
			this.activationKeyLabel = new System.Windows.Forms.Label();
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
			this.activationKeyFoundLnkLabel = new System.Windows.Forms.LinkLabel();
			this.connectedNoLabel = new System.Windows.Forms.Label();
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
			this.activationKeyBox.TextChanged += new System.EventHandler(this.SceneControlChangedEventHandler);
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
			this.connectedNoButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.connectedNoButton.AutoSize = true;
			this.connectedNoButton.Location = new System.Drawing.Point(30, 279);
			this.connectedNoButton.Name = "connectedNoButton";
			this.connectedNoButton.Size = new System.Drawing.Size(14, 13);
			this.connectedNoButton.TabIndex = 18;
			this.connectedNoButton.UseVisualStyleBackColor = true;
			this.connectedNoButton.CheckedChanged += new System.EventHandler(this.SceneControlChangedEventHandler);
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
			this.connectedYesButton.CheckedChanged += new System.EventHandler(this.SceneControlChangedEventHandler);
			// 
			// proxyPortTextbox
			// 
			this.proxyPortTextbox.Enabled = false;
			this.proxyPortTextbox.Location = new System.Drawing.Point(258, 48);
			this.proxyPortTextbox.Name = "proxyPortTextbox";
			this.proxyPortTextbox.Size = new System.Drawing.Size(54, 20);
			this.proxyPortTextbox.TabIndex = 1;
			this.proxyPortTextbox.TextChanged += new System.EventHandler(this.SceneControlChangedEventHandler);
			// 
			// proxyHostTextbox
			// 
			this.proxyHostTextbox.Enabled = false;
			this.proxyHostTextbox.Location = new System.Drawing.Point(8, 48);
			this.proxyHostTextbox.Name = "proxyHostTextbox";
			this.proxyHostTextbox.Size = new System.Drawing.Size(213, 20);
			this.proxyHostTextbox.TabIndex = 0;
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
			this.proxyPasswordTextBox.TabIndex = 3;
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
			// activationKeyFoundLnkLabel
			// 
			this.activationKeyFoundLnkLabel.AutoSize = true;
			this.activationKeyFoundLnkLabel.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
			this.activationKeyFoundLnkLabel.Location = new System.Drawing.Point(50, 18);
			this.activationKeyFoundLnkLabel.MaximumSize = new System.Drawing.Size(343, 0);
			this.activationKeyFoundLnkLabel.Name = "activationKeyFoundLnkLabel";
			this.activationKeyFoundLnkLabel.Size = new System.Drawing.Size(340, 39);
			this.activationKeyFoundLnkLabel.TabIndex = 22;
			this.activationKeyFoundLnkLabel.Text = "I have  internet access and an activation key from my customer portal license man" +
				"agement page. Activation keys can be found by logging in to the customer portal" +
				" at {0}.";
			this.activationKeyFoundLnkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.activationKeyFoundLnkLabel_LinkClicked);
			this.activationKeyFoundLnkLabel.Click += new System.EventHandler(this.activationKeyFoundLnkLabel_Click);
			// 
			// connectedNoLabel
			// 
			this.connectedNoLabel.Location = new System.Drawing.Point(53, 279);
			this.connectedNoLabel.Name = "connectedNoLabel";
			this.connectedNoLabel.Size = new System.Drawing.Size(340, 52);
			this.connectedNoLabel.TabIndex = 23;
			this.connectedNoLabel.Text = "No, I don\'t have internet access";
			this.connectedNoLabel.Click += new System.EventHandler(this.connectedNoLabel_Click);
			// 
			// ActivationEntry
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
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
		#endregion

		#region Event Handlers


		private void activationKeyFoundLnkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			string url = Properties.Resources.CustomerPortalURL;
			try
			{
				if (url != null)
				{
					// The URL goes to the shell to open. Failures are logged instead of
					// propagating out of the UI handler.
					Process.Start(url);
				}
			}
			catch (Exception ex)
			{
				Logger.Log.Error("Unable to open portal URL in browser.", ex);
			}
		}

		/// <summary>
		/// Clicking the descriptive text selects its radio button, and the resulting CheckedChanged
		/// event re-runs GetState.
		/// </summary>
		private void activationKeyFoundLnkLabel_Click(object sender, EventArgs e)
		{
			this.connectedYesButton.Checked = true;
		}

		private void connectedNoLabel_Click(object sender, EventArgs e)
		{
			// This mirrors the online label, letting the offline caption act as part of its small
			// radio button.
			this.connectedNoButton.Checked = true;
		}
		#endregion
	}
}
