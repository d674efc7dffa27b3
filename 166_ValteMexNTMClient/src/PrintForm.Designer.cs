namespace ValteMex.NTM.Client
{
    partial class PrintForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.RadioButton rdFullMap;
        private System.Windows.Forms.RadioButton rdCurrent;
        private System.Windows.Forms.Button bttnOk;
        private System.Windows.Forms.Button bttnCancel;
        private System.Windows.Forms.Label lblPrintOptions;
        private System.Windows.Forms.CheckBox chckBxReport;
        private System.Windows.Forms.FlowLayoutPanel pnlButtons;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintForm));
            this.rdFullMap = new System.Windows.Forms.RadioButton();
            this.rdCurrent = new System.Windows.Forms.RadioButton();
            this.bttnOk = new System.Windows.Forms.Button();
            this.bttnCancel = new System.Windows.Forms.Button();
            this.lblPrintOptions = new System.Windows.Forms.Label();
            this.chckBxReport = new System.Windows.Forms.CheckBox();
            this.pnlButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // rdFullMap
            // 
            resources.ApplyResources(this.rdFullMap, "rdFullMap");
            this.rdFullMap.Checked = true;
            this.rdFullMap.Name = "rdFullMap";
            this.rdFullMap.TabStop = true;
            this.rdFullMap.UseVisualStyleBackColor = true;
            this.rdFullMap.CheckedChanged += new System.EventHandler(this.RdCurrentCheckedChanged);
            // 
            // rdCurrent
            // 
            resources.ApplyResources(this.rdCurrent, "rdCurrent");
            this.rdCurrent.Name = "rdCurrent";
            this.rdCurrent.UseVisualStyleBackColor = true;
            // 
            // bttnOk
            // 
            resources.ApplyResources(this.bttnOk, "bttnOk");
            this.bttnOk.Name = "bttnOk";
            this.bttnOk.UseVisualStyleBackColor = true;
            this.bttnOk.Click += new System.EventHandler(this.BttnOkClick);
            // 
            // bttnCancel
            // 
            resources.ApplyResources(this.bttnCancel, "bttnCancel");
            this.bttnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bttnCancel.Name = "bttnCancel";
            this.bttnCancel.UseVisualStyleBackColor = true;
            // 
            // lblPrintOptions
            // 
            resources.ApplyResources(this.lblPrintOptions, "lblPrintOptions");
            this.lblPrintOptions.Name = "lblPrintOptions";
            // 
            // chckBxReport
            // 
            resources.ApplyResources(this.chckBxReport, "chckBxReport");
            this.chckBxReport.Name = "chckBxReport";
            this.chckBxReport.UseVisualStyleBackColor = true;
            // 
            // pnlButtons
            // 
            resources.ApplyResources(this.pnlButtons, "pnlButtons");
            this.pnlButtons.Controls.Add(this.bttnOk);
            this.pnlButtons.Controls.Add(this.bttnCancel);
            this.pnlButtons.Name = "pnlButtons";
            // 
            // PrintForm
            // 
            this.AcceptButton = this.bttnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bttnCancel;
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.chckBxReport);
            this.Controls.Add(this.lblPrintOptions);
            this.Controls.Add(this.rdCurrent);
            this.Controls.Add(this.rdFullMap);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrintForm";
            this.pnlButtons.ResumeLayout(false);
            this.pnlButtons.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
