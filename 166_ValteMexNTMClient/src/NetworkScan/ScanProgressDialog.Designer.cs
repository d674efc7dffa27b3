namespace ValteMex.NTM.Client.NetworkScan
{
    partial class ScanProgressDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label headerLbl;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label labelRequestsMade;
        private System.Windows.Forms.Label labelNodesDiscovered;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.Label labelNodesDiscovery;
        private System.Windows.Forms.Label labelTopologyPolling;
        private System.Windows.Forms.Label labelCalculation;
        private System.Windows.Forms.PictureBox pictureNodesDiscovery;
        private System.Windows.Forms.PictureBox pictureTopologyPolling;
        private System.Windows.Forms.PictureBox pictureCalculation;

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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ScanProgressDialog));
            this.headerLbl = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.labelRequestsMade = new System.Windows.Forms.Label();
            this.labelNodesDiscovered = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.labelNodesDiscovery = new System.Windows.Forms.Label();
            this.labelTopologyPolling = new System.Windows.Forms.Label();
            this.labelCalculation = new System.Windows.Forms.Label();
            this.pictureNodesDiscovery = new System.Windows.Forms.PictureBox();
            this.pictureTopologyPolling = new System.Windows.Forms.PictureBox();
            this.pictureCalculation = new System.Windows.Forms.PictureBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureNodesDiscovery)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureTopologyPolling)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureCalculation)).BeginInit();
            this.SuspendLayout();
            // 
            // headerLbl
            // 
            resources.ApplyResources(this.headerLbl, "headerLbl");
            this.headerLbl.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.headerLbl.Name = "headerLbl";
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // labelRequestsMade
            // 
            resources.ApplyResources(this.labelRequestsMade, "labelRequestsMade");
            this.labelRequestsMade.Name = "labelRequestsMade";
            // 
            // labelNodesDiscovered
            // 
            resources.ApplyResources(this.labelNodesDiscovered, "labelNodesDiscovered");
            this.labelNodesDiscovered.Name = "labelNodesDiscovered";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cancelBtn);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // cancelBtn
            // 
            resources.ApplyResources(this.cancelBtn, "cancelBtn");
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.CancleBtnClick);
            // 
            // labelNodesDiscovery
            // 
            resources.ApplyResources(this.labelNodesDiscovery, "labelNodesDiscovery");
            this.labelNodesDiscovery.Name = "labelNodesDiscovery";
            // 
            // labelTopologyPolling
            // 
            resources.ApplyResources(this.labelTopologyPolling, "labelTopologyPolling");
            this.labelTopologyPolling.Name = "labelTopologyPolling";
            // 
            // labelCalculation
            // 
            resources.ApplyResources(this.labelCalculation, "labelCalculation");
            this.labelCalculation.Name = "labelCalculation";
            // 
            // pictureNodesDiscovery
            // 
            this.pictureNodesDiscovery.Image = global::ValteMex.NTM.Client.Properties.Resources.arrow_icon_8x9;
            resources.ApplyResources(this.pictureNodesDiscovery, "pictureNodesDiscovery");
            this.pictureNodesDiscovery.Name = "pictureNodesDiscovery";
            this.pictureNodesDiscovery.TabStop = false;
            // 
            // pictureTopologyPolling
            // 
            this.pictureTopologyPolling.Image = global::ValteMex.NTM.Client.Properties.Resources.arrow_icon_8x9;
            resources.ApplyResources(this.pictureTopologyPolling, "pictureTopologyPolling");
            this.pictureTopologyPolling.Name = "pictureTopologyPolling";
            this.pictureTopologyPolling.TabStop = false;
            // 
            // pictureCalculation
            // 
            this.pictureCalculation.Image = global::ValteMex.NTM.Client.Properties.Resources.arrow_icon_8x9;
            resources.ApplyResources(this.pictureCalculation, "pictureCalculation");
            this.pictureCalculation.Name = "pictureCalculation";
            this.pictureCalculation.TabStop = false;
            // 
            // ScanProgressDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureCalculation);
            this.Controls.Add(this.pictureTopologyPolling);
            this.Controls.Add(this.pictureNodesDiscovery);
            this.Controls.Add(this.labelCalculation);
            this.Controls.Add(this.labelTopologyPolling);
            this.Controls.Add(this.labelNodesDiscovery);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.labelNodesDiscovered);
            this.Controls.Add(this.labelRequestsMade);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.headerLbl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "ScanProgressDialog";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ScanProgressDialogFormClosing);
            this.Shown += new System.EventHandler(this.ScanProgressDialogShown);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureNodesDiscovery)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureTopologyPolling)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureCalculation)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
