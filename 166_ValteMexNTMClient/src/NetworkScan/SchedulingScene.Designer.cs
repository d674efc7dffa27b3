namespace ValteMex.NTM.Client.NetworkScan
{
    internal partial class SchedulingScene
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SchedulingScene));
            this.customDateErrorLab = new System.Windows.Forms.Label();
            this.monthlyDateErrorLab = new System.Windows.Forms.Label();
            this.dailyErrorLab = new System.Windows.Forms.Label();
            this.editFilterButton2 = new System.Windows.Forms.Button();
            this.editFilterButton = new System.Windows.Forms.Button();
            this.rbSaveWithoutAdding = new System.Windows.Forms.RadioButton();
            this.rbSaveTypeAutomatically = new System.Windows.Forms.RadioButton();
            this.rbSaveTypeNew = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.weeklyErrorLab = new System.Windows.Forms.Label();
            this.executeLab = new System.Windows.Forms.Label();
            this.dontRunNowCb = new System.Windows.Forms.RadioButton();
            this.runNowCb = new System.Windows.Forms.RadioButton();
            this.frequencyComBox = new System.Windows.Forms.ComboBox();
            this.frequencyLab = new System.Windows.Forms.Label();
            this.customPanel = new System.Windows.Forms.Panel();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.customDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.label8 = new System.Windows.Forms.Label();
            this.customTimeComBox = new System.Windows.Forms.ComboBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.customHoursTb = new System.Windows.Forms.TextBox();
            this.customComBox = new System.Windows.Forms.ComboBox();
            this.dailyPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.label4 = new System.Windows.Forms.Label();
            this.dailyTimeComBox = new System.Windows.Forms.ComboBox();
            this.weeklyPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.label7 = new System.Windows.Forms.Label();
            this.weeklyDayComBox = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.weeklyTimeComBox = new System.Windows.Forms.ComboBox();
            this.monthlyPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.label9 = new System.Windows.Forms.Label();
            this.monthlyDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.label5 = new System.Windows.Forms.Label();
            this.monthlyTimeComBox = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.exportDiscoveryResultsToNetworkAtlasCheckBox = new System.Windows.Forms.CheckBox();
            this.networkAtlasServerSettingsButton = new System.Windows.Forms.Button();
            this.discResultPanel = new System.Windows.Forms.TableLayoutPanel();
            this.customPanel.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.dailyPanel.SuspendLayout();
            this.weeklyPanel.SuspendLayout();
            this.monthlyPanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.discResultPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // customDateErrorLab
            // 
            resources.ApplyResources(this.customDateErrorLab, "customDateErrorLab");
            this.customDateErrorLab.BackColor = System.Drawing.Color.Transparent;
            this.customDateErrorLab.ForeColor = System.Drawing.Color.Red;
            this.customDateErrorLab.Name = "customDateErrorLab";
            // 
            // monthlyDateErrorLab
            // 
            resources.ApplyResources(this.monthlyDateErrorLab, "monthlyDateErrorLab");
            this.monthlyDateErrorLab.BackColor = System.Drawing.Color.Transparent;
            this.monthlyDateErrorLab.ForeColor = System.Drawing.Color.Red;
            this.monthlyDateErrorLab.Name = "monthlyDateErrorLab";
            // 
            // dailyErrorLab
            // 
            resources.ApplyResources(this.dailyErrorLab, "dailyErrorLab");
            this.dailyErrorLab.BackColor = System.Drawing.Color.Transparent;
            this.dailyErrorLab.ForeColor = System.Drawing.Color.Red;
            this.dailyErrorLab.Name = "dailyErrorLab";
            // 
            // editFilterButton2
            // 
            resources.ApplyResources(this.editFilterButton2, "editFilterButton2");
            this.editFilterButton2.Name = "editFilterButton2";
            this.editFilterButton2.UseVisualStyleBackColor = true;
            this.editFilterButton2.Click += new System.EventHandler(this.EditFilterButtonClick);
            // 
            // editFilterButton
            // 
            resources.ApplyResources(this.editFilterButton, "editFilterButton");
            this.editFilterButton.Name = "editFilterButton";
            this.editFilterButton.UseVisualStyleBackColor = true;
            this.editFilterButton.Click += new System.EventHandler(this.EditFilterButtonClick);
            // 
            // rbSaveWithoutAdding
            // 
            resources.ApplyResources(this.rbSaveWithoutAdding, "rbSaveWithoutAdding");
            this.rbSaveWithoutAdding.Checked = true;
            this.rbSaveWithoutAdding.Name = "rbSaveWithoutAdding";
            this.rbSaveWithoutAdding.TabStop = true;
            this.rbSaveWithoutAdding.UseVisualStyleBackColor = true;
            // 
            // rbSaveTypeAutomatically
            // 
            resources.ApplyResources(this.rbSaveTypeAutomatically, "rbSaveTypeAutomatically");
            this.rbSaveTypeAutomatically.Name = "rbSaveTypeAutomatically";
            this.rbSaveTypeAutomatically.UseVisualStyleBackColor = true;
            this.rbSaveTypeAutomatically.CheckedChanged += new System.EventHandler(this.RbSaveTypeNewCheckedChanged);
            // 
            // rbSaveTypeNew
            // 
            resources.ApplyResources(this.rbSaveTypeNew, "rbSaveTypeNew");
            this.rbSaveTypeNew.Name = "rbSaveTypeNew";
            this.rbSaveTypeNew.UseVisualStyleBackColor = true;
            this.rbSaveTypeNew.CheckedChanged += new System.EventHandler(this.RbSaveTypeNewCheckedChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // weeklyErrorLab
            // 
            resources.ApplyResources(this.weeklyErrorLab, "weeklyErrorLab");
            this.weeklyErrorLab.BackColor = System.Drawing.Color.Transparent;
            this.weeklyErrorLab.ForeColor = System.Drawing.Color.Red;
            this.weeklyErrorLab.Name = "weeklyErrorLab";
            // 
            // executeLab
            // 
            resources.ApplyResources(this.executeLab, "executeLab");
            this.executeLab.Name = "executeLab";
            // 
            // dontRunNowCb
            // 
            resources.ApplyResources(this.dontRunNowCb, "dontRunNowCb");
            this.dontRunNowCb.Checked = true;
            this.dontRunNowCb.Name = "dontRunNowCb";
            this.dontRunNowCb.TabStop = true;
            this.dontRunNowCb.UseVisualStyleBackColor = true;
            // 
            // runNowCb
            // 
            resources.ApplyResources(this.runNowCb, "runNowCb");
            this.runNowCb.Name = "runNowCb";
            this.runNowCb.TabStop = true;
            this.runNowCb.UseVisualStyleBackColor = true;
            this.runNowCb.CheckedChanged += new System.EventHandler(this.RunNowCbCheckedChanged);
            // 
            // frequencyComBox
            // 
            this.frequencyComBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.frequencyComBox.FormattingEnabled = true;
            resources.ApplyResources(this.frequencyComBox, "frequencyComBox");
            this.frequencyComBox.Name = "frequencyComBox";
            this.frequencyComBox.Sorted = true;
            this.frequencyComBox.SelectedIndexChanged += new System.EventHandler(this.FrequencyComBoxSelectedIndexChanged);
            // 
            // frequencyLab
            // 
            resources.ApplyResources(this.frequencyLab, "frequencyLab");
            this.frequencyLab.Name = "frequencyLab";
            // 
            // customPanel
            // 
            this.customPanel.Controls.Add(this.flowLayoutPanel2);
            this.customPanel.Controls.Add(this.flowLayoutPanel1);
            resources.ApplyResources(this.customPanel, "customPanel");
            this.customPanel.Name = "customPanel";
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Controls.Add(this.label2);
            this.flowLayoutPanel2.Controls.Add(this.customDateTimePicker);
            this.flowLayoutPanel2.Controls.Add(this.label8);
            this.flowLayoutPanel2.Controls.Add(this.customTimeComBox);
            resources.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // customDateTimePicker
            // 
            resources.ApplyResources(this.customDateTimePicker, "customDateTimePicker");
            this.customDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.customDateTimePicker.MinDate = new System.DateTime(2012, 6, 11, 0, 0, 0, 0);
            this.customDateTimePicker.Name = "customDateTimePicker";
            this.customDateTimePicker.ValueChanged += new System.EventHandler(this.CustomDateTimePickerValueChanged);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // customTimeComBox
            // 
            resources.ApplyResources(this.customTimeComBox, "customTimeComBox");
            this.customTimeComBox.FormattingEnabled = true;
            this.customTimeComBox.Name = "customTimeComBox";
            this.customTimeComBox.SelectedValueChanged += new System.EventHandler(this.CustomTimeComBoxSelectedValueChanged);
            this.customTimeComBox.TextChanged += new System.EventHandler(this.CustomTimeComBoxTextChanged);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.label1);
            this.flowLayoutPanel1.Controls.Add(this.customHoursTb);
            this.flowLayoutPanel1.Controls.Add(this.customComBox);
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // customHoursTb
            // 
            resources.ApplyResources(this.customHoursTb, "customHoursTb");
            this.customHoursTb.Name = "customHoursTb";
            this.customHoursTb.TextChanged += new System.EventHandler(this.CustomHoursTbTextChanged);
            this.customHoursTb.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CustomHoursTbKeyPress);
            // 
            // customComBox
            // 
            resources.ApplyResources(this.customComBox, "customComBox");
            this.customComBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.customComBox.FormattingEnabled = true;
            this.customComBox.Items.AddRange(new object[] {
            resources.GetString("customComBox.Items"),
            resources.GetString("customComBox.Items1")});
            this.customComBox.Name = "customComBox";
            // 
            // dailyPanel
            // 
            this.dailyPanel.Controls.Add(this.label4);
            this.dailyPanel.Controls.Add(this.dailyTimeComBox);
            resources.ApplyResources(this.dailyPanel, "dailyPanel");
            this.dailyPanel.Name = "dailyPanel";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // dailyTimeComBox
            // 
            resources.ApplyResources(this.dailyTimeComBox, "dailyTimeComBox");
            this.dailyTimeComBox.FormattingEnabled = true;
            this.dailyTimeComBox.Name = "dailyTimeComBox";
            this.dailyTimeComBox.SelectedValueChanged += new System.EventHandler(this.DailyTimeComBoxSelectedValueChanged);
            // 
            // weeklyPanel
            // 
            this.weeklyPanel.Controls.Add(this.label7);
            this.weeklyPanel.Controls.Add(this.weeklyDayComBox);
            this.weeklyPanel.Controls.Add(this.label6);
            this.weeklyPanel.Controls.Add(this.weeklyTimeComBox);
            resources.ApplyResources(this.weeklyPanel, "weeklyPanel");
            this.weeklyPanel.Name = "weeklyPanel";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // weeklyDayComBox
            // 
            resources.ApplyResources(this.weeklyDayComBox, "weeklyDayComBox");
            this.weeklyDayComBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.weeklyDayComBox.FormattingEnabled = true;
            this.weeklyDayComBox.Name = "weeklyDayComBox";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // weeklyTimeComBox
            // 
            resources.ApplyResources(this.weeklyTimeComBox, "weeklyTimeComBox");
            this.weeklyTimeComBox.FormattingEnabled = true;
            this.weeklyTimeComBox.Name = "weeklyTimeComBox";
            this.weeklyTimeComBox.SelectedValueChanged += new System.EventHandler(this.WeeklyTimeComBoxSelectedValueChanged);
            // 
            // monthlyPanel
            // 
            this.monthlyPanel.Controls.Add(this.label9);
            this.monthlyPanel.Controls.Add(this.monthlyDateTimePicker);
            this.monthlyPanel.Controls.Add(this.label5);
            this.monthlyPanel.Controls.Add(this.monthlyTimeComBox);
            resources.ApplyResources(this.monthlyPanel, "monthlyPanel");
            this.monthlyPanel.Name = "monthlyPanel";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // monthlyDateTimePicker
            // 
            resources.ApplyResources(this.monthlyDateTimePicker, "monthlyDateTimePicker");
            this.monthlyDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.monthlyDateTimePicker.MinDate = new System.DateTime(2012, 6, 11, 0, 0, 0, 0);
            this.monthlyDateTimePicker.Name = "monthlyDateTimePicker";
            this.monthlyDateTimePicker.ValueChanged += new System.EventHandler(this.MonthlyDateTimePickerValueChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // monthlyTimeComBox
            // 
            resources.ApplyResources(this.monthlyTimeComBox, "monthlyTimeComBox");
            this.monthlyTimeComBox.FormattingEnabled = true;
            this.monthlyTimeComBox.Name = "monthlyTimeComBox";
            this.monthlyTimeComBox.SelectedValueChanged += new System.EventHandler(this.MonthlyTimeComBoxSelectedValueChanged);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.exportDiscoveryResultsToNetworkAtlasCheckBox);
            this.tableLayoutPanel1.Controls.Add(this.networkAtlasServerSettingsButton);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // exportDiscoveryResultsToNetworkAtlasCheckBox
            // 
            resources.ApplyResources(this.exportDiscoveryResultsToNetworkAtlasCheckBox, "exportDiscoveryResultsToNetworkAtlasCheckBox");
            this.exportDiscoveryResultsToNetworkAtlasCheckBox.Name = "exportDiscoveryResultsToNetworkAtlasCheckBox";
            this.exportDiscoveryResultsToNetworkAtlasCheckBox.UseVisualStyleBackColor = true;
            this.exportDiscoveryResultsToNetworkAtlasCheckBox.Click += new System.EventHandler(this.ExportDiscoveryResultsToNACheckedChanged);
            // 
            // networkAtlasServerSettingsButton
            // 
            resources.ApplyResources(this.networkAtlasServerSettingsButton, "networkAtlasServerSettingsButton");
            this.networkAtlasServerSettingsButton.Name = "networkAtlasServerSettingsButton";
            this.networkAtlasServerSettingsButton.UseVisualStyleBackColor = true;
            this.networkAtlasServerSettingsButton.Click += new System.EventHandler(this.NetworkAtlasServerSettingsButtonClick);
            // 
            // discResultPanel
            // 
            resources.ApplyResources(this.discResultPanel, "discResultPanel");
            this.discResultPanel.Controls.Add(this.editFilterButton2, 1, 3);
            this.discResultPanel.Controls.Add(this.label3, 0, 0);
            this.discResultPanel.Controls.Add(this.editFilterButton, 1, 2);
            this.discResultPanel.Controls.Add(this.rbSaveWithoutAdding, 0, 1);
            this.discResultPanel.Controls.Add(this.rbSaveTypeNew, 0, 3);
            this.discResultPanel.Controls.Add(this.rbSaveTypeAutomatically, 0, 2);
            this.discResultPanel.Name = "discResultPanel";
            // 
            // SchedulingScene
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.discResultPanel);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.customDateErrorLab);
            this.Controls.Add(this.monthlyDateErrorLab);
            this.Controls.Add(this.dailyErrorLab);
            this.Controls.Add(this.weeklyErrorLab);
            this.Controls.Add(this.executeLab);
            this.Controls.Add(this.dontRunNowCb);
            this.Controls.Add(this.runNowCb);
            this.Controls.Add(this.frequencyComBox);
            this.Controls.Add(this.frequencyLab);
            this.Controls.Add(this.customPanel);
            this.Controls.Add(this.weeklyPanel);
            this.Controls.Add(this.monthlyPanel);
            this.Controls.Add(this.dailyPanel);
            this.Name = "SchedulingScene";
            this.customPanel.ResumeLayout(false);
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.dailyPanel.ResumeLayout(false);
            this.dailyPanel.PerformLayout();
            this.weeklyPanel.ResumeLayout(false);
            this.weeklyPanel.PerformLayout();
            this.monthlyPanel.ResumeLayout(false);
            this.monthlyPanel.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.discResultPanel.ResumeLayout(false);
            this.discResultPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label frequencyLab;
        private System.Windows.Forms.ComboBox frequencyComBox;
        private System.Windows.Forms.RadioButton runNowCb;
        private System.Windows.Forms.RadioButton dontRunNowCb;
        private System.Windows.Forms.Panel customPanel;
        private System.Windows.Forms.ComboBox dailyTimeComBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox customHoursTb;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label dailyErrorLab;
        private System.Windows.Forms.Label executeLab;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.RadioButton rbSaveTypeAutomatically;
        private System.Windows.Forms.RadioButton rbSaveTypeNew;
        private System.Windows.Forms.ComboBox weeklyTimeComBox;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox weeklyDayComBox;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox monthlyTimeComBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.DateTimePicker monthlyDateTimePicker;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox customTimeComBox;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.DateTimePicker customDateTimePicker;
        private System.Windows.Forms.ComboBox customComBox;
        private System.Windows.Forms.Label customDateErrorLab;
        private System.Windows.Forms.Label monthlyDateErrorLab;
        private System.Windows.Forms.Label weeklyErrorLab;
        private System.Windows.Forms.FlowLayoutPanel monthlyPanel;
        private System.Windows.Forms.FlowLayoutPanel weeklyPanel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.FlowLayoutPanel dailyPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.CheckBox exportDiscoveryResultsToNetworkAtlasCheckBox;
        private System.Windows.Forms.Button networkAtlasServerSettingsButton;
        private System.Windows.Forms.Button editFilterButton;
        private System.Windows.Forms.RadioButton rbSaveWithoutAdding;
        private System.Windows.Forms.Button editFilterButton2;
        private System.Windows.Forms.TableLayoutPanel discResultPanel;
    }
}
