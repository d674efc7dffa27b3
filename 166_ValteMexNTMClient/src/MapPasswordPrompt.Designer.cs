namespace ValteMex.NTM.Client
{
    partial class MapPasswordPrompt
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MapPasswordPrompt));
            this.oldPwdTBox = new System.Windows.Forms.TextBox();
            this.newPasswordTBox = new System.Windows.Forms.TextBox();
            this.oldPwdLbl = new System.Windows.Forms.Label();
            this.newPasswordLbl = new System.Windows.Forms.Label();
            this.pwdConfirmLbl = new System.Windows.Forms.Label();
            this.pwdConfirmTBox = new System.Windows.Forms.TextBox();
            this.errorLbl = new System.Windows.Forms.Label();
            this.descriptionLbl = new System.Windows.Forms.Label();
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.linkArrowsLab = new System.Windows.Forms.Label();
            this.headerLink = new System.Windows.Forms.LinkLabel();
            this.closeBtn = new System.Windows.Forms.Button();
            this.saveBtn = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // oldPwdTBox
            // 
            resources.ApplyResources(this.oldPwdTBox, "oldPwdTBox");
            this.oldPwdTBox.Name = "oldPwdTBox";
            this.oldPwdTBox.UseSystemPasswordChar = true;
            // 
            // newPasswordTBox
            // 
            resources.ApplyResources(this.newPasswordTBox, "newPasswordTBox");
            this.newPasswordTBox.Name = "newPasswordTBox";
            this.newPasswordTBox.UseSystemPasswordChar = true;
            this.newPasswordTBox.TextChanged += new System.EventHandler(this.NewPasswordTBoxTextChanged);
            // 
            // oldPwdLbl
            // 
            resources.ApplyResources(this.oldPwdLbl, "oldPwdLbl");
            this.oldPwdLbl.Name = "oldPwdLbl";
            // 
            // newPasswordLbl
            // 
            resources.ApplyResources(this.newPasswordLbl, "newPasswordLbl");
            this.newPasswordLbl.Name = "newPasswordLbl";
            // 
            // pwdConfirmLbl
            // 
            resources.ApplyResources(this.pwdConfirmLbl, "pwdConfirmLbl");
            this.pwdConfirmLbl.Name = "pwdConfirmLbl";
            // 
            // pwdConfirmTBox
            // 
            resources.ApplyResources(this.pwdConfirmTBox, "pwdConfirmTBox");
            this.pwdConfirmTBox.Name = "pwdConfirmTBox";
            this.pwdConfirmTBox.UseSystemPasswordChar = true;
            // 
            // errorLbl
            // 
            resources.ApplyResources(this.errorLbl, "errorLbl");
            this.errorLbl.ForeColor = System.Drawing.Color.Red;
            this.errorLbl.Name = "errorLbl";
            // 
            // descriptionLbl
            // 
            resources.ApplyResources(this.descriptionLbl, "descriptionLbl");
            this.descriptionLbl.Name = "descriptionLbl";
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.Controls.Add(this.descriptionLbl);
            this.flowLayoutPanel.Controls.Add(this.panel1);
            this.flowLayoutPanel.Controls.Add(this.oldPwdLbl);
            this.flowLayoutPanel.Controls.Add(this.oldPwdTBox);
            this.flowLayoutPanel.Controls.Add(this.newPasswordLbl);
            this.flowLayoutPanel.Controls.Add(this.newPasswordTBox);
            this.flowLayoutPanel.Controls.Add(this.pwdConfirmLbl);
            this.flowLayoutPanel.Controls.Add(this.pwdConfirmTBox);
            this.flowLayoutPanel.Controls.Add(this.errorLbl);
            resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.linkArrowsLab);
            this.panel1.Controls.Add(this.headerLink);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // linkArrowsLab
            // 
            resources.ApplyResources(this.linkArrowsLab, "linkArrowsLab");
            this.linkArrowsLab.BackColor = System.Drawing.Color.Transparent;
            this.linkArrowsLab.ForeColor = System.Drawing.Color.RoyalBlue;
            this.linkArrowsLab.Name = "linkArrowsLab";
            // 
            // headerLink
            // 
            this.headerLink.ActiveLinkColor = System.Drawing.Color.MediumBlue;
            resources.ApplyResources(this.headerLink, "headerLink");
            this.headerLink.BackColor = System.Drawing.Color.Transparent;
            this.headerLink.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.headerLink.LinkColor = System.Drawing.Color.RoyalBlue;
            this.headerLink.Name = "headerLink";
            this.headerLink.TabStop = true;
            this.headerLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HeaderLinkLinkClicked);
            // 
            // closeBtn
            // 
            resources.ApplyResources(this.closeBtn, "closeBtn");
            this.closeBtn.Name = "closeBtn";
            this.closeBtn.UseVisualStyleBackColor = true;
            this.closeBtn.Click += new System.EventHandler(this.CloseBtnClick);
            // 
            // saveBtn
            // 
            resources.ApplyResources(this.saveBtn, "saveBtn");
            this.saveBtn.Name = "saveBtn";
            this.saveBtn.UseVisualStyleBackColor = true;
            this.saveBtn.Click += new System.EventHandler(this.SaveBtnClick);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.closeBtn);
            this.panel2.Controls.Add(this.saveBtn);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // MapPasswordPrompt
            // 
            this.AcceptButton = this.saveBtn;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.flowLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MapPasswordPrompt";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.MapPasswordPrompt_Load);
            this.flowLayoutPanel.ResumeLayout(false);
            this.flowLayoutPanel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TextBox oldPwdTBox;
        private System.Windows.Forms.TextBox newPasswordTBox;
        private System.Windows.Forms.Label oldPwdLbl;
        private System.Windows.Forms.Label newPasswordLbl;
        private System.Windows.Forms.Label pwdConfirmLbl;
        private System.Windows.Forms.TextBox pwdConfirmTBox;
        private System.Windows.Forms.Label errorLbl;
        private System.Windows.Forms.Label descriptionLbl;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
        private System.Windows.Forms.Button closeBtn;
        private System.Windows.Forms.Button saveBtn;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label linkArrowsLab;
        private System.Windows.Forms.LinkLabel headerLink;
        private System.Windows.Forms.Panel panel2;
    }
}
