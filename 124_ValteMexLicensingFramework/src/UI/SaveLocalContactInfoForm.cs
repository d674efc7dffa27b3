/*
 * Dialog that lets the user review and save contact details in the registry. It preloads saved
 * details into the user details control. Continue is disabled at first and is enabled again only
 * after a DataChanged event, when the control reports a valid email. Clicking Continue writes the
 * details and a UTC save timestamp and sets the success flag before the dialog closes with OK.
 * Cancel closes without saving, so WasSuccessful stays false. The window can be dragged by its
 * background.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ValteMex.Licensing.Framework.Properties;

namespace ValteMex.Licensing.Framework.UI
{
    public class SaveLocalContactInfoForm : Form
    {
        private bool _isMouseDown;
        private int _xLast;
        private int _yLast;
        private bool _success;

        public SaveLocalContactInfoForm()
        {
            InitializeComponent();
            provideEmailLabel.Text = Resources.LICFCODE_RGWZ_04;
            captionLabel.Text = Resources.LICFCODE_RGWZ_07;
            privacyLinkLabel.Text = Resources.PrivacyStatement;
            continueButton.Text = Resources.LICFCODE_RGWZ_01;
            cancelButton.Text = Resources.LICFCODE_RGWZ_02;

            userDetailsControl.Initialize(Resources.ResourceManager);
            userDetailsControl.Data = RegistryUtil.GetLocalRegistrationContactInfo();
        }

        /// <summary>
        /// True only after Continue has saved the data; Cancel or closing the dialog any other way
        /// leaves it false.
        /// </summary>
        public bool WasSuccessful
        {
            get
            {
                return _success;
            }
        }

        /// <summary>
        /// Email validity is the only check; the names and phone do not affect the Continue button.
        /// </summary>
        private void ValidateControls()
        {
            bool enableOkButton = true;
            
            if (!userDetailsControl.IsEmailValid) enableOkButton = false;

            continueButton.Enabled = enableOkButton;
        }

        /// <summary>
        /// Moves the window by the cursor's offset from the point recorded on MouseDown.
        /// </summary>
        private void UserContactDetailsForm_MouseMove(object sender, MouseEventArgs e)
        {
            if (_isMouseDown)
            {
                int y = Top + (e.Y - _yLast);
                int x = Left + (e.X - _xLast);
                Location = new Point(x, y);
            }
        }

        private void UserContactDetailsForm_MouseUp(object sender, MouseEventArgs e)
        {
            _isMouseDown = false;
        }

        private void UserContactDetailsForm_MouseDown(object sender, MouseEventArgs e)
        {
            _isMouseDown = true;
            _xLast = e.X;
            _yLast = e.Y;
        }

        private void privacyLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            privacyLinkLabel.LinkVisited = true;
            Process.Start(Resources.PrivacyStatementURL);
        }

        private void userDetailsControl_DataChanged(object sender, EventArgs e)
        {
            ValidateControls();
        }

        /// <summary>
        /// Continue's DialogResult of OK closes the dialog after this handler returns.
        /// </summary>
        private void continueButton_Click(object sender, EventArgs e)
        {
            RegistryUtil.SaveLocalRegistrationContactInfo(userDetailsControl.Data);
            RegistryUtil.SetRegistrationContactInfoLastSaveDate(DateTime.UtcNow);

            _success = true;
        }

        private IContainer components;
        private PictureBox pictureBox1;
        private Button cancelButton;
        private Button continueButton;
        private Label provideEmailLabel;
        private LinkLabel privacyLinkLabel;
        private Label captionLabel;
        private UserDetailsControl userDetailsControl;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var userDetailsData = new UserDetailsData();
            pictureBox1 = new PictureBox();
            cancelButton = new Button();
            continueButton = new Button();
            provideEmailLabel = new Label();
            privacyLinkLabel = new LinkLabel();
            captionLabel = new Label();
            userDetailsControl = new UserDetailsControl();
            ((ISupportInitialize) pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // pictureBox1
            // 
            pictureBox1.Image = Resources.orange_about_header_374x50;
            pictureBox1.Location = new Point(0, 0);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(371, 50);
            pictureBox1.TabIndex = 0;
            pictureBox1.TabStop = false;
            // 
            // cancelButton
            // 
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(261, 282);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(85, 23);
            cancelButton.TabIndex = 6;
            cancelButton.Text = "Ca&ncel";
            cancelButton.UseVisualStyleBackColor = true;
            // 
            // continueButton
            // 
            continueButton.DialogResult = DialogResult.OK;
            continueButton.Enabled = false;
            continueButton.Location = new Point(170, 282);
            continueButton.Name = "continueButton";
            continueButton.Size = new Size(85, 23);
            continueButton.TabIndex = 5;
            continueButton.Text = "&Continue";
            continueButton.UseVisualStyleBackColor = true;
            continueButton.Click += continueButton_Click;
            // 
            // provideEmailLabel
            // 
            provideEmailLabel.Location = new Point(19, 232);
            provideEmailLabel.Name = "provideEmailLabel";
            provideEmailLabel.Size = new Size(320, 37);
            provideEmailLabel.TabIndex = 2;
            provideEmailLabel.Text = "ValteMex uses this information for....";
            // 
            // privacyLinkLabel
            // 
            privacyLinkLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            privacyLinkLabel.AutoSize = true;
            privacyLinkLabel.Location = new Point(19, 287);
            privacyLinkLabel.Name = "privacyLinkLabel";
            privacyLinkLabel.Size = new Size(55, 13);
            privacyLinkLabel.TabIndex = 4;
            privacyLinkLabel.TabStop = true;
            privacyLinkLabel.Text = "linkLabel1";
            privacyLinkLabel.LinkClicked += privacyLinkLabel_LinkClicked;
            // 
            // captionLabel
            // 
            captionLabel.Location = new Point(23, 64);
            captionLabel.Name = "captionLabel";
            captionLabel.Size = new Size(304, 34);
            captionLabel.TabIndex = 0;
            captionLabel.Text = "label1";
            // 
            // userDetailsControl
            // 
            userDetailsControl.BackColor = SystemColors.Window;
            userDetailsData.Email = "";
            userDetailsData.FirstName = "";
            userDetailsData.LastName = "";
            userDetailsData.Phone = "";
            userDetailsControl.Data = userDetailsData;
            userDetailsControl.Location = new Point(19, 101);
            userDetailsControl.Name = "userDetailsControl";
            userDetailsControl.Size = new Size(308, 123);
            userDetailsControl.TabIndex = 1;
            userDetailsControl.DataChanged += userDetailsControl_DataChanged;
            // 
            // SaveLocalContactInfoForm
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            CancelButton = cancelButton;
            ClientSize = new Size(351, 312);
            ControlBox = false;
            Controls.Add(provideEmailLabel);
            Controls.Add(privacyLinkLabel);
            Controls.Add(captionLabel);
            Controls.Add(userDetailsControl);
            Controls.Add(continueButton);
            Controls.Add(cancelButton);
            Controls.Add(pictureBox1);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SaveLocalContactInfoForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            MouseDown += UserContactDetailsForm_MouseDown;
            MouseMove += UserContactDetailsForm_MouseMove;
            MouseUp += UserContactDetailsForm_MouseUp;
            ((ISupportInitialize) pictureBox1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
