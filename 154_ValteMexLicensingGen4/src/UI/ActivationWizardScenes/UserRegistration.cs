/*
 * Collects the user's contact details and, when the product already has licenses with a quantity,
 * a seat count, then runs an online activation and passes to the result scene. InitializeScene
 * fills the controls and decides whether the seat controls are shown. Every edit to the user
 * details, the seat combo or the amount box reruns GetState, which allows moving forward only for
 * a matching email and, when seats are required, a usable count. GetNextScene blocks while pumping
 * UI messages until the activation task finishes, writing the outcome into activationParameters.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Management;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.UI.Properties;

using static ValteMex.Licensing.Gen4.UI.SceneBase<ValteMex.Licensing.Gen4.UI.ActivationWizardScenes.ActivationSceneBase>;

namespace ValteMex.Licensing.Gen4.UI.ActivationWizardScenes
{
	internal partial class UserRegistration : ActivationSceneBase
	{
		private const string EMAIL_PATTERN = "^(?(\")(\".+?\"@)|(([0-9a-zA-Z]((\\.(?!\\.))|[-!#\\$%&\'\\*\\+/=\\?\\^`\\{\\}\\|~\\w])*)(?<=[0-9a-zA-Z])@))((([0-9a-zA-Z][-\\w]*[0-9a-zA-Z]\\.)+[a-zA-Z]{2,6})|(([0-9a-zA-Z]\\.)+[a-zA-Z]{2,6}))$";
		/// <summary>
		/// Set in InitializeScene; true when any installed license for this product and version
		/// carries a PrimaryQuantity value.
		/// </summary>
		private bool mustAddAmount;
		private readonly ILicenseServices licServices;

		public UserRegistration(ActivationParameters activationParameters)
			: this(null, activationParameters) { }

		public UserRegistration(ILicenseServices services, ActivationParameters activationParameters)
			: base(services, activationParameters)
		{
			// When no services are passed in, a fresh set from LicenseServiceSource is used.
			licServices = services ?? new LicenseServiceSource().Services();
			InitializeComponent();

			pleaseWaitLabel.Text = Resources.LICFCODE_AK0_32;
			provideEmailLabel.Text = Resources.LICFCODE_AK0_31;

			txtAmount.TextChanged += (sender, args) => SceneControlChangedEventHandler(this, EventArgs.Empty);
			seatsCombo.SelectedIndexChanged += (sender, args) => UpdateAmountControls();
		}

		/// <summary>
		/// Changing the seat choice resets the amount to "1", so a switch to a custom count starts
		/// from a valid positive value. Setting the text also fires TextChanged, so GetState runs
		/// more than once here.
		/// </summary>
		private void UpdateAmountControls()
		{
			txtAmount.Text = "1";
			customAmountPanel.Visible = !ActivateAllSeats;
			SceneControlChangedEventHandler(this, EventArgs.Empty);
		}

		public override void InitializeScene()
		{
			waitImageBox.Visible = false;
			pleaseWaitLabel.Visible = false;
			captionLabel.Text = SceneResourceManager.GetString("PleaseRegisterProduct");
			privacyLinkLabel.Text = SceneResourceManager.GetString("PrivacyStatement");
			provideEmailLabel.Text = string.Format(Resources.UserRegistration_ProvideValidEmail_Format, activationParameters.ProductName);
			numberOfSeatsLabel.Text = SceneResourceManager.GetString("NumberOfSeats");
			activateCustomSeatsLabel.Text = SceneResourceManager.GetString("ActivateCustomSeats");

			seatsCombo.DisplayMember = "Label";
			var allSeatsItem = new SeatsComboItem { ActivateAll = true, Label = SceneResourceManager.GetString("ActivateAllSeats") };
			seatsCombo.Items.Add(allSeatsItem);
			var customSeatsItem = new SeatsComboItem { ActivateAll = false, Label = "< " + SceneResourceManager.GetString("CustomNumberOfSeats") + " >" };
			seatsCombo.Items.Add(customSeatsItem);
			// Selecting index 0 fires SelectedIndexChanged, so UpdateAmountControls and GetState
			// run before mustAddAmount is computed below.
			seatsCombo.SelectedIndex = 0;

			userDetailsControl.Initialize(SceneResourceManager);
			userDetailsControl.Data = licServices.GetService<ILicenseStore>().PrimaryStore.AncillaryStore.LastContactDetails ?? new UserDetailsData();

			mustAddAmount = licServices.GetService<ILicenseInventory>().GetLicenses(activationParameters.ProductName, activationParameters.LicenseVersion).Select(x => x.PrimaryQuantity).Any(x => x.HasValue);
			UpdateControlsLocation();

			// Sets the final initial state with the second flag false, whatever GetState raised
			// above.
			RaiseStateChanged(new SceneStateChangeEventArgs(true, false, false));
		}

		protected override void SceneControlChangedEventHandler(object sender, EventArgs e)
		{
			GetState();
		}

		/// <summary>
		/// Raises state with the second flag true only for a non-empty email matching
		/// EMAIL_PATTERN, plus, when mustAddAmount is set, either all seats or a custom amount
		/// above zero. Example: valid email, custom seats, text "0" or "abc" gives val 0, so the
		/// flag stays false.
		/// </summary>
		public override void GetState()
		{
			string email = userDetailsControl.Data.Email;
			if (!string.IsNullOrEmpty(email))
			{
				var reg = new Regex(EMAIL_PATTERN);
				var val = 0;
				if (!ActivateAllSeats) int.TryParse(txtAmount.Text, out val);
				else val = -1;

				if (reg.IsMatch(email) && mustAddAmount)
				{
					if (ActivateAllSeats || val > 0)
					{
						RaiseStateChanged(new SceneStateChangeEventArgs(true, true, false));
						return;
					}
				}
				else if (reg.IsMatch(email) && !mustAddAmount)
				{
					RaiseStateChanged(new SceneStateChangeEventArgs(true, true, false));
					return;
				}
				RaiseStateChanged(new SceneStateChangeEventArgs(true, false, false));
			}
			else
			{
				RaiseStateChanged(new SceneStateChangeEventArgs(true, false, false));
			}
		}

		public override ActivationSceneBase GetNextScene()
		{
			RaiseStateChanged(new SceneStateChangeEventArgs(false, false, false));
			UserDetailsData uDetails = userDetailsControl.Data;

			var onlineManagement = licServices.GetService<IOnlineManagement>();
			onlineManagement.ContactInfo = uDetails;
			var currentProxyConfig = onlineManagement.ProxyConfig;
			// Points the online service at the wizard form's proxy settings for this activation;
			// the previous config is restored in the finally block.
			onlineManagement.ProxyConfig = new EditorProxyConfig(() => wizardForm.ProxySettings);

			try
			{
				waitImageBox.Visible = true;
				pleaseWaitLabel.Visible = true;

				var product = licServices.GetService<ILicenseInventory>().Initialize(activationParameters.ProductName, activationParameters.LicenseVersion);

				// Resulting amount: 0 when no seat count is needed, the parsed value when a
				// positive custom count was typed, and null for all seats or an unusable entry.
				int? amount = null;
				if (!mustAddAmount)
				{
					amount = 0;
				}
				else
				{
					int val;
					if (!ActivateAllSeats && int.TryParse(txtAmount.Text, out val) && val > 0)
					{
						amount = val;
					}
				}

				onlineManagement.ContactInfo = new UserDetailsData
				{
					FirstName = uDetails.FirstName,
					LastName = uDetails.LastName,
					Email = uDetails.Email,
					Phone = uDetails.Phone
				};

				bool done = false;
				// Reading t.Result on a faulted task throws, so the inner catch records a failure;
				// done is set in every path so the wait loop ends.
				onlineManagement.Activate(product, activationParameters.ActivationKey, amount).ContinueWith(t =>
				{
					try
					{
						var result = t.Result;
						activationParameters.Success = result.Success;
						activationParameters.ActivationResultErrorMessage = result.LastError?.Message;
						activationParameters.ProductFriendlyName = result.NewLicense?.GetString(WellKnownStrings.BaseProductNameKey);
					}
					catch (Exception)
					{
						activationParameters.Success = false;
						activationParameters.ActivationResultErrorMessage = Resources.LICFCODE_AK0_30;
					}
					finally
					{
						done = true;
					}
				});
				// Polls every 50 ms and pumps the message queue so the form keeps repainting,
				// including the wait animation, while the activation runs.
				while (!done)
				{
					Thread.Sleep(50);
					Application.DoEvents();
				}
			}
			catch (Exception)
			{
				activationParameters.Success = false;
				activationParameters.ActivationResultErrorMessage = Resources.LICFCODE_AK0_30;
			}
			finally
			{
				onlineManagement.ProxyConfig = currentProxyConfig;
			}

			// Filled from the entered details whether activation succeeded or not.
			ActivationUserParams = new ActivationUserParameters(uDetails.FirstName, uDetails.LastName, uDetails.Email, uDetails.Phone);
			return new ActivationResultScene(Services, activationParameters);
		}

		private void privacyLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			privacyLinkLabel.LinkVisited = true;

			Process.Start(SceneResourceManager.GetString("PrivacyStatementURL"));
		}

		private void UpdateControlsLocation()
		{
			captionLabel.Location = new Point(27, 13);
			userDetailsControl.Location = new Point(51, 36);
			amountPanel.Location = new Point(0, 163);

			// Keeps the privacy link 10 px above the bottom edge of the scene.
			privacyLinkLabel.Location = new Point(27, Height - privacyLinkLabel.Height - 10);
			// With the seat panel shown, the email note and wait indicators move 40 px lower to
			// make room for it.
			if (mustAddAmount)
			{
				provideEmailLabel.Location = new Point(30, 220);
				waitImageBox.Location = new Point(33, 255);
				pleaseWaitLayoutPanel.Location = new Point(85, 255);
				amountPanel.Visible = true;
			}
			else
			{
				provideEmailLabel.Location = new Point(30, 180);
				waitImageBox.Location = new Point(33, 215);
				pleaseWaitLayoutPanel.Location = new Point(85, 215);
				amountPanel.Visible = false;
			}
		}

		/// <summary>
		/// No selection counts as activating all seats.
		/// </summary>
		private bool ActivateAllSeats => seatsCombo.SelectedItem == null || ((SeatsComboItem)seatsCombo.SelectedItem).ActivateAll;

		private class SeatsComboItem
		{
			public string Label { get; set; }
			public bool ActivateAll { get; set; }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// amountPanel and customAmountPanel start hidden; UpdateControlsLocation and
		/// UpdateAmountControls reveal them. DataChanged on the details control is wired to
		/// revalidation.
		/// </summary>
		private void InitializeComponent()
		{
			var userDetailsData1 = new ValteMex.Licensing.Gen4.Models.UserDetailsData();
			privacyLinkLabel = new System.Windows.Forms.LinkLabel();
			captionLabel = new System.Windows.Forms.Label();
			provideEmailLabel = new System.Windows.Forms.Label();
			waitImageBox = new System.Windows.Forms.PictureBox();
			pleaseWaitLabel = new System.Windows.Forms.Label();
			pleaseWaitLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			userDetailsControl = new UserDetailsControl();
			numberOfSeatsLabel = new System.Windows.Forms.Label();
			seatsCombo = new System.Windows.Forms.ComboBox();
			customAmountPanel = new System.Windows.Forms.Panel();
			txtAmount = new System.Windows.Forms.TextBox();
			activateCustomSeatsLabel = new System.Windows.Forms.Label();
			amountPanel = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(waitImageBox)).BeginInit();
			pleaseWaitLayoutPanel.SuspendLayout();
			customAmountPanel.SuspendLayout();
			amountPanel.SuspendLayout();
			SuspendLayout();
			// 
			// privacyLinkLabel
			// 
			privacyLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			privacyLinkLabel.AutoSize = true;
			privacyLinkLabel.Location = new System.Drawing.Point(27, 303);
			privacyLinkLabel.Name = "privacyLinkLabel";
			privacyLinkLabel.Size = new System.Drawing.Size(55, 13);
			privacyLinkLabel.TabIndex = 20;
			privacyLinkLabel.TabStop = true;
			privacyLinkLabel.Text = "linkLabel1";
			privacyLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(privacyLinkLabel_LinkClicked);
			// 
			// captionLabel
			// 
			captionLabel.AutoSize = true;
			captionLabel.Location = new System.Drawing.Point(27, 18);
			captionLabel.Name = "captionLabel";
			captionLabel.Size = new System.Drawing.Size(35, 13);
			captionLabel.TabIndex = 11;
			captionLabel.Text = "label1";
			// 
			// provideEmailLabel
			// 
			provideEmailLabel.Location = new System.Drawing.Point(30, 219);
			provideEmailLabel.Name = "provideEmailLabel";
			provideEmailLabel.Size = new System.Drawing.Size(355, 30);
			provideEmailLabel.TabIndex = 21;
			provideEmailLabel.Text = "ValteMex uses this information for....";
			// 
			// waitImageBox
			// 
			waitImageBox.BackColor = System.Drawing.Color.Transparent;
			waitImageBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			waitImageBox.Image = global::ValteMex.Licensing.Gen4.UI.Properties.Resources.animated_loading_graphic;
			waitImageBox.Location = new System.Drawing.Point(33, 250);
			waitImageBox.Name = "waitImageBox";
			waitImageBox.Size = new System.Drawing.Size(45, 45);
			waitImageBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			waitImageBox.TabIndex = 22;
			waitImageBox.TabStop = false;
			waitImageBox.Visible = false;
			waitImageBox.WaitOnLoad = true;
			// 
			// pleaseWaitLabel
			// 
			pleaseWaitLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
									| System.Windows.Forms.AnchorStyles.Left)
									| System.Windows.Forms.AnchorStyles.Right)));
			pleaseWaitLabel.AutoSize = true;
			pleaseWaitLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			pleaseWaitLabel.ForeColor = System.Drawing.Color.FromArgb(249, 157, 28);
			pleaseWaitLabel.Location = new System.Drawing.Point(3, 0);
			pleaseWaitLabel.Name = "pleaseWaitLabel";
			pleaseWaitLabel.Size = new System.Drawing.Size(294, 45);
			pleaseWaitLabel.TabIndex = 23;
			pleaseWaitLabel.Text = "Please wait while we activate your license.";
			pleaseWaitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			pleaseWaitLabel.Visible = false;
			// 
			// pleaseWaitLayoutPanel
			// 
			pleaseWaitLayoutPanel.ColumnCount = 1;
			pleaseWaitLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			pleaseWaitLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			pleaseWaitLayoutPanel.Controls.Add(pleaseWaitLabel, 0, 0);
			pleaseWaitLayoutPanel.Location = new System.Drawing.Point(85, 250);
			pleaseWaitLayoutPanel.Name = "pleaseWaitLayoutPanel";
			pleaseWaitLayoutPanel.RowCount = 1;
			pleaseWaitLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			pleaseWaitLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 45F));
			pleaseWaitLayoutPanel.Size = new System.Drawing.Size(300, 45);
			pleaseWaitLayoutPanel.TabIndex = 24;
			// 
			// userDetailsControl
			// 
			userDetailsControl.BackColor = System.Drawing.SystemColors.Window;
			userDetailsData1.Email = "";
			userDetailsData1.FirstName = "";
			userDetailsData1.LastName = "";
			userDetailsData1.Phone = "";
			userDetailsControl.Data = userDetailsData1;
			userDetailsControl.Location = new System.Drawing.Point(51, 42);
			userDetailsControl.Name = "userDetailsControl";
			userDetailsControl.Size = new System.Drawing.Size(308, 123);
			userDetailsControl.TabIndex = 25;
			userDetailsControl.DataChanged += SceneControlChangedEventHandler;
			// 
			// numberOfSeatsLabel
			// 
			numberOfSeatsLabel.Location = new System.Drawing.Point(3, 3);
			numberOfSeatsLabel.Name = "numberOfSeatsLabel";
			numberOfSeatsLabel.Size = new System.Drawing.Size(168, 17);
			numberOfSeatsLabel.TabIndex = 28;
			numberOfSeatsLabel.Text = "label1";
			numberOfSeatsLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;

			// 
			// seatsCombo
			// 
			seatsCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			seatsCombo.FormattingEnabled = true;
			seatsCombo.Location = new System.Drawing.Point(177, 0);
			seatsCombo.Name = "seatsCombo";
			seatsCombo.Size = new System.Drawing.Size(175, 21);
			seatsCombo.TabIndex = 32;
			// 
			// customAmountPanel
			// 
			customAmountPanel.Controls.Add(txtAmount);
			customAmountPanel.Controls.Add(activateCustomSeatsLabel);
			customAmountPanel.Location = new System.Drawing.Point(3, 27);
			customAmountPanel.Name = "customAmountPanel";
			customAmountPanel.Size = new System.Drawing.Size(379, 24);
			customAmountPanel.TabIndex = 33;
			customAmountPanel.Visible = false;
			// 
			// txtAmount
			// 
			txtAmount.Location = new System.Drawing.Point(174, 5);
			txtAmount.Name = "txtAmount";
			txtAmount.Size = new System.Drawing.Size(175, 20);
			txtAmount.TabIndex = 30;
			// 
			// activateCustomSeatsLabel
			// 
			activateCustomSeatsLabel.Location = new System.Drawing.Point(3, 8);
			activateCustomSeatsLabel.Name = "activateCustomSeatsLabel";
			activateCustomSeatsLabel.Size = new System.Drawing.Size(165, 17);
			activateCustomSeatsLabel.TabIndex = 29;
			activateCustomSeatsLabel.Text = "label1";
			activateCustomSeatsLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// amountPanel
			// 
			amountPanel.Controls.Add(numberOfSeatsLabel);
			amountPanel.Controls.Add(customAmountPanel);
			amountPanel.Controls.Add(seatsCombo);
			amountPanel.Location = new System.Drawing.Point(0, 166);
			amountPanel.Name = "amountPanel";
			amountPanel.Size = new System.Drawing.Size(417, 56);
			amountPanel.TabIndex = 34;
			amountPanel.Visible = false;
			// 
			// UserRegistration
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(provideEmailLabel);
			Controls.Add(amountPanel);
			Controls.Add(pleaseWaitLayoutPanel);
			Controls.Add(waitImageBox);
			Controls.Add(privacyLinkLabel);
			Controls.Add(captionLabel);
			Controls.Add(userDetailsControl);
			Name = "UserRegistration";
			((System.ComponentModel.ISupportInitialize)(waitImageBox)).EndInit();
			pleaseWaitLayoutPanel.ResumeLayout(false);
			pleaseWaitLayoutPanel.PerformLayout();
			customAmountPanel.ResumeLayout(false);
			customAmountPanel.PerformLayout();
			amountPanel.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}

	}
}
