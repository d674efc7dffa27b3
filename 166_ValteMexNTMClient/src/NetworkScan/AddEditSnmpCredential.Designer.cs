namespace ValteMex.NTM.Client.NetworkScan
{
    internal partial class AddEditSnmpCredential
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddEditSnmpCredential));
            this.label5 = new System.Windows.Forms.Label();
            this.sharedCredsComboBox = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.testBtn = new System.Windows.Forms.Button();
            this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
            this.cancelBt = new System.Windows.Forms.Button();
            this.addBt = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.isSharedCheckBox = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.passwordPrivecyTb = new System.Windows.Forms.TextBox();
            this.pIsKeyPrivacyCb = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.passwordAuthenTb = new System.Windows.Forms.TextBox();
            this.pIsKeyAuthenCb = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.userNameErrorLab = new System.Windows.Forms.Label();
            this.communityErrorLab = new System.Windows.Forms.Label();
            this.credentialNameErrorLab = new System.Windows.Forms.Label();
            this.privacyComBox = new System.Windows.Forms.ComboBox();
            this.authenMethodCombox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.authenMethodLab = new System.Windows.Forms.Label();
            this.contextTb = new System.Windows.Forms.TextBox();
            this.contextLab = new System.Windows.Forms.Label();
            this.userNameTb = new System.Windows.Forms.TextBox();
            this.userNameLab = new System.Windows.Forms.Label();
            this.snmpV3Rb = new System.Windows.Forms.RadioButton();
            this.snmpV2Rb = new System.Windows.Forms.RadioButton();
            this.comunityTb = new System.Windows.Forms.TextBox();
            this.comunityLab = new System.Windows.Forms.Label();
            this.nameTb = new System.Windows.Forms.TextBox();
            this.nameLab = new System.Windows.Forms.Label();
            this.authFipsLbl = new System.Windows.Forms.Label();
            this.privFipsLbl = new System.Windows.Forms.Label();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // sharedCredsComboBox
            // 
            this.sharedCredsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.sharedCredsComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.sharedCredsComboBox, "sharedCredsComboBox");
            this.sharedCredsComboBox.Name = "sharedCredsComboBox";
            this.sharedCredsComboBox.SelectedIndexChanged += new System.EventHandler(this.SharedCredsComboBoxSelectedIndexChanged);
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel1, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.panel2, 0, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.sharedCredsComboBox);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Name = "panel1";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.testBtn, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel3, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // testBtn
            // 
            resources.ApplyResources(this.testBtn, "testBtn");
            this.testBtn.Name = "testBtn";
            this.testBtn.UseVisualStyleBackColor = true;
            this.testBtn.Click += new System.EventHandler(this.TestBtnClick);
            // 
            // flowLayoutPanel3
            // 
            this.flowLayoutPanel3.Controls.Add(this.cancelBt);
            this.flowLayoutPanel3.Controls.Add(this.addBt);
            resources.ApplyResources(this.flowLayoutPanel3, "flowLayoutPanel3");
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            // 
            // cancelBt
            // 
            resources.ApplyResources(this.cancelBt, "cancelBt");
            this.cancelBt.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBt.Name = "cancelBt";
            this.cancelBt.UseVisualStyleBackColor = true;
            // 
            // addBt
            // 
            resources.ApplyResources(this.addBt, "addBt");
            this.addBt.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.addBt.Name = "addBt";
            this.addBt.UseVisualStyleBackColor = true;
            this.addBt.Click += new System.EventHandler(this.AddBtClick);
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.privFipsLbl);
            this.panel2.Controls.Add(this.authFipsLbl);
            this.panel2.Controls.Add(this.isSharedCheckBox);
            this.panel2.Controls.Add(this.flowLayoutPanel2);
            this.panel2.Controls.Add(this.flowLayoutPanel1);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.userNameErrorLab);
            this.panel2.Controls.Add(this.communityErrorLab);
            this.panel2.Controls.Add(this.credentialNameErrorLab);
            this.panel2.Controls.Add(this.privacyComBox);
            this.panel2.Controls.Add(this.authenMethodCombox);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.authenMethodLab);
            this.panel2.Controls.Add(this.contextTb);
            this.panel2.Controls.Add(this.contextLab);
            this.panel2.Controls.Add(this.userNameTb);
            this.panel2.Controls.Add(this.userNameLab);
            this.panel2.Controls.Add(this.snmpV3Rb);
            this.panel2.Controls.Add(this.snmpV2Rb);
            this.panel2.Controls.Add(this.comunityTb);
            this.panel2.Controls.Add(this.comunityLab);
            this.panel2.Controls.Add(this.nameTb);
            this.panel2.Controls.Add(this.nameLab);
            this.panel2.Name = "panel2";
            // 
            // isSharedCheckBox
            // 
            resources.ApplyResources(this.isSharedCheckBox, "isSharedCheckBox");
            this.isSharedCheckBox.Checked = true;
            this.isSharedCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.isSharedCheckBox.Name = "isSharedCheckBox";
            this.isSharedCheckBox.UseVisualStyleBackColor = true;
            this.isSharedCheckBox.CheckedChanged += new System.EventHandler(this.IsSharedCheckBoxCheckedChanged);
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel2.Controls.Add(this.passwordPrivecyTb);
            this.flowLayoutPanel2.Controls.Add(this.pIsKeyPrivacyCb);
            resources.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            // 
            // passwordPrivecyTb
            // 
            resources.ApplyResources(this.passwordPrivecyTb, "passwordPrivecyTb");
            this.passwordPrivecyTb.Name = "passwordPrivecyTb";
            // 
            // pIsKeyPrivacyCb
            // 
            resources.ApplyResources(this.pIsKeyPrivacyCb, "pIsKeyPrivacyCb");
            this.pIsKeyPrivacyCb.Name = "pIsKeyPrivacyCb";
            this.pIsKeyPrivacyCb.UseVisualStyleBackColor = true;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this.passwordAuthenTb);
            this.flowLayoutPanel1.Controls.Add(this.pIsKeyAuthenCb);
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // passwordAuthenTb
            // 
            resources.ApplyResources(this.passwordAuthenTb, "passwordAuthenTb");
            this.passwordAuthenTb.Name = "passwordAuthenTb";
            // 
            // pIsKeyAuthenCb
            // 
            resources.ApplyResources(this.pIsKeyAuthenCb, "pIsKeyAuthenCb");
            this.pIsKeyAuthenCb.Name = "pIsKeyAuthenCb";
            this.pIsKeyAuthenCb.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // userNameErrorLab
            // 
            resources.ApplyResources(this.userNameErrorLab, "userNameErrorLab");
            this.userNameErrorLab.ForeColor = System.Drawing.Color.Red;
            this.userNameErrorLab.Name = "userNameErrorLab";
            // 
            // communityErrorLab
            // 
            resources.ApplyResources(this.communityErrorLab, "communityErrorLab");
            this.communityErrorLab.ForeColor = System.Drawing.Color.Red;
            this.communityErrorLab.Name = "communityErrorLab";
            // 
            // credentialNameErrorLab
            // 
            resources.ApplyResources(this.credentialNameErrorLab, "credentialNameErrorLab");
            this.credentialNameErrorLab.ForeColor = System.Drawing.Color.Red;
            this.credentialNameErrorLab.Name = "credentialNameErrorLab";
            // 
            // privacyComBox
            // 
            this.privacyComBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.privacyComBox.FormattingEnabled = true;
            resources.ApplyResources(this.privacyComBox, "privacyComBox");
            this.privacyComBox.Name = "privacyComBox";
            this.privacyComBox.SelectedIndexChanged += new System.EventHandler(this.PrivacyComBoxSelectedIndexChanged);
            // 
            // authenMethodCombox
            // 
            this.authenMethodCombox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.authenMethodCombox.FormattingEnabled = true;
            resources.ApplyResources(this.authenMethodCombox, "authenMethodCombox");
            this.authenMethodCombox.Name = "authenMethodCombox";
            this.authenMethodCombox.SelectedIndexChanged += new System.EventHandler(this.AuthenMethodComboxSelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // authenMethodLab
            // 
            resources.ApplyResources(this.authenMethodLab, "authenMethodLab");
            this.authenMethodLab.Name = "authenMethodLab";
            // 
            // contextTb
            // 
            resources.ApplyResources(this.contextTb, "contextTb");
            this.contextTb.Name = "contextTb";
            // 
            // contextLab
            // 
            resources.ApplyResources(this.contextLab, "contextLab");
            this.contextLab.Name = "contextLab";
            // 
            // userNameTb
            // 
            resources.ApplyResources(this.userNameTb, "userNameTb");
            this.userNameTb.Name = "userNameTb";
            this.userNameTb.TextChanged += new System.EventHandler(this.ValidateCredentials);
            // 
            // userNameLab
            // 
            resources.ApplyResources(this.userNameLab, "userNameLab");
            this.userNameLab.Name = "userNameLab";
            // 
            // snmpV3Rb
            // 
            resources.ApplyResources(this.snmpV3Rb, "snmpV3Rb");
            this.snmpV3Rb.Name = "snmpV3Rb";
            this.snmpV3Rb.UseVisualStyleBackColor = true;
            this.snmpV3Rb.CheckedChanged += new System.EventHandler(this.SnmpV3RbCheckedChanged);
            // 
            // snmpV2Rb
            // 
            resources.ApplyResources(this.snmpV2Rb, "snmpV2Rb");
            this.snmpV2Rb.Checked = true;
            this.snmpV2Rb.Name = "snmpV2Rb";
            this.snmpV2Rb.TabStop = true;
            this.snmpV2Rb.UseVisualStyleBackColor = true;
            this.snmpV2Rb.CheckedChanged += new System.EventHandler(this.SnmpV2RbCheckedChanged);
            // 
            // comunityTb
            // 
            resources.ApplyResources(this.comunityTb, "comunityTb");
            this.comunityTb.Name = "comunityTb";
            this.comunityTb.TextChanged += new System.EventHandler(this.ValidateCredentials);
            // 
            // comunityLab
            // 
            resources.ApplyResources(this.comunityLab, "comunityLab");
            this.comunityLab.Name = "comunityLab";
            // 
            // nameTb
            // 
            resources.ApplyResources(this.nameTb, "nameTb");
            this.nameTb.Name = "nameTb";
            this.nameTb.TextChanged += new System.EventHandler(this.ValidateCredentials);
            // 
            // nameLab
            // 
            resources.ApplyResources(this.nameLab, "nameLab");
            this.nameLab.Name = "nameLab";
            // 
            // authFipsLbl
            // 
            resources.ApplyResources(this.authFipsLbl, "authFipsLbl");
            this.authFipsLbl.ForeColor = System.Drawing.Color.Red;
            this.authFipsLbl.Name = "authFipsLbl";
            // 
            // privFipsLbl
            // 
            resources.ApplyResources(this.privFipsLbl, "privFipsLbl");
            this.privFipsLbl.ForeColor = System.Drawing.Color.Red;
            this.privFipsLbl.Name = "privFipsLbl";
            // 
            // AddEditSnmpCredential
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddEditSnmpCredential";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AddEditSnmpCredentialFormClosing);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel3.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox sharedCredsComboBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button testBtn;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
        private System.Windows.Forms.Button cancelBt;
        private System.Windows.Forms.Button addBt;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.TextBox passwordPrivecyTb;
        private System.Windows.Forms.CheckBox pIsKeyPrivacyCb;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.TextBox passwordAuthenTb;
        private System.Windows.Forms.CheckBox pIsKeyAuthenCb;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label userNameErrorLab;
        private System.Windows.Forms.Label communityErrorLab;
        private System.Windows.Forms.Label credentialNameErrorLab;
        private System.Windows.Forms.ComboBox privacyComBox;
        private System.Windows.Forms.ComboBox authenMethodCombox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label authenMethodLab;
        private System.Windows.Forms.TextBox contextTb;
        private System.Windows.Forms.Label contextLab;
        private System.Windows.Forms.TextBox userNameTb;
        private System.Windows.Forms.Label userNameLab;
        private System.Windows.Forms.RadioButton snmpV3Rb;
        private System.Windows.Forms.RadioButton snmpV2Rb;
        private System.Windows.Forms.TextBox comunityTb;
        private System.Windows.Forms.Label comunityLab;
        private System.Windows.Forms.TextBox nameTb;
        private System.Windows.Forms.Label nameLab;
        private System.Windows.Forms.CheckBox isSharedCheckBox;
        private System.Windows.Forms.Label privFipsLbl;
        private System.Windows.Forms.Label authFipsLbl;
    }
}
