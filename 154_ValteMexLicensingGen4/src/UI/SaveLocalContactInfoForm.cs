/*
 * Collects contact details in a dialog, pre-filled from the online management service's stored
 * contact info or an empty record. Continue writes them back to that service. Continue starts
 * disabled and is re-checked by ValidateControls on each change the details control reports. It is
 * enabled only while email, first name, last name and phone all pass. WasSuccessful becomes true
 * only on Continue; Cancel, also triggered by Escape, leaves it false.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.UI.Properties;

namespace ValteMex.Licensing.Gen4.UI
{
    internal class SaveLocalContactInfoForm : Form
    {
        private bool _isMouseDown;
        private int _xLast;
        private int _yLast;
        private bool _success;
        private readonly ILicenseServices _services;
        private System.ComponentModel.IContainer components;
        private PictureBox pictureBox1;
        private Button cancelButton;
        private Button continueButton;
        private Label provideEmailLabel;
        private LinkLabel privacyLinkLabel;
        private Label captionLabel;
        private UserDetailsControl userDetailsControl;

        /// <summary>
        /// True only after Continue stored the details; read it once the dialog has closed.
        /// </summary>
        public bool WasSuccessful => _success;

        public SaveLocalContactInfoForm()
            : this(null)
        {
        }

        public SaveLocalContactInfoForm(ILicenseServices services)
        {
            _services = services ?? new LicenseServiceSource().Services();
            InitializeComponent();
            // Set Texts
            provideEmailLabel.Text = Resources.LICFCODE_RGWZ_04;
            captionLabel.Text = Resources.LICFCODE_RGWZ_07;
            privacyLinkLabel.Text = Resources.PrivacyStatement;
            continueButton.Text = Resources.LICFCODE_RGWZ_01;
            cancelButton.Text = Resources.LICFCODE_RGWZ_02;

            // The details control is given this assembly's resources before its data is set.
            this.userDetailsControl.Initialize(Resources.ResourceManager);

            // Set Data
            this.userDetailsControl.Data = _services.GetService<IOnlineManagement>().ContactInfo ?? new UserDetailsData();
        }

        /// <summary>
        /// Any one failing field disables Continue; only all four valid enables it.
        /// </summary>
        private void ValidateControls()
        {
            var valid = true;
            if (this.userDetailsControl.IsEmailValid == false)
            {
                valid = false;
            }
            if (this.userDetailsControl.IsFirstNameValid == false)
            {
                valid = false;
            }
            if (this.userDetailsControl.IsLastNameValid == false)
            {
                valid = false;
            }
            if (this.userDetailsControl.IsPhoneNumberValid == false)
            {
                valid = false;
            }
            this.continueButton.Enabled = valid;
        }

        private void UserContactDetailsForm_MouseMove(object sender, MouseEventArgs e)
        {
            if (_isMouseDown)
            {
                // Moves the form by the cursor's offset from the press point: pressed at (10, 5),
                // now at (25, 5), the form shifts 15 pixels right.
                var y = this.Top + (e.Y - _yLast);
                var x = this.Left + (e.X - _xLast);
                this.Location = new Point(x, y);
            }
        }

        private void UserContactDetailsForm_MouseUp(object sender, MouseEventArgs e)
        {
            this._isMouseDown = false;
        }

        private void UserContactDetailsForm_MouseDown(object sender, MouseEventArgs e)
        {
            // Records the press point that MouseMove measures against until MouseUp clears the
            // flag.
            this._isMouseDown = true;
            this._xLast = e.X;
            this._yLast = e.Y;
        }

        private void privacyLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Marks the link visited, then opens the privacy statement URL through the shell.
            privacyLinkLabel.LinkVisited = true;
            Process.Start(Resources.PrivacyStatementURL);
        }

        private void userDetailsControl_DataChanged(object sender, EventArgs e)
        {
            // Runs on every change, so Continue tracks the current field validity.
            ValidateControls();
        }

        private void continueButton_Click(object sender, EventArgs e)
        {
            // Stores the edited details on the service; the button's OK dialog result then closes
            // the dialog.
            this._services.GetService<IOnlineManagement>().ContactInfo = this.userDetailsControl.Data;
            _success = true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            pictureBox1 = new PictureBox();
            cancelButton = new Button();
            continueButton = new Button();
            provideEmailLabel = new Label();
            privacyLinkLabel = new LinkLabel();
            captionLabel = new Label();
            userDetailsControl = new UserDetailsControl();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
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
            privacyLinkLabel.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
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
            userDetailsControl.Data = new UserDetailsData() {Email = "", FirstName = "", LastName = "", Phone = ""};
            userDetailsControl.Location = new Point(19, 101);
            userDetailsControl.Name = "userDetailsControl";
            userDetailsControl.Size = new Size(308, 123);
            userDetailsControl.TabIndex = 1;
            userDetailsControl.DataChanged += userDetailsControl_DataChanged;
            // 
            // SaveLocalContactInfoForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            CancelButton = cancelButton;
            ClientSize = new Size(351, 312);
            ControlBox = false;
            this.Controls.Add(provideEmailLabel);
            this.Controls.Add(privacyLinkLabel);
            this.Controls.Add(captionLabel);
            this.Controls.Add(userDetailsControl);
            this.Controls.Add(continueButton);
            this.Controls.Add(cancelButton);
            this.Controls.Add(pictureBox1);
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
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
