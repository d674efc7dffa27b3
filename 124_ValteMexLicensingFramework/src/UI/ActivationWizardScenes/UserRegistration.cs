/*
 * Collects a user's contact details and, for some licenses, a seat count, then runs a license
 * activation call and hands off to a result scene. InitializeScene fills the labels and the seat
 * combo, loads saved contact info, and asks LicenseHelper whether the seat controls apply. Each
 * edit of the details, the amount box or the combo reruns GetState, which raises a state change
 * whose second flag is true only for acceptable input. GetNextScene saves the contact info, starts
 * BeginActivateLicense, and pumps UI messages until ActivationResultCallback sets gotResponse,
 * then copies the response into the shared activationParameters. The seat count travels as
 * AmountToActivate: 0 when no amount applies, -1 for all seats, otherwise the typed count.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Text.RegularExpressions;
using ValteMex.Licensing.Framework.LARW;
using System.Threading;
using System.Drawing;

namespace ValteMex.Licensing.Framework.UI.ActivationWizardScenes
{
    public class UserRegistration : ActivationSceneBase
    {
        private const string EMAIL_PATTERN = @"^(?(\"")(\"".+?\""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))((([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,6})|(([0-9a-zA-Z]\.)+[a-zA-Z]{2,6}))$";
        /// <summary>
        /// Set by ActivationResultCallback and polled by GetNextScene; reset to false after each
        /// wait so a later activation waits again.
        /// </summary>
        private bool gotResponse;
        /// <summary>
        /// Holds the result of LicenseHelper.MustAddAmountLicense; it stays false if that call
        /// throws, which hides the seat controls and sends AmountToActivate 0.
        /// </summary>
        private bool mustAddAmount;

        private System.ComponentModel.IContainer components;
        private LinkLabel privacyLinkLabel;
        private Label captionLabel;
        private Label provideEmailLabel;
        private PictureBox waitImageBox;
        private Label pleaseWaitLabel;
        private TableLayoutPanel pleaseWaitLayoutPanel;
        private UserDetailsControl userDetailsControl;
        private Label numberOfSeatsLabel;
        private ComboBox seatsCombo;
        private Panel customAmountPanel;
        private TextBox txtAmount;
        private Label activateCustomSeatsLabel;
        private Panel amountPanel;

        public UserRegistration(ActivationParameters activationParameters) : base(activationParameters)
        {
            InitializeComponent();
            pleaseWaitLabel.Text = Properties.Resources.LICFCODE_AK0_32;
            provideEmailLabel.Text = Properties.Resources.LICFCODE_AK0_31;
            // Typing in the amount box revalidates the scene, just like edits in the details
            // control.
            this.txtAmount.TextChanged += (sender, args) => SceneControlChangedEventHandler(this, EventArgs.Empty);
            this.seatsCombo.SelectedIndexChanged += (sender, args) => UpdateAmountControls();
        }

        /// <summary>
        /// Resets the amount to 1 whenever the seat choice changes, so switching to a custom count
        /// starts from a value GetState accepts; the custom panel shows only for the custom item.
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
            this.captionLabel.Text = SceneResourceManager.GetString("PleaseRegisterProduct");
            this.privacyLinkLabel.Text = SceneResourceManager.GetString("PrivacyStatement");
            this.provideEmailLabel.Text = string.Format(Properties.Resources.UserRegistration_ProvideValidEmail_Format, activationParameters.ProductName);

            this.numberOfSeatsLabel.Text = SceneResourceManager.GetString("NumberOfSeats");
            this.activateCustomSeatsLabel.Text = SceneResourceManager.GetString("ActivateCustomSeats");

            this.seatsCombo.DisplayMember = "Label";
            // Item order matters: index 0 is the all-seats item and is selected below, so the
            // custom panel starts hidden.
            this.seatsCombo.Items.Add(new SeatsComboItem {ActivateAll = true, Label = SceneResourceManager.GetString("ActivateAllSeats")});
            this.seatsCombo.Items.Add(new SeatsComboItem { ActivateAll = false, Label = "< " + SceneResourceManager.GetString("CustomNumberOfSeats") + " >" });
            // Setting the index fires SelectedIndexChanged, so UpdateAmountControls and GetState
            // run here, before mustAddAmount is computed below.
            this.seatsCombo.SelectedIndex = 0;

            this.userDetailsControl.Initialize(SceneResourceManager);
            this.userDetailsControl.Data = RegistryUtil.GetLocalRegistrationContactInfo();

            try
            {
                this.mustAddAmount = LicenseHelper.MustAddAmountLicense(activationParameters.ProductName, activationParameters.LicenseVersion, activationParameters.ProductRtmDate);
            }
            catch (Exception)
            {
            }

            UpdateControlsLocation();
            // Starts with the second flag false until the user's input has been checked by
            // GetState.
            RaiseStateChanged(new SceneStateChangeEventArgs(true, false, false));
        }

        protected override void SceneControlChangedEventHandler(object sender, System.EventArgs e)
        {
            GetState();
        }

        /// <summary>
        /// An empty email, or one that fails EMAIL_PATTERN, gives (true, false, false). A valid
        /// email gives (true, true, false) unless mustAddAmount is set and a custom count is chosen
        /// whose text is not a positive number. For example, "0", "abc" or "-3" keep the second
        /// flag false, while "5" sets it.
        /// </summary>
        public override void GetState()
        {
            string email = userDetailsControl.Data.Email;
            if (!string.IsNullOrEmpty(email))
            {
                Regex emailRegex = new Regex(EMAIL_PATTERN);

                int amount = 0;
                if (!ActivateAllSeats)
                {
                    int.TryParse(txtAmount.Text, out amount);
                }
                else
                {
                    // -1 marks the all-seats choice; the checks below test ActivateAllSeats
                    // directly rather than this value.
                    amount = -1;
                }

                if (emailRegex.IsMatch(email) && mustAddAmount)
                {
                    if (ActivateAllSeats || amount > 0)
                    {
                        RaiseStateChanged(new SceneStateChangeEventArgs(true, true, false));    
                    }
                    else
                    {
                        RaiseStateChanged(new SceneStateChangeEventArgs(true, false, false));
                    }
                }
                else if (emailRegex.IsMatch(email) && !mustAddAmount)
                {
                    RaiseStateChanged(new SceneStateChangeEventArgs(true, true, false));
                }
                else
                { 
                    RaiseStateChanged(new SceneStateChangeEventArgs(true, false, false));
                }
            }
            else
            {
                RaiseStateChanged(new SceneStateChangeEventArgs(true, false, false));
            }
        }

        /// <summary>
        /// Disables the scene first (all flags false), then persists the contact details and the
        /// save time before calling the activation service. An exception inside the try sets
        /// Failure with a generic message, so ActivationResultScene still receives a result value.
        /// </summary>
        public override ActivationSceneBase GetNextScene()
        {
            RaiseStateChanged(new SceneStateChangeEventArgs(false, false, false));
            UserDetailsData contactData = this.userDetailsControl.Data;
            RegistryUtil.SaveLocalRegistrationContactInfo(contactData);
            RegistryUtil.SetRegistrationContactInfoLastSaveDate(DateTime.UtcNow);

            try
            {
                ActivationGen3 service = new ActivationGen3();
                waitImageBox.Visible = true;
                pleaseWaitLabel.Visible = true;

                if (!mustAddAmount)
                {
                    activationParameters.AmountToActivate = 0;
                }
                else if(ActivateAllSeats)
                {
                    activationParameters.AmountToActivate = -1;
                }
                else
                {
                    var amount = 0;
                    int.TryParse(txtAmount.Text, out amount);
                    // A custom count that is not a positive number falls back to -1, the all-seats
                    // value. For example, "0" or "x" sends -1, while "3" sends 3.
                    activationParameters.AmountToActivate = amount > 0 ? amount : -1;
                }

                var asyncResult = service.BeginActivateLicense(
                    activationParameters,
                    contactData.FirstName,
                    contactData.LastName,
                    contactData.Email,
                    contactData.Phone,
                    new AsyncCallback(ActivationResultCallback),
                    wizardForm.ProxySettings);

                // Polls every 50 ms while Application.DoEvents keeps the window painting and the
                // wait animation moving; the loop ends only after the callback has fired.
                while (!gotResponse)
                {
                    Thread.Sleep(50);
                    Application.DoEvents();
                }
                // Reset so the next call to GetNextScene waits for its own callback.
                gotResponse = false;

                var response = service.EndActivateLicense(asyncResult);
                this.activationParameters.ActivationResultValue = response.activationResult;
                this.activationParameters.ActivationResultErrorMessage = response.message;
                this.activationParameters.ProductFriendlyName = response.friendlyName;
            }
            catch (Exception)
            {
                this.activationParameters.ActivationResultValue = ActivationResultValues.Failure;
                this.activationParameters.ActivationResultErrorMessage = Properties.Resources.LICFCODE_AK0_30;
            }

            // Exposes the entered contact details after the call, whatever its outcome.
            ActivationUserParams = new ActivationUserParameters(contactData.FirstName, contactData.LastName, contactData.Email, contactData.Phone);

            return new ActivationResultScene(activationParameters);
        }

        private void privacyLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            privacyLinkLabel.LinkVisited = true;
            Process.Start(SceneResourceManager.GetString("PrivacyStatementURL"));
        }

        /// <summary>
        /// Only sets the flag; the polling loop in GetNextScene then calls EndActivateLicense.
        /// </summary>
        private void ActivationResultCallback(IAsyncResult ar)
        {
            gotResponse = true;
        }

        /// <summary>
        /// Uses a fixed pixel layout. With the seat panel shown, the email note, spinner and wait
        /// panel sit 40 pixels lower (220 vs 180, 255 vs 215) to leave room for it. The privacy
        /// link is pinned 10 pixels above the bottom edge.
        /// </summary>
        private void UpdateControlsLocation()
        {
            captionLabel.Location = new Point(27, 13);
            userDetailsControl.Location = new Point(51, 36);
            amountPanel.Location = new Point(0, 163);
            privacyLinkLabel.Location = new Point(27, this.Height - privacyLinkLabel.Height - 10);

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

        private class SeatsComboItem
        {
            public string Label { get; set; }

            public bool ActivateAll { get; set; }
        }

        private bool ActivateAllSeats
        {
            get
            {
                // With no selection, the scene treats the choice as all seats.
                return this.seatsCombo.SelectedItem == null || ((SeatsComboItem) this.seatsCombo.SelectedItem).ActivateAll;
            }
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
        /// Builds the designer layout; several positions set here are overridden by
        /// UpdateControlsLocation when the scene is initialized.
        /// </summary>
        private void InitializeComponent()
        {
            UserDetailsData userDetailsData1 = new UserDetailsData();
            this.privacyLinkLabel = new LinkLabel();
            this.captionLabel = new Label();
            this.provideEmailLabel = new Label();
            this.waitImageBox = new PictureBox();
            this.pleaseWaitLabel = new Label();
            this.pleaseWaitLayoutPanel = new TableLayoutPanel();
            this.userDetailsControl = new UserDetailsControl();
            this.numberOfSeatsLabel = new Label();
            this.seatsCombo = new ComboBox();
            this.customAmountPanel = new Panel();
            this.txtAmount = new TextBox();
            this.activateCustomSeatsLabel = new Label();
            this.amountPanel = new Panel();
            ((System.ComponentModel.ISupportInitialize)(this.waitImageBox)).BeginInit();
            this.pleaseWaitLayoutPanel.SuspendLayout();
            this.customAmountPanel.SuspendLayout();
            this.amountPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // privacyLinkLabel
            // 
            this.privacyLinkLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.privacyLinkLabel.AutoSize = true;
            this.privacyLinkLabel.Location = new Point(27, 303);
            this.privacyLinkLabel.Name = "privacyLinkLabel";
            this.privacyLinkLabel.Size = new Size(55, 13);
            this.privacyLinkLabel.TabIndex = 20;
            this.privacyLinkLabel.TabStop = true;
            this.privacyLinkLabel.Text = "linkLabel1";
            this.privacyLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.privacyLinkLabel_LinkClicked);
            // 
            // captionLabel
            // 
            this.captionLabel.AutoSize = true;
            this.captionLabel.Location = new Point(27, 18);
            this.captionLabel.Name = "captionLabel";
            this.captionLabel.Size = new Size(35, 13);
            this.captionLabel.TabIndex = 11;
            this.captionLabel.Text = "label1";
            // 
            // provideEmailLabel
            // 
            this.provideEmailLabel.Location = new Point(30, 219);
            this.provideEmailLabel.Name = "provideEmailLabel";
            this.provideEmailLabel.Size = new Size(355, 30);
            this.provideEmailLabel.TabIndex = 21;
            this.provideEmailLabel.Text = "ValteMex uses this information for....";
            // 
            // waitImageBox
            // 
            this.waitImageBox.BackColor = Color.Transparent;
            this.waitImageBox.BackgroundImageLayout = ImageLayout.None;
            this.waitImageBox.Image = Properties.Resources.animated_loading_graphic;
            this.waitImageBox.Location = new Point(33, 250);
            this.waitImageBox.Name = "waitImageBox";
            this.waitImageBox.Size = new Size(45, 45);
            this.waitImageBox.SizeMode = PictureBoxSizeMode.AutoSize;
            this.waitImageBox.TabIndex = 22;
            this.waitImageBox.TabStop = false;
            this.waitImageBox.Visible = false;
            this.waitImageBox.WaitOnLoad = true;
            // 
            // pleaseWaitLabel
            // 
            this.pleaseWaitLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pleaseWaitLabel.AutoSize = true;
            this.pleaseWaitLabel.Font = new Font("Microsoft Sans Serif", 9F);
            this.pleaseWaitLabel.ForeColor = Color.FromArgb(249, 157, 28);
            this.pleaseWaitLabel.Location = new Point(3, 0);
            this.pleaseWaitLabel.Name = "pleaseWaitLabel";
            this.pleaseWaitLabel.Size = new Size(294, 45);
            this.pleaseWaitLabel.TabIndex = 23;
            this.pleaseWaitLabel.Text = "Please wait while we activate your license.";
            this.pleaseWaitLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.pleaseWaitLabel.Visible = false;
            // 
            // pleaseWaitLayoutPanel
            // 
            this.pleaseWaitLayoutPanel.ColumnCount = 1;
            this.pleaseWaitLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.pleaseWaitLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.pleaseWaitLayoutPanel.Controls.Add(this.pleaseWaitLabel, 0, 0);
            this.pleaseWaitLayoutPanel.Location = new Point(85, 250);
            this.pleaseWaitLayoutPanel.Name = "pleaseWaitLayoutPanel";
            this.pleaseWaitLayoutPanel.RowCount = 1;
            this.pleaseWaitLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.pleaseWaitLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 45F));
            this.pleaseWaitLayoutPanel.Size = new Size(300, 45);
            this.pleaseWaitLayoutPanel.TabIndex = 24;
            // 
            // userDetailsControl
            // 
            this.userDetailsControl.BackColor = SystemColors.Window;
            userDetailsData1.Email = "";
            userDetailsData1.FirstName = "";
            userDetailsData1.LastName = "";
            userDetailsData1.Phone = "";
            this.userDetailsControl.Data = userDetailsData1;
            this.userDetailsControl.Location = new Point(51, 42);
            this.userDetailsControl.Name = "userDetailsControl";
            this.userDetailsControl.Size = new Size(308, 123);
            this.userDetailsControl.TabIndex = 25;
            this.userDetailsControl.DataChanged += new EventHandler(this.SceneControlChangedEventHandler);
            // 
            // numberOfSeatsLabel
            // 
            this.numberOfSeatsLabel.Location = new Point(3, 3);
            this.numberOfSeatsLabel.Name = "numberOfSeatsLabel";
            this.numberOfSeatsLabel.Size = new Size(168, 17);
            this.numberOfSeatsLabel.TabIndex = 28;
            this.numberOfSeatsLabel.Text = "label1";
            this.numberOfSeatsLabel.TextAlign = ContentAlignment.TopRight;
            // 
            // seatsCombo
            // 
            this.seatsCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.seatsCombo.FormattingEnabled = true;
            this.seatsCombo.Location = new Point(177, 0);
            this.seatsCombo.Name = "seatsCombo";
            this.seatsCombo.Size = new Size(175, 21);
            this.seatsCombo.TabIndex = 32;
            // 
            // customAmountPanel
            // 
            this.customAmountPanel.Controls.Add(this.txtAmount);
            this.customAmountPanel.Controls.Add(this.activateCustomSeatsLabel);
            this.customAmountPanel.Location = new Point(3, 27);
            this.customAmountPanel.Name = "customAmountPanel";
            this.customAmountPanel.Size = new Size(379, 24);
            this.customAmountPanel.TabIndex = 33;
            this.customAmountPanel.Visible = false;
            // 
            // txtAmount
            // 
            this.txtAmount.Location = new Point(174, 5);
            this.txtAmount.Name = "txtAmount";
            this.txtAmount.Size = new Size(175, 20);
            this.txtAmount.TabIndex = 30;
            // 
            // activateCustomSeatsLabel
            // 
            this.activateCustomSeatsLabel.Location = new Point(3, 8);
            this.activateCustomSeatsLabel.Name = "activateCustomSeatsLabel";
            this.activateCustomSeatsLabel.Size = new Size(165, 17);
            this.activateCustomSeatsLabel.TabIndex = 29;
            this.activateCustomSeatsLabel.Text = "label1";
            this.activateCustomSeatsLabel.TextAlign = ContentAlignment.TopRight;
            // 
            // amountPanel
            // 
            this.amountPanel.Controls.Add(this.numberOfSeatsLabel);
            this.amountPanel.Controls.Add(this.customAmountPanel);
            this.amountPanel.Controls.Add(this.seatsCombo);
            this.amountPanel.Location = new Point(0, 166);
            this.amountPanel.Name = "amountPanel";
            this.amountPanel.Size = new Size(417, 56);
            this.amountPanel.TabIndex = 34;
            this.amountPanel.Visible = false;
            // 
            // UserRegistration
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.provideEmailLabel);
            this.Controls.Add(this.amountPanel);
            this.Controls.Add(this.pleaseWaitLayoutPanel);
            this.Controls.Add(this.waitImageBox);
            this.Controls.Add(this.privacyLinkLabel);
            this.Controls.Add(this.captionLabel);
            this.Controls.Add(this.userDetailsControl);
            this.Name = "UserRegistration";
            ((System.ComponentModel.ISupportInitialize)(this.waitImageBox)).EndInit();
            this.pleaseWaitLayoutPanel.ResumeLayout(false);
            this.pleaseWaitLayoutPanel.PerformLayout();
            this.customAmountPanel.ResumeLayout(false);
            this.customAmountPanel.PerformLayout();
            this.amountPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
