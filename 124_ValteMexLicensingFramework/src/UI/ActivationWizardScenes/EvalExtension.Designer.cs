namespace ValteMex.Licensing.Framework.UI.ActivationWizardScenes
{
    partial class EvalExtension
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label headerLbl;
        private System.Windows.Forms.LinkLabel step1LnkLbl;
        private System.Windows.Forms.Label step2Lbl;
        private System.Windows.Forms.Button browseButton;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.TextBox licenseFileTextbox;
        private System.Windows.Forms.Label licenseFileLocationLbl;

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
            this.headerLbl = new System.Windows.Forms.Label();
            this.step1LnkLbl = new System.Windows.Forms.LinkLabel();
            this.step2Lbl = new System.Windows.Forms.Label();
            this.browseButton = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.licenseFileTextbox = new System.Windows.Forms.TextBox();
            this.licenseFileLocationLbl = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // headerLbl
            // 
            this.headerLbl.Location = new System.Drawing.Point(27, 18);
            this.headerLbl.Name = "headerLbl";
            this.headerLbl.Size = new System.Drawing.Size(390, 30);
            this.headerLbl.TabIndex = 0;
            this.headerLbl.Text = "label1";
            // 
            // step1LnkLbl
            // 
            this.step1LnkLbl.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.step1LnkLbl.Location = new System.Drawing.Point(27, 52);
            this.step1LnkLbl.Name = "step1LnkLbl";
            this.step1LnkLbl.Size = new System.Drawing.Size(390, 31);
            this.step1LnkLbl.TabIndex = 1;
            this.step1LnkLbl.Text = "linkLabel1";
            this.step1LnkLbl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.step1LnkLbl_LinkClicked);
            // 
            // step2Lbl
            // 
            this.step2Lbl.Location = new System.Drawing.Point(27, 92);
            this.step2Lbl.Name = "step2Lbl";
            this.step2Lbl.Size = new System.Drawing.Size(390, 43);
            this.step2Lbl.TabIndex = 2;
            this.step2Lbl.Text = "label1";
            // 
            // browseButton
            // 
            this.browseButton.Location = new System.Drawing.Point(317, 163);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(75, 23);
            this.browseButton.TabIndex = 25;
            this.browseButton.Text = "Browse";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.DefaultExt = "swlic";
            this.openFileDialog1.Filter = "License Files (*.lic)|*.lic|All files (*.*)|*.*";
            this.openFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog1_FileOk);
            // 
            // licenseFileTextbox
            // 
            this.licenseFileTextbox.Location = new System.Drawing.Point(32, 165);
            this.licenseFileTextbox.Name = "licenseFileTextbox";
            this.licenseFileTextbox.Size = new System.Drawing.Size(279, 20);
            this.licenseFileTextbox.TabIndex = 24;
            this.licenseFileTextbox.TextChanged += new System.EventHandler(this.licenseFileTextbox_TextChanged);
            // 
            // licenseFileLocationLbl
            // 
            this.licenseFileLocationLbl.AutoSize = true;
            this.licenseFileLocationLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.licenseFileLocationLbl.Location = new System.Drawing.Point(29, 148);
            this.licenseFileLocationLbl.Name = "licenseFileLocationLbl";
            this.licenseFileLocationLbl.Size = new System.Drawing.Size(103, 13);
            this.licenseFileLocationLbl.TabIndex = 23;
            this.licenseFileLocationLbl.Text = "License file location:";
            // 
            // EvalExtension
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.licenseFileTextbox);
            this.Controls.Add(this.licenseFileLocationLbl);
            this.Controls.Add(this.step2Lbl);
            this.Controls.Add(this.step1LnkLbl);
            this.Controls.Add(this.headerLbl);
            this.Name = "EvalExtension";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
