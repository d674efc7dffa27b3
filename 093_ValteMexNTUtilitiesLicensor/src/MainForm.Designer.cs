namespace ValteMex.NTUtilities.Licensor
{
    partial class MainForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.close = new System.Windows.Forms.Button();
            this.logoborder = new System.Windows.Forms.PictureBox();
            this.licenseDetails = new System.Windows.Forms.RichTextBox();
            this.logo = new System.Windows.Forms.PictureBox();
            this.logoTitle = new System.Windows.Forms.Label();
            this.btnRestart = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.logoborder)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.logo)).BeginInit();
            this.SuspendLayout();
            // 
            // close
            // 
            this.close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.close.BackColor = System.Drawing.SystemColors.ControlLight;
            this.close.Location = new System.Drawing.Point(411, 254);
            this.close.Name = "close";
            this.close.Size = new System.Drawing.Size(75, 23);
            this.close.TabIndex = 0;
            this.close.Text = "Close";
            this.close.UseVisualStyleBackColor = true;
            this.close.Click += new System.EventHandler(this.close_Click);
            // 
            // logoborder
            // 
            this.logoborder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.logoborder.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.logoborder.Location = new System.Drawing.Point(0, 58);
            this.logoborder.Margin = new System.Windows.Forms.Padding(0);
            this.logoborder.Name = "logoborder";
            this.logoborder.Size = new System.Drawing.Size(493, 2);
            this.logoborder.TabIndex = 3;
            this.logoborder.TabStop = false;
            this.logoborder.Resize += new System.EventHandler(this.logoborder_Resize);
            this.logoborder.Paint += new System.Windows.Forms.PaintEventHandler(this.logoborder_Paint);
            // 
            // licenseDetails
            // 
            this.licenseDetails.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.licenseDetails.Location = new System.Drawing.Point(8, 72);
            this.licenseDetails.Name = "licenseDetails";
            this.licenseDetails.Size = new System.Drawing.Size(478, 176);
            this.licenseDetails.TabIndex = 4;
            this.licenseDetails.Text = "";
            this.licenseDetails.WordWrap = false;
            // 
            // logo
            // 
            this.logo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.logo.Image = global::ValteMex.NTUtilities.Licensor.Properties.Resources.installer_banner;
            this.logo.Location = new System.Drawing.Point(-2, 0);
            this.logo.Margin = new System.Windows.Forms.Padding(0);
            this.logo.Name = "logo";
            this.logo.Size = new System.Drawing.Size(493, 58);
            this.logo.TabIndex = 5;
            this.logo.TabStop = false;
            // 
            // logoTitle
            // 
            this.logoTitle.AutoSize = true;
            this.logoTitle.BackColor = System.Drawing.Color.Transparent;
            this.logoTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.logoTitle.Location = new System.Drawing.Point(12, 9);
            this.logoTitle.Name = "logoTitle";
            this.logoTitle.Size = new System.Drawing.Size(115, 17);
            this.logoTitle.TabIndex = 6;
            this.logoTitle.Text = "License Status";
            // 
            // btnRestart
            // 
            this.btnRestart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRestart.BackColor = System.Drawing.SystemColors.ControlLight;
            this.btnRestart.Location = new System.Drawing.Point(244, 254);
            this.btnRestart.Name = "btnRestart";
            this.btnRestart.Size = new System.Drawing.Size(161, 23);
            this.btnRestart.TabIndex = 1;
            this.btnRestart.Text = "Restart Netflow Services";
            this.btnRestart.UseVisualStyleBackColor = true;
            this.btnRestart.Visible = false;
            this.btnRestart.Click += new System.EventHandler(this.restart_click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(491, 282);
            this.Controls.Add(this.logoTitle);
            this.Controls.Add(this.logo);
            this.Controls.Add(this.licenseDetails);
            this.Controls.Add(this.logoborder);
            this.Controls.Add(this.btnRestart);
            this.Controls.Add(this.close);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = nameof(MainForm);
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "<<Value set at runtime>>";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.OnFormLoad);
            ((System.ComponentModel.ISupportInitialize)(this.logoborder)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.logo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.Button close;
        private System.Windows.Forms.PictureBox logoborder;
        private System.Windows.Forms.RichTextBox licenseDetails;
        private System.Windows.Forms.PictureBox logo;
        private System.Windows.Forms.Label logoTitle;
        private System.Windows.Forms.Button btnRestart;
    }
}
