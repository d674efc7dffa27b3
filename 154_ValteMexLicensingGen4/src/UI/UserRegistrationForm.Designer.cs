namespace ValteMex.Licensing.Gen4.UI
{
    internal partial class UserRegistrationForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ValteMex.Licensing.Gen4.Models.UserDetailsData userDetailsData1 = new ValteMex.Licensing.Gen4.Models.UserDetailsData();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.continueButton = new System.Windows.Forms.Button();
            this.waitImageBox = new System.Windows.Forms.PictureBox();
            this.provideEmailLabel = new System.Windows.Forms.Label();
            this.pleaseWaitLabel = new System.Windows.Forms.Label();
            this.privacyLinkLabel = new System.Windows.Forms.LinkLabel();
            this.captionLabel = new System.Windows.Forms.Label();
            this.userDetailsControl = new ValteMex.Licensing.Gen4.UI.UserDetailsControl();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.waitImageBox)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::ValteMex.Licensing.Gen4.UI.Properties.Resources.orange_about_header_374x50;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(371, 50);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(261, 348);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(85, 23);
            this.cancelButton.TabIndex = 6;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // continueButton
            // 
            this.continueButton.Location = new System.Drawing.Point(170, 348);
            this.continueButton.Name = "continueButton";
            this.continueButton.Size = new System.Drawing.Size(85, 23);
            this.continueButton.TabIndex = 5;
            this.continueButton.Text = "&Continue";
            this.continueButton.UseVisualStyleBackColor = true;
            this.continueButton.Click += new System.EventHandler(this.continueButton_Click);
            // 
            // waitImageBox
            // 
            this.waitImageBox.BackColor = System.Drawing.Color.Transparent;
            this.waitImageBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.waitImageBox.Image = global::ValteMex.Licensing.Gen4.UI.Properties.Resources.animated_loading_graphic;
            this.waitImageBox.Location = new System.Drawing.Point(26, 289);
            this.waitImageBox.Name = "waitImageBox";
            this.waitImageBox.Size = new System.Drawing.Size(45, 45);
            this.waitImageBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.waitImageBox.TabIndex = 29;
            this.waitImageBox.TabStop = false;
            this.waitImageBox.Visible = false;
            this.waitImageBox.WaitOnLoad = true;
            // 
            // provideEmailLabel
            // 
            this.provideEmailLabel.Location = new System.Drawing.Point(17, 248);
            this.provideEmailLabel.Name = "provideEmailLabel";
            this.provideEmailLabel.Size = new System.Drawing.Size(320, 37);
            this.provideEmailLabel.TabIndex = 2;
            this.provideEmailLabel.Text = "ValteMex uses this information for....";
            // 
            // pleaseWaitLabel
            // 
            this.pleaseWaitLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pleaseWaitLabel.AutoSize = true;
            this.pleaseWaitLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.pleaseWaitLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(157)))), ((int)(((byte)(28)))));
            this.pleaseWaitLabel.Location = new System.Drawing.Point(91, 289);
            this.pleaseWaitLabel.Name = "pleaseWaitLabel";
            this.pleaseWaitLabel.Size = new System.Drawing.Size(236, 15);
            this.pleaseWaitLabel.TabIndex = 3;
            this.pleaseWaitLabel.Text = "Please wait while we activate your license.";
            this.pleaseWaitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.pleaseWaitLabel.Visible = false;
            // 
            // privacyLinkLabel
            // 
            this.privacyLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.privacyLinkLabel.AutoSize = true;
            this.privacyLinkLabel.Location = new System.Drawing.Point(23, 353);
            this.privacyLinkLabel.Name = "privacyLinkLabel";
            this.privacyLinkLabel.Size = new System.Drawing.Size(55, 13);
            this.privacyLinkLabel.TabIndex = 4;
            this.privacyLinkLabel.TabStop = true;
            this.privacyLinkLabel.Text = "linkLabel1";
            this.privacyLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.privacyLinkLabel_LinkClicked);
            // 
            // captionLabel
            // 
            this.captionLabel.Location = new System.Drawing.Point(17, 61);
            this.captionLabel.Name = "captionLabel";
            this.captionLabel.Size = new System.Drawing.Size(320, 47);
            this.captionLabel.TabIndex = 0;
            this.captionLabel.Text = "label1";
            // 
            // userDetailsControl
            // 
            this.userDetailsControl.BackColor = System.Drawing.SystemColors.Window;
            userDetailsData1.Email = "";
            userDetailsData1.FirstName = "";
            userDetailsData1.LastName = "";
            userDetailsData1.Phone = "";
            this.userDetailsControl.Data = userDetailsData1;
            this.userDetailsControl.Location = new System.Drawing.Point(19, 115);
            this.userDetailsControl.Name = "userDetailsControl";
            this.userDetailsControl.Size = new System.Drawing.Size(308, 123);
            this.userDetailsControl.TabIndex = 1;
            this.userDetailsControl.DataChanged += new System.EventHandler(this.userDetailsControl_DataChanged);
            // 
            // UserRegistrationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(351, 378);
            this.ControlBox = false;
            this.Controls.Add(this.waitImageBox);
            this.Controls.Add(this.provideEmailLabel);
            this.Controls.Add(this.pleaseWaitLabel);
            this.Controls.Add(this.privacyLinkLabel);
            this.Controls.Add(this.captionLabel);
            this.Controls.Add(this.userDetailsControl);
            this.Controls.Add(this.continueButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.pictureBox1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UserRegistrationForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.UserRegistrationForm_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UserRegistrationForm_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ShowLimitationForm_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UserRegistrationForm_MouseUp);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.waitImageBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button continueButton;
        private System.Windows.Forms.PictureBox waitImageBox;
        private System.Windows.Forms.Label provideEmailLabel;
        private System.Windows.Forms.Label pleaseWaitLabel;
        private System.Windows.Forms.LinkLabel privacyLinkLabel;
        private System.Windows.Forms.Label captionLabel;
        private UserDetailsControl userDetailsControl;
    }
}
