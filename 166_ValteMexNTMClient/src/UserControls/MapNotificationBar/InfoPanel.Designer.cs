namespace ValteMex.NTM.Client.UserControls.MapNotificationBar
{
    partial class InfoPanel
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InfoPanel));
            this.btnRemove = new System.Windows.Forms.PictureBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.imgInfo = new System.Windows.Forms.PictureBox();
            this.linkLearnMore = new System.Windows.Forms.LinkLabel();
            this.tblLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemove)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgInfo)).BeginInit();
            this.tblLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnRemove 
            // 
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRemove.Image = global::ValteMex.NTM.Client.Properties.Resources.window_close;
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.TabStop = false;
            this.btnRemove.Click += new System.EventHandler(this.BtnRemoveClick);
            //
            // lblTitle 
            //
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            //
            // lblDescription 
            //
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            //
            // imgInfo 
            //
            this.imgInfo.Image = global::ValteMex.NTM.Client.Properties.Resources.icon_info;
            resources.ApplyResources(this.imgInfo, "imgInfo");
            this.imgInfo.Name = "imgInfo";
            this.imgInfo.TabStop = false;
            // 
            // linkLearnMore
            // 
            this.linkLearnMore.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            resources.ApplyResources(this.linkLearnMore, "linkLearnMore");
            this.linkLearnMore.Name = "linkLearnMore";
            this.linkLearnMore.TabStop = true;
            this.linkLearnMore.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLearnMoreLinkClicked);
            // 
            // tblLayoutPanel
            //
            resources.ApplyResources(this.tblLayoutPanel, "tblLayoutPanel");
            this.tblLayoutPanel.Controls.Add(this.linkLearnMore, 2, 1);
            this.tblLayoutPanel.Controls.Add(this.btnRemove, 2, 0);
            this.tblLayoutPanel.Controls.Add(this.imgInfo, 0, 0);
            this.tblLayoutPanel.Controls.Add(this.lblTitle, 1, 0);
            this.tblLayoutPanel.Controls.Add(this.lblDescription, 1, 1);
            this.tblLayoutPanel.Name = "tblLayoutPanel";
            //
            // InfoPanel 
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.Controls.Add(this.tblLayoutPanel);
            this.MinimumSize = new System.Drawing.Size(300, 30);
            this.Name = "InfoPanel";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.btnRemove)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgInfo)).EndInit();
            this.tblLayoutPanel.ResumeLayout(false);
            this.tblLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.PictureBox btnRemove;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.PictureBox imgInfo;
        private System.Windows.Forms.LinkLabel linkLearnMore;
        private System.Windows.Forms.TableLayoutPanel tblLayoutPanel;

    }
}
