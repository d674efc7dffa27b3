namespace ValteMex.NTM.Client.NetworkScan
{
    using System.Windows.Forms;

    partial class DiscoverySettingsScene
    {
        private System.ComponentModel.IContainer components = null;

        private Label label2;
        private TextBox numberHopsTb;
        private Label numberHopsLab;
        private TextBox scanNameTb;
        private Label label1;
        private Label validLab;
        private CheckBox ignoreNodesChBox;
        private LinkLabel whatHopsLink;
        private LinkLabel learnMoreLink;
        private Label linkLabel1;
        private Label linkLabel2;
        private FlowLayoutPanel flowLayoutPanel1;
        private CheckBox bridgeCheckBox;
        private LinkLabel linkLabel3;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DiscoverySettingsScene));
            this.label2 = new System.Windows.Forms.Label();
            this.numberHopsTb = new System.Windows.Forms.TextBox();
            this.numberHopsLab = new System.Windows.Forms.Label();
            this.scanNameTb = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.validLab = new System.Windows.Forms.Label();
            this.ignoreNodesChBox = new System.Windows.Forms.CheckBox();
            this.whatHopsLink = new System.Windows.Forms.LinkLabel();
            this.learnMoreLink = new System.Windows.Forms.LinkLabel();
            this.linkLabel1 = new System.Windows.Forms.Label();
            this.linkLabel2 = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.bridgeCheckBox = new System.Windows.Forms.CheckBox();
            this.linkLabel3 = new System.Windows.Forms.LinkLabel();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.label2.Name = "label2";
            // 
            // numberHopsTb
            // 
            resources.ApplyResources(this.numberHopsTb, "numberHopsTb");
            this.numberHopsTb.Name = "numberHopsTb";
            this.numberHopsTb.TextChanged += new System.EventHandler(this.NumberHopsTbTextChanged);
            this.numberHopsTb.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumberHopsTbKeyPress);
            this.numberHopsTb.Leave += new System.EventHandler(this.NumberHopsTbLeave);
            // 
            // numberHopsLab
            // 
            resources.ApplyResources(this.numberHopsLab, "numberHopsLab");
            this.numberHopsLab.Name = "numberHopsLab";
            // 
            // scanNameTb
            // 
            resources.ApplyResources(this.scanNameTb, "scanNameTb");
            this.scanNameTb.Name = "scanNameTb";
            this.scanNameTb.TextChanged += new System.EventHandler(this.ScanNameTbTextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // validLab
            // 
            resources.ApplyResources(this.validLab, "validLab");
            this.validLab.ForeColor = System.Drawing.Color.Red;
            this.validLab.Name = "validLab";
            // 
            // ignoreNodesChBox
            // 
            this.ignoreNodesChBox.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.ignoreNodesChBox, "ignoreNodesChBox");
            this.ignoreNodesChBox.Name = "ignoreNodesChBox";
            this.ignoreNodesChBox.UseVisualStyleBackColor = false;
            // 
            // whatHopsLink
            // 
            this.whatHopsLink.ActiveLinkColor = System.Drawing.Color.LightSkyBlue;
            resources.ApplyResources(this.whatHopsLink, "whatHopsLink");
            this.whatHopsLink.BackColor = System.Drawing.Color.Transparent;
            this.whatHopsLink.ForeColor = System.Drawing.Color.RoyalBlue;
            this.whatHopsLink.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.whatHopsLink.LinkColor = System.Drawing.Color.RoyalBlue;
            this.whatHopsLink.Name = "whatHopsLink";
            this.whatHopsLink.TabStop = true;
            this.whatHopsLink.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.whatHopsLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.WhatHopsLinkLinkClicked);
            // 
            // learnMoreLink
            // 
            this.learnMoreLink.ActiveLinkColor = System.Drawing.Color.LightSkyBlue;
            resources.ApplyResources(this.learnMoreLink, "learnMoreLink");
            this.learnMoreLink.BackColor = System.Drawing.Color.Transparent;
            this.learnMoreLink.ForeColor = System.Drawing.Color.RoyalBlue;
            this.learnMoreLink.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.learnMoreLink.LinkColor = System.Drawing.Color.RoyalBlue;
            this.learnMoreLink.Name = "learnMoreLink";
            this.learnMoreLink.TabStop = true;
            this.learnMoreLink.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.learnMoreLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LearnMoreLinkLinkClicked);
            // 
            // linkLabel1
            // 
            resources.ApplyResources(this.linkLabel1, "linkLabel1");
            this.linkLabel1.BackColor = System.Drawing.Color.Transparent;
            this.linkLabel1.ForeColor = System.Drawing.Color.RoyalBlue;
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.TabStop = true;
            // 
            // linkLabel2
            // 
            resources.ApplyResources(this.linkLabel2, "linkLabel2");
            this.linkLabel2.BackColor = System.Drawing.Color.Transparent;
            this.linkLabel2.ForeColor = System.Drawing.Color.RoyalBlue;
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.TabStop = true;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.numberHopsLab);
            this.flowLayoutPanel1.Controls.Add(this.numberHopsTb);
            this.flowLayoutPanel1.Controls.Add(this.label2);
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // bridgeCheckBox
            // 
            resources.ApplyResources(this.bridgeCheckBox, "bridgeCheckBox");
            this.bridgeCheckBox.Name = "bridgeCheckBox";
            this.bridgeCheckBox.UseVisualStyleBackColor = true;
            // 
            // linkLabel3
            // 
            this.linkLabel3.ActiveLinkColor = System.Drawing.Color.LightSkyBlue;
            resources.ApplyResources(this.linkLabel3, "linkLabel3");
            this.linkLabel3.BackColor = System.Drawing.Color.Transparent;
            this.linkLabel3.ForeColor = System.Drawing.Color.RoyalBlue;
            this.linkLabel3.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabel3.LinkColor = System.Drawing.Color.RoyalBlue;
            this.linkLabel3.Name = "linkLabel3";
            this.linkLabel3.TabStop = true;
            this.linkLabel3.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.linkLabel3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabel3LinkClicked);
            // 
            // DiscoverySettingsScene
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.linkLabel3);
            this.Controls.Add(this.bridgeCheckBox);
            this.Controls.Add(this.ignoreNodesChBox);
            this.Controls.Add(this.learnMoreLink);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.linkLabel2);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.whatHopsLink);
            this.Controls.Add(this.validLab);
            this.Controls.Add(this.scanNameTb);
            this.Controls.Add(this.label1);
            this.Name = "DiscoverySettingsScene";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
