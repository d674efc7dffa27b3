using System.Windows.Forms;
using ValteMex.NTM.Client.Properties;

namespace ValteMex.NTM.Client.NetworkScan
{
    partial class AddEditCredential
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof (AddEditCredential));
            this.cancelButton = new System.Windows.Forms.Button();
            this.saveButton = new System.Windows.Forms.Button();
            this.credentialDetailsGroupBox = new System.Windows.Forms.GroupBox();
            this.credentialDetailsPanel = new System.Windows.Forms.Panel();
            this.testCredentialGroupBox = new System.Windows.Forms.GroupBox();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.testCredentialButton = new System.Windows.Forms.Button();
            this.cancelTestButton = new System.Windows.Forms.Button();
            this.testPictureBox = new System.Windows.Forms.PictureBox();
            this.messageLabel = new System.Windows.Forms.Label();
            this.deviceComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.saveSettingsGroupBox = new System.Windows.Forms.GroupBox();
            this.autoUseCheckBox = new System.Windows.Forms.CheckBox();
            this.storeCredentialsCheckBox = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.credentialDetailsGroupBox.SuspendLayout();
            this.testCredentialGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (this.testPictureBox)).BeginInit();
            this.saveSettingsGroupBox.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            //
            // cancelButton
            //
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.Location = new System.Drawing.Point(443, 473);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 22);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.CancelButtonClick);
            //
            // saveButton
            //
            this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.saveButton.Location = new System.Drawing.Point(362, 473);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(75, 22);
            this.saveButton.TabIndex = 3;
            this.saveButton.Text = "Save";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.SaveButtonClick);
            //
            // credentialDetailsGroupBox
            //
            this.credentialDetailsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles) (((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                                                                                              | System.Windows.Forms.AnchorStyles.Left)
                                                                                             | System.Windows.Forms.AnchorStyles.Right))));
            this.tableLayoutPanel1.SetColumnSpan(this.credentialDetailsGroupBox, 2);
            this.credentialDetailsGroupBox.Controls.Add(this.credentialDetailsPanel);
            this.credentialDetailsGroupBox.Location = new System.Drawing.Point(3, 3);
            this.credentialDetailsGroupBox.MinimumSize = new System.Drawing.Size(500, 300);
            this.credentialDetailsGroupBox.Name = "credentialDetailsGroupBox";
            this.credentialDetailsGroupBox.Size = new System.Drawing.Size(515, 324);
            this.credentialDetailsGroupBox.TabIndex = 7;
            this.credentialDetailsGroupBox.TabStop = false;
            this.credentialDetailsGroupBox.Text = "Credential Details";
            //
            // credentialDetailsPanel
            //
            this.credentialDetailsPanel.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                                                                                         | System.Windows.Forms.AnchorStyles.Left)
                                                                                        | System.Windows.Forms.AnchorStyles.Right));
            this.credentialDetailsPanel.Location = new System.Drawing.Point(11, 19);
            this.credentialDetailsPanel.Name = "credentialDetailsPanel";
            this.credentialDetailsPanel.Size = new System.Drawing.Size(498, 288);
            this.credentialDetailsPanel.TabIndex = 0;
            //
            // testCredentialGroupBox
            //
            this.testCredentialGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles) (((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                                                                                          | System.Windows.Forms.AnchorStyles.Left)
                                                                                         | System.Windows.Forms.AnchorStyles.Right))));
            this.tableLayoutPanel1.SetColumnSpan(this.testCredentialGroupBox, 2);
            this.testCredentialGroupBox.Controls.Add(this.descriptionLabel);
            this.testCredentialGroupBox.Controls.Add(this.testCredentialButton);
            this.testCredentialGroupBox.Controls.Add(this.cancelTestButton);
            this.testCredentialGroupBox.Controls.Add(this.testPictureBox);
            this.testCredentialGroupBox.Controls.Add(this.messageLabel);
            this.testCredentialGroupBox.Controls.Add(this.deviceComboBox);
            this.testCredentialGroupBox.Controls.Add(this.label1);
            this.testCredentialGroupBox.Location = new System.Drawing.Point(3, 333);
            this.testCredentialGroupBox.Name = "testCredentialGroupBox";
            this.testCredentialGroupBox.Size = new System.Drawing.Size(515, 61);
            this.testCredentialGroupBox.TabIndex = 8;
            this.testCredentialGroupBox.TabStop = false;
            this.testCredentialGroupBox.Text = "Test Credential";
            //
            // descriptionLabel
            //
            this.descriptionLabel.AutoSize = true;
            this.descriptionLabel.Location = new System.Drawing.Point(41, 72);
            this.descriptionLabel.Name = "descriptionLabel";
            this.descriptionLabel.Size = new System.Drawing.Size(58, 13);
            this.descriptionLabel.TabIndex = 0;
            this.descriptionLabel.Text = "description";
            this.descriptionLabel.Resize += new System.EventHandler(this.DescriptionLabelResize);
            //
            // testCredentialButton
            //
            this.testCredentialButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.testCredentialButton.AutoSize = true;
            this.testCredentialButton.Enabled = false;
            this.testCredentialButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.testCredentialButton.Location = new System.Drawing.Point(397, 30);
            this.testCredentialButton.Name = "testCredentialButton";
            this.testCredentialButton.Size = new System.Drawing.Size(112, 23);
            this.testCredentialButton.TabIndex = 611;
            this.testCredentialButton.Text = "Test Credential";
            this.testCredentialButton.UseVisualStyleBackColor = true;
            this.testCredentialButton.Click += new System.EventHandler(this.TestCredentialButtonClick);
            //
            // cancelTestButton
            //
            this.cancelTestButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelTestButton.Location = new System.Drawing.Point(397, 30);
            this.cancelTestButton.Name = "cancelTestButton";
            this.cancelTestButton.Size = new System.Drawing.Size(112, 23);
            this.cancelTestButton.TabIndex = 621;
            this.cancelTestButton.Text = "Cancel";
            this.cancelTestButton.UseVisualStyleBackColor = true;
            this.cancelTestButton.Visible = false;
            this.cancelTestButton.Click += new System.EventHandler(this.TestCancelButtonClick);
            //
            // testPictureBox
            //
            this.testPictureBox.Location = new System.Drawing.Point(20, 54);
            this.testPictureBox.Name = "testPictureBox";
            this.testPictureBox.Size = new System.Drawing.Size(16, 16);
            this.testPictureBox.TabIndex = 620;
            this.testPictureBox.TabStop = false;
            this.testPictureBox.Visible = false;
            this.testPictureBox.VisibleChanged += new System.EventHandler(this.TestPictureBoxVisibleChanged);
            //
            // messageLabel
            //
            this.messageLabel.AutoSize = true;
            this.messageLabel.ForeColor = System.Drawing.Color.Red;
            this.messageLabel.Location = new System.Drawing.Point(41, 56);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(90, 13);
            this.messageLabel.TabIndex = 619;
            this.messageLabel.Text = "Credential test fail";
            this.messageLabel.Visible = false;
            //
            // deviceComboBox
            //
            this.deviceComboBox.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                                                                                 | System.Windows.Forms.AnchorStyles.Right)));
            this.deviceComboBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.deviceComboBox.ForeColor = System.Drawing.SystemColors.GrayText;
            this.deviceComboBox.FormattingEnabled = true;
            this.deviceComboBox.Location = new System.Drawing.Point(18, 32);
            this.deviceComboBox.Name = "deviceComboBox";
            this.deviceComboBox.Size = new System.Drawing.Size(373, 21);
            this.deviceComboBox.TabIndex = 618;
            this.deviceComboBox.Text = "Enter IP address or host name";
            this.deviceComboBox.SelectedIndexChanged += new System.EventHandler(this.DeviceComboBoxTextUpdate);
            this.deviceComboBox.TextUpdate += new System.EventHandler(this.DeviceComboBoxTextUpdate);
            this.deviceComboBox.Enter += new System.EventHandler(this.DeviceComboBoxEnter);
            this.deviceComboBox.Leave += new System.EventHandler(this.DeviceComboBoxLeave);
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(303, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Select an existing device (by IP or hostname) to test credential:";
            //
            // saveSettingsGroupBox
            //
            this.saveSettingsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                                                                                       | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.SetColumnSpan(this.saveSettingsGroupBox, 2);
            this.saveSettingsGroupBox.Controls.Add(this.autoUseCheckBox);
            this.saveSettingsGroupBox.Controls.Add(this.storeCredentialsCheckBox);
            this.saveSettingsGroupBox.Location = new System.Drawing.Point(3, 400);
            this.saveSettingsGroupBox.Name = "saveSettingsGroupBox";
            this.saveSettingsGroupBox.Size = new System.Drawing.Size(515, 65);
            this.saveSettingsGroupBox.TabIndex = 9;
            this.saveSettingsGroupBox.TabStop = false;
            this.saveSettingsGroupBox.Text = "Save Settigns";
            //
            // autoUseCheckBox
            //
            this.autoUseCheckBox.AutoSize = true;
            this.autoUseCheckBox.Enabled = false;
            this.autoUseCheckBox.Image = ((System.Drawing.Image) (Resources.greenCheck));
            this.autoUseCheckBox.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.autoUseCheckBox.Location = new System.Drawing.Point(33, 42);
            this.autoUseCheckBox.Name = "autoUseCheckBox";
            this.autoUseCheckBox.Size = new System.Drawing.Size(218, 17);
            this.autoUseCheckBox.TabIndex = 1;
            this.autoUseCheckBox.Text = "Automatically use for future discoveries   ";
            this.autoUseCheckBox.UseVisualStyleBackColor = true;
            //
            // storeCredentialsCheckBox
            //
            this.storeCredentialsCheckBox.AutoSize = true;
            this.storeCredentialsCheckBox.Location = new System.Drawing.Point(18, 19);
            this.storeCredentialsCheckBox.Name = "storeCredentialsCheckBox";
            this.storeCredentialsCheckBox.Size = new System.Drawing.Size(101, 17);
            this.storeCredentialsCheckBox.TabIndex = 0;
            this.storeCredentialsCheckBox.Text = "Store Credential";
            this.storeCredentialsCheckBox.UseVisualStyleBackColor = true;
            this.storeCredentialsCheckBox.CheckedChanged += new System.EventHandler(this.StoreCredentialsCheckBoxCheckedChanged);
            //
            // tableLayoutPanel1
            //
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles) (((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                                                                                      | System.Windows.Forms.AnchorStyles.Left)
                                                                                     | System.Windows.Forms.AnchorStyles.Right))));
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.saveButton, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.saveSettingsGroupBox, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.cancelButton, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.testCredentialGroupBox, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.credentialDetailsGroupBox, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(10, 8);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 67F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 71F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(521, 498);
            this.tableLayoutPanel1.TabIndex = 10;
            //
            // AddEditCredential
            //
            this.ClientSize = new System.Drawing.Size(538, 515);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(554, 553);
            this.Name = "AddEditCredential";
            this.Text = "AddEditCredential";
            this.credentialDetailsGroupBox.ResumeLayout(false);
            this.testCredentialGroupBox.ResumeLayout(false);
            this.testCredentialGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize) (this.testPictureBox)).EndInit();
            this.saveSettingsGroupBox.ResumeLayout(false);
            this.saveSettingsGroupBox.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private Button cancelButton;
        private Button saveButton;
        private GroupBox credentialDetailsGroupBox;
        private Panel credentialDetailsPanel;
        private GroupBox testCredentialGroupBox;
        private Label descriptionLabel;
        private Button testCredentialButton;
        private Button cancelTestButton;
        private PictureBox testPictureBox;
        private Label messageLabel;
        private ComboBox deviceComboBox;
        private Label label1;
        private GroupBox saveSettingsGroupBox;
        private CheckBox autoUseCheckBox;
        private CheckBox storeCredentialsCheckBox;
        private TableLayoutPanel tableLayoutPanel1;
    }
}
