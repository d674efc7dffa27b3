namespace ValteMex.NTM.Client.NetworkScan.Controls
{
    partial class SnmpCredentialDetails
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.credentialNameErrorLabel = new System.Windows.Forms.Label();
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.credNameLabel = new System.Windows.Forms.Label();
            this.typeLabel = new System.Windows.Forms.Label();
            this.credentialTypeComboBox = new System.Windows.Forms.ComboBox();
            this.credentialControlPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // credentialNameErrorLabel
            // 
            this.credentialNameErrorLabel.AutoSize = true;
            this.credentialNameErrorLabel.ForeColor = System.Drawing.Color.Red;
            this.credentialNameErrorLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.credentialNameErrorLabel.Location = new System.Drawing.Point(7, 49);
            this.credentialNameErrorLabel.Margin = new System.Windows.Forms.Padding(0);
            this.credentialNameErrorLabel.Name = "credentialNameErrorLabel";
            this.credentialNameErrorLabel.Size = new System.Drawing.Size(171, 13);
            this.credentialNameErrorLabel.TabIndex = 624;
            this.credentialNameErrorLabel.Text = "* Credential Name string is required";
            this.credentialNameErrorLabel.Visible = false;
            // 
            // nameTextBox
            // 
            this.nameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.nameTextBox.Location = new System.Drawing.Point(6, 26);
            this.nameTextBox.MaxLength = 50;
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new System.Drawing.Size(470, 20);
            this.nameTextBox.TabIndex = 623;
            this.nameTextBox.TextChanged += new System.EventHandler(this.NameTextBoxTextChanged);
            // 
            // credNameLabel
            // 
            this.credNameLabel.AutoSize = true;
            this.credNameLabel.Location = new System.Drawing.Point(3, 10);
            this.credNameLabel.Name = "credNameLabel";
            this.credNameLabel.Size = new System.Drawing.Size(35, 13);
            this.credNameLabel.TabIndex = 621;
            this.credNameLabel.Text = "Name";
            // 
            // typeLabel
            // 
            this.typeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.typeLabel.AutoSize = true;
            this.typeLabel.Location = new System.Drawing.Point(479, 10);
            this.typeLabel.Name = "typeLabel";
            this.typeLabel.Size = new System.Drawing.Size(31, 13);
            this.typeLabel.TabIndex = 620;
            this.typeLabel.Text = "Type";
            // 
            // credentialTypeComboBox
            // 
            this.credentialTypeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.credentialTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.credentialTypeComboBox.FormattingEnabled = true;
            this.credentialTypeComboBox.Location = new System.Drawing.Point(482, 26);
            this.credentialTypeComboBox.Name = "credentialTypeComboBox";
            this.credentialTypeComboBox.Size = new System.Drawing.Size(145, 21);
            this.credentialTypeComboBox.TabIndex = 622;
            this.credentialTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.CredentialTypeComboBoxSelectedIndexChanged);
            // 
            // credentialControlPanel
            // 
            this.credentialControlPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.credentialControlPanel.Location = new System.Drawing.Point(3, 65);
            this.credentialControlPanel.Name = "credentialControlPanel";
            this.credentialControlPanel.Size = new System.Drawing.Size(624, 333);
            this.credentialControlPanel.TabIndex = 625;
            // 
            // SnmpCredentialDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.credentialControlPanel);
            this.Controls.Add(this.credentialNameErrorLabel);
            this.Controls.Add(this.nameTextBox);
            this.Controls.Add(this.credNameLabel);
            this.Controls.Add(this.typeLabel);
            this.Controls.Add(this.credentialTypeComboBox);
            this.Name = "SnmpCredentialDetails";
            this.Size = new System.Drawing.Size(630, 410);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label credentialNameErrorLabel;
        private System.Windows.Forms.TextBox nameTextBox;
        private System.Windows.Forms.Label credNameLabel;
        private System.Windows.Forms.Label typeLabel;
        private System.Windows.Forms.ComboBox credentialTypeComboBox;
        private System.Windows.Forms.Panel credentialControlPanel;
    }
}
