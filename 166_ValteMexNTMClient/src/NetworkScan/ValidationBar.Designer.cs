namespace ValteMex.NTM.Client.NetworkScan {
    partial class ValidationBar {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ValidationBar));
            this.backgroundPanel = new System.Windows.Forms.Panel();
            this.lblValidationMessage = new System.Windows.Forms.Label();
            this.pbValidationType = new System.Windows.Forms.PictureBox();
            this.backgroundPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbValidationType)).BeginInit();
            this.SuspendLayout();
            // 
            // backgroundPanel
            // 
            resources.ApplyResources(this.backgroundPanel, "backgroundPanel");
            this.backgroundPanel.Controls.Add(this.lblValidationMessage);
            this.backgroundPanel.Controls.Add(this.pbValidationType);
            this.backgroundPanel.Name = "backgroundPanel";
            // 
            // lblValidationMessage
            // 
            resources.ApplyResources(this.lblValidationMessage, "lblValidationMessage");
            this.lblValidationMessage.Name = "lblValidationMessage";
            // 
            // pbValidationType
            // 
            resources.ApplyResources(this.pbValidationType, "pbValidationType");
            this.pbValidationType.Name = "pbValidationType";
            this.pbValidationType.TabStop = false;
            // 
            // ValidationBar
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.backgroundPanel);
            this.Name = "ValidationBar";
            this.backgroundPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbValidationType)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel backgroundPanel;
        private System.Windows.Forms.Label lblValidationMessage;
        private System.Windows.Forms.PictureBox pbValidationType;
    }
}
