using DatabaseConnectionStringBuilder.Controls;
using ValteMex.DatabaseConnectionStringBuilder.Localization;

namespace DatabaseConnectionStringBuilder
{
	partial class ConnectionStringBuilder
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionStringBuilder));
            this.btnTestConnection = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnTestConnection
            // 
            this.btnTestConnection.Location = new System.Drawing.Point(56, 266);
            this.btnTestConnection.Name = "btnTestConnection";
            this.btnTestConnection.Size = new System.Drawing.Size(124, 23);
            this.btnTestConnection.TabIndex = 16;
            this.btnTestConnection.Text = LocalizedString.GetString("Test_Connection");
            this.btnTestConnection.UseVisualStyleBackColor = true;
            this.btnTestConnection.Click += new System.EventHandler(this.BtnTestConnection_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(186, 266);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 17;
            this.btnSave.Text = LocalizedString.GetString("Save");
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.BtnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(267, 266);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 18;
            this.btnCancel.Text = LocalizedString.GetString("Cancel");
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            // 
            // ConnectionStringBuilder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(354, 301);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnTestConnection);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConnectionStringBuilder";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = LocalizedString.GetString("Connection_String_Editor");
            this.ResumeLayout(false);

		}

        #endregion

        private System.Windows.Forms.Button btnTestConnection;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
    }
}

namespace DatabaseConnectionStringBuilder.Controls
{
    partial class SQLServerEditor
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblSpecify = new System.Windows.Forms.Label();
            this.cmbServerName = new System.Windows.Forms.ComboBox();
            this.lblSelectOrEnterServerName = new System.Windows.Forms.Label();
            this.lblEnterInformation = new System.Windows.Forms.Label();
            this.panelSecurityType = new System.Windows.Forms.Panel();
            this.rdbUseWindowsIntegratedSecurity = new System.Windows.Forms.RadioButton();
            this.rdbUseSpecificUserNamePassword = new System.Windows.Forms.RadioButton();
            this.lblUserName = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.panelCredentials = new System.Windows.Forms.Panel();
            this.lblSelectDatabase = new System.Windows.Forms.Label();
            this.cmbDatabaseName = new System.Windows.Forms.ComboBox();
            this.panelSecurityType.SuspendLayout();
            this.panelCredentials.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSpecify
            // 
            this.lblSpecify.AutoSize = true;
            this.lblSpecify.Location = new System.Drawing.Point(7, 9);
            this.lblSpecify.Name = "lblSpecify";
            this.lblSpecify.Size = new System.Drawing.Size(255, 13);
            this.lblSpecify.TabIndex = 0;
            this.lblSpecify.Text = LocalizedString.GetString("Specify_the_following_to_connect_to_SQL_Server_data");
            // 
            // cmbServerName
            // 
            this.cmbServerName.FormattingEnabled = true;
            this.cmbServerName.Location = new System.Drawing.Point(41, 48);
            this.cmbServerName.Name = "cmbServerName";
            this.cmbServerName.Size = new System.Drawing.Size(300, 21);
            this.cmbServerName.TabIndex = 1;
            this.cmbServerName.DropDown += new System.EventHandler(this.cmbServerName_DropDown);
            // 
            // lblSelectOrEnterServerName
            // 
            this.lblSelectOrEnterServerName.AutoSize = true;
            this.lblSelectOrEnterServerName.Location = new System.Drawing.Point(15, 31);
            this.lblSelectOrEnterServerName.Name = "lblSelectOrEnterServerName";
            this.lblSelectOrEnterServerName.Size = new System.Drawing.Size(161, 13);
            this.lblSelectOrEnterServerName.TabIndex = 2;
            this.lblSelectOrEnterServerName.Text = LocalizedString.GetString("Select_or_enter_a_server_name");
            // 
            // lblEnterInformation
            // 
            this.lblEnterInformation.AutoSize = true;
            this.lblEnterInformation.Location = new System.Drawing.Point(15, 80);
            this.lblEnterInformation.Name = "lblEnterInformation";
            this.lblEnterInformation.Size = new System.Drawing.Size(207, 13);
            this.lblEnterInformation.TabIndex = 4;
            this.lblEnterInformation.Text = LocalizedString.GetString("Enter_information_to_log_on_to_the_server");
            // 
            // panelSecurityType
            // 
            this.panelSecurityType.Controls.Add(this.rdbUseWindowsIntegratedSecurity);
            this.panelSecurityType.Controls.Add(this.rdbUseSpecificUserNamePassword);
            this.panelSecurityType.Location = new System.Drawing.Point(41, 96);
            this.panelSecurityType.Name = "panelSecurityType";
            this.panelSecurityType.Size = new System.Drawing.Size(235, 49);
            this.panelSecurityType.TabIndex = 7;
            // 
            // rdbUseWindowsIntegratedSecurity
            // 
            this.rdbUseWindowsIntegratedSecurity.AutoSize = true;
            this.rdbUseWindowsIntegratedSecurity.Checked = true;
            this.rdbUseWindowsIntegratedSecurity.Location = new System.Drawing.Point(3, 3);
            this.rdbUseWindowsIntegratedSecurity.Name = "rdbUseWindowsIntegratedSecurity";
            this.rdbUseWindowsIntegratedSecurity.Size = new System.Drawing.Size(181, 17);
            this.rdbUseWindowsIntegratedSecurity.TabIndex = 5;
            this.rdbUseWindowsIntegratedSecurity.TabStop = true;
            this.rdbUseWindowsIntegratedSecurity.Text = LocalizedString.GetString("Use_Windows_Integrated_security");
            this.rdbUseWindowsIntegratedSecurity.UseVisualStyleBackColor = true;
            // 
            // rdbUseSpecificUserNamePassword
            // 
            this.rdbUseSpecificUserNamePassword.AutoSize = true;
            this.rdbUseSpecificUserNamePassword.Location = new System.Drawing.Point(3, 26);
            this.rdbUseSpecificUserNamePassword.Name = "rdbUseSpecificUserNamePassword";
            this.rdbUseSpecificUserNamePassword.Size = new System.Drawing.Size(213, 17);
            this.rdbUseSpecificUserNamePassword.TabIndex = 6;
            this.rdbUseSpecificUserNamePassword.Text = LocalizedString.GetString("Use_a_specific_user_name_and_password");
            this.rdbUseSpecificUserNamePassword.UseVisualStyleBackColor = true;
            this.rdbUseSpecificUserNamePassword.CheckedChanged += new System.EventHandler(this.RdbUseSpecificUserNamePassword_CheckedChanged);
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new System.Drawing.Point(5, 5);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(61, 13);
            this.lblUserName.TabIndex = 8;
            this.lblUserName.Text = LocalizedString.GetString("User_name");
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(72, 2);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(219, 20);
            this.txtUserName.TabIndex = 9;
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(72, 28);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(219, 20);
            this.txtPassword.TabIndex = 11;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(5, 31);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(56, 13);
            this.lblPassword.TabIndex = 10;
            this.lblPassword.Text = LocalizedString.GetString("Password");
            // 
            // panelCredentials
            // 
            this.panelCredentials.Controls.Add(this.txtPassword);
            this.panelCredentials.Controls.Add(this.lblUserName);
            this.panelCredentials.Controls.Add(this.lblPassword);
            this.panelCredentials.Controls.Add(this.txtUserName);
            this.panelCredentials.Enabled = false;
            this.panelCredentials.Location = new System.Drawing.Point(55, 145);
            this.panelCredentials.Name = "panelCredentials";
            this.panelCredentials.Size = new System.Drawing.Size(295, 51);
            this.panelCredentials.TabIndex = 12;
            // 
            // lblSelectDatabase
            // 
            this.lblSelectDatabase.AutoSize = true;
            this.lblSelectDatabase.Location = new System.Drawing.Point(15, 211);
            this.lblSelectDatabase.Name = "lblSelectDatabase";
            this.lblSelectDatabase.Size = new System.Drawing.Size(182, 13);
            this.lblSelectDatabase.TabIndex = 13;
            this.lblSelectDatabase.Text = LocalizedString.GetString("Select_the_database_on_the_server");
            // 
            // cmbDatabaseName
            // 
            this.cmbDatabaseName.FormattingEnabled = true;
            this.cmbDatabaseName.Location = new System.Drawing.Point(41, 227);
            this.cmbDatabaseName.Name = "cmbDatabaseName";
            this.cmbDatabaseName.Size = new System.Drawing.Size(300, 21);
            this.cmbDatabaseName.TabIndex = 14;
            this.cmbDatabaseName.DropDown += new System.EventHandler(this.cmbDatabaseName_DropDown);
            // 
            // SQLServerEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmbDatabaseName);
            this.Controls.Add(this.lblSelectDatabase);
            this.Controls.Add(this.panelCredentials);
            this.Controls.Add(this.panelSecurityType);
            this.Controls.Add(this.lblEnterInformation);
            this.Controls.Add(this.lblSelectOrEnterServerName);
            this.Controls.Add(this.cmbServerName);
            this.Controls.Add(this.lblSpecify);
            this.Name = "SQLServerEditor";
            this.Size = new System.Drawing.Size(353, 255);
            this.panelSecurityType.ResumeLayout(false);
            this.panelSecurityType.PerformLayout();
            this.panelCredentials.ResumeLayout(false);
            this.panelCredentials.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblSpecify;
        private System.Windows.Forms.ComboBox cmbServerName;
        private System.Windows.Forms.Label lblSelectOrEnterServerName;
        private System.Windows.Forms.Label lblEnterInformation;
        private System.Windows.Forms.Panel panelSecurityType;
        private System.Windows.Forms.RadioButton rdbUseWindowsIntegratedSecurity;
        private System.Windows.Forms.RadioButton rdbUseSpecificUserNamePassword;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.Panel panelCredentials;
        private System.Windows.Forms.Label lblSelectDatabase;
        private System.Windows.Forms.ComboBox cmbDatabaseName;
    }
}
