namespace ValteMex.Licensing.Framework.UI.ActivationWizardScenes
{
    partial class ActivationResultScene
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label activationMsgLabel;
        private System.Windows.Forms.Label activationResultLabel;
        private System.Windows.Forms.LinkLabel activationSupportlMsgLabel;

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
            this.activationMsgLabel = new System.Windows.Forms.Label();
            this.activationResultLabel = new System.Windows.Forms.Label();
            this.activationSupportlMsgLabel = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // activationMsgLabel
            // 
            this.activationMsgLabel.AutoSize = true;
            this.activationMsgLabel.Location = new System.Drawing.Point(27, 71);
            this.activationMsgLabel.Name = "activationMsgLabel";
            this.activationMsgLabel.Size = new System.Drawing.Size(35, 13);
            this.activationMsgLabel.TabIndex = 3;
            this.activationMsgLabel.Text = "label2";
            // 
            // activationResultLabel
            // 
            this.activationResultLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.activationResultLabel.Location = new System.Drawing.Point(27, 30);
            this.activationResultLabel.Name = "activationResultLabel";
            this.activationResultLabel.Size = new System.Drawing.Size(387, 41);
            this.activationResultLabel.TabIndex = 2;
            this.activationResultLabel.Text = "Product license status";
            // 
            // activationSupportlMsgLabel
            // 
            this.activationSupportlMsgLabel.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.activationSupportlMsgLabel.Location = new System.Drawing.Point(27, 95);
            this.activationSupportlMsgLabel.Name = "activationSupportlMsgLabel";
            this.activationSupportlMsgLabel.Size = new System.Drawing.Size(390, 159);
            this.activationSupportlMsgLabel.TabIndex = 4;
            this.activationSupportlMsgLabel.Text = "label3";
            this.activationSupportlMsgLabel.Visible = false;
            this.activationSupportlMsgLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SupportTicketUrlClicked);
            // 
            // ActivationResultScene
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.activationSupportlMsgLabel);
            this.Controls.Add(this.activationMsgLabel);
            this.Controls.Add(this.activationResultLabel);
            this.Name = "ActivationResultScene";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
