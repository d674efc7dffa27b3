namespace ValteMex.NTM.Client.NetworkScan
{
    partial class NetworkAtlasServerSettings
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel settingsTablePanel;
        private System.Windows.Forms.Label formHintLabel;
        private System.Windows.Forms.Label serverHintLabel;
        private System.Windows.Forms.ComboBox serversComboBox;
        private System.Windows.Forms.Label userNameHintLabel;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Label userNameHelpLabel;
        private System.Windows.Forms.Label passwordHintLabel;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label serverAddressLabel;
        private System.Windows.Forms.TextBox txtServerAddress;
        private System.Windows.Forms.TableLayoutPanel buttonTablePanel;
        private System.Windows.Forms.Button setButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button testButton;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(NetworkAtlasServerSettings));
            this.settingsTablePanel = new global::System.Windows.Forms.TableLayoutPanel();
            this.serversComboBox = new global::System.Windows.Forms.ComboBox();
            this.formHintLabel = new global::System.Windows.Forms.Label();
            this.serverHintLabel = new global::System.Windows.Forms.Label();
            this.buttonTablePanel = new global::System.Windows.Forms.TableLayoutPanel();
            this.setButton = new global::System.Windows.Forms.Button();
            this.cancelButton = new global::System.Windows.Forms.Button();
            this.testButton = new global::System.Windows.Forms.Button();
            this.serverAddressLabel = new global::System.Windows.Forms.Label();
            this.txtServerAddress = new global::System.Windows.Forms.TextBox();
            this.passwordHintLabel = new global::System.Windows.Forms.Label();
            this.userNameHintLabel = new global::System.Windows.Forms.Label();
            this.txtUserName = new global::System.Windows.Forms.TextBox();
            this.txtPassword = new global::System.Windows.Forms.TextBox();
            this.userNameHelpLabel = new global::System.Windows.Forms.Label();
            this.settingsTablePanel.SuspendLayout();
            this.buttonTablePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // settingsTablePanel
            // 
            resources.ApplyResources(this.settingsTablePanel, "settingsTablePanel");
            this.settingsTablePanel.Controls.Add(this.serversComboBox, 0, 2);
            this.settingsTablePanel.Controls.Add(this.formHintLabel, 0, 0);
            this.settingsTablePanel.Controls.Add(this.serverHintLabel, 0, 1);
            this.settingsTablePanel.Controls.Add(this.buttonTablePanel, 0, 10);
            this.settingsTablePanel.Controls.Add(this.serverAddressLabel, 0, 3);
            this.settingsTablePanel.Controls.Add(this.txtServerAddress, 0, 4);
            this.settingsTablePanel.Controls.Add(this.passwordHintLabel, 0, 8);
            this.settingsTablePanel.Controls.Add(this.userNameHintLabel, 0, 5);
            this.settingsTablePanel.Controls.Add(this.txtUserName, 0, 6);
            this.settingsTablePanel.Controls.Add(this.txtPassword, 0, 9);
            this.settingsTablePanel.Controls.Add(this.userNameHelpLabel, 0, 7);
            this.settingsTablePanel.Name = "settingsTablePanel";
            // 
            // serversComboBox
            // 
            resources.ApplyResources(this.serversComboBox, "serversComboBox");
            this.serversComboBox.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.serversComboBox.FormattingEnabled = true;
            this.serversComboBox.Name = "serversComboBox";
            this.serversComboBox.SelectedIndexChanged += new global::System.EventHandler(this.ServerSelectedValueChanged);
            this.serversComboBox.TextChanged += new global::System.EventHandler(this.OnTextBoxTextChanged);
            // 
            // formHintLabel
            // 
            resources.ApplyResources(this.formHintLabel, "formHintLabel");
            this.formHintLabel.Name = "formHintLabel";
            // 
            // serverHintLabel
            // 
            resources.ApplyResources(this.serverHintLabel, "serverHintLabel");
            this.serverHintLabel.Name = "serverHintLabel";
            // 
            // buttonTablePanel
            // 
            resources.ApplyResources(this.buttonTablePanel, "buttonTablePanel");
            this.buttonTablePanel.Controls.Add(this.setButton, 2, 0);
            this.buttonTablePanel.Controls.Add(this.cancelButton, 3, 0);
            this.buttonTablePanel.Controls.Add(this.testButton, 0, 0);
            this.buttonTablePanel.Name = "buttonTablePanel";
            // 
            // setButton
            // 
            this.setButton.DialogResult = global::System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.setButton, "setButton");
            this.setButton.Name = "setButton";
            this.setButton.UseVisualStyleBackColor = true;
            this.setButton.Click += new global::System.EventHandler(this.SetButtonClick);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new global::System.EventHandler(this.CancelButtonClick);
            // 
            // testButton
            // 
            resources.ApplyResources(this.testButton, "testButton");
            this.testButton.Name = "testButton";
            this.testButton.UseVisualStyleBackColor = true;
            this.testButton.Click += new global::System.EventHandler(this.TestButtonClick);
            // 
            // serverAddressLabel
            // 
            resources.ApplyResources(this.serverAddressLabel, "serverAddressLabel");
            this.serverAddressLabel.Name = "serverAddressLabel";
            // 
            // txtServerAddress
            // 
            resources.ApplyResources(this.txtServerAddress, "txtServerAddress");
            this.txtServerAddress.Name = "txtServerAddress";
            this.txtServerAddress.TextChanged += new global::System.EventHandler(this.OnTextBoxTextChanged);
            // 
            // passwordHintLabel
            // 
            resources.ApplyResources(this.passwordHintLabel, "passwordHintLabel");
            this.passwordHintLabel.Name = "passwordHintLabel";
            // 
            // userNameHintLabel
            // 
            resources.ApplyResources(this.userNameHintLabel, "userNameHintLabel");
            this.userNameHintLabel.Name = "userNameHintLabel";
            // 
            // txtUserName
            // 
            resources.ApplyResources(this.txtUserName, "txtUserName");
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.TextChanged += new global::System.EventHandler(this.OnTextBoxTextChanged);
            // 
            // txtPassword
            // 
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // userNameHelpLabel
            // 
            resources.ApplyResources(this.userNameHelpLabel, "userNameHelpLabel");
            this.userNameHelpLabel.ForeColor = global::System.Drawing.SystemColors.GrayText;
            this.userNameHelpLabel.Name = "userNameHelpLabel";
            // 
            // NetworkAtlasServerSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.settingsTablePanel);
            this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NetworkAtlasServerSettings";
            this.settingsTablePanel.ResumeLayout(false);
            this.settingsTablePanel.PerformLayout();
            this.buttonTablePanel.ResumeLayout(false);
            this.buttonTablePanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
