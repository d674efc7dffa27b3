namespace ValteMex.NTM.Client.NetworkScan.Controls
{
    partial class SnmpV2CredentialDetails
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
            this.comunityLab = new System.Windows.Forms.Label();
            this.comunityTb = new System.Windows.Forms.TextBox();
            this.communityErrorLab = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // comunityLab
            // 
            this.comunityLab.AutoSize = true;
            this.comunityLab.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.comunityLab.Location = new System.Drawing.Point(0, 0);
            this.comunityLab.Margin = new System.Windows.Forms.Padding(0);
            this.comunityLab.Name = "comunityLab";
            this.comunityLab.Size = new System.Drawing.Size(91, 13);
            this.comunityLab.TabIndex = 63;
            this.comunityLab.Text = "Community String:";
            // 
            // comunityTb
            // 
            this.comunityTb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comunityTb.Location = new System.Drawing.Point(2, 15);
            this.comunityTb.Margin = new System.Windows.Forms.Padding(0);
            this.comunityTb.MaxLength = 50;
            this.comunityTb.Name = "comunityTb";
            this.comunityTb.Size = new System.Drawing.Size(546, 20);
            this.comunityTb.TabIndex = 64;
            this.comunityTb.TextChanged += new System.EventHandler(this.ComunityTbTextChanged);
            // 
            // communityErrorLab
            // 
            this.communityErrorLab.AutoSize = true;
            this.communityErrorLab.ForeColor = System.Drawing.Color.Red;
            this.communityErrorLab.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.communityErrorLab.Location = new System.Drawing.Point(0, 37);
            this.communityErrorLab.Name = "communityErrorLab";
            this.communityErrorLab.Size = new System.Drawing.Size(144, 13);
            this.communityErrorLab.TabIndex = 78;
            this.communityErrorLab.Text = "* Community string is required";
            this.communityErrorLab.Visible = false;
            // 
            // SnmpV2CredentialDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.communityErrorLab);
            this.Controls.Add(this.comunityTb);
            this.Controls.Add(this.comunityLab);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.MinimumSize = new System.Drawing.Size(180, 50);
            this.Name = "SnmpV2CredentialDetails";
            this.Size = new System.Drawing.Size(549, 74);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label comunityLab;
        private System.Windows.Forms.TextBox comunityTb;
        private System.Windows.Forms.Label communityErrorLab;
    }
}
