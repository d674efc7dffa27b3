namespace ValteMex.Licensing.Installer
{
   partial class MaintenanceExpired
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
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MaintenanceExpired));
         this.cancelButton = new System.Windows.Forms.Button();
         this.activateBtn = new System.Windows.Forms.Button();
         this.panel1 = new System.Windows.Forms.Panel();
         this.webBrowser1 = new System.Windows.Forms.WebBrowser();
         this.panel1.SuspendLayout();
         this.SuspendLayout();
         // 
         // cancelButton
         // 
         this.cancelButton.Location = new System.Drawing.Point(518, 248);
         this.cancelButton.Name = "cancelButton";
         this.cancelButton.Size = new System.Drawing.Size(95, 25);
         this.cancelButton.TabIndex = 1;
         this.cancelButton.Text = "&Cancel";
         this.cancelButton.UseVisualStyleBackColor = true;
         this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
         // 
         // activateBtn
         // 
         this.activateBtn.Location = new System.Drawing.Point(417, 248);
         this.activateBtn.Name = "activateBtn";
         this.activateBtn.Size = new System.Drawing.Size(95, 25);
         this.activateBtn.TabIndex = 2;
         this.activateBtn.Text = "&Activate";
         this.activateBtn.UseVisualStyleBackColor = true;
         this.activateBtn.Click += new System.EventHandler(this.activateBtn_Click);
         // 
         // panel1
         // 
         this.panel1.Controls.Add(this.webBrowser1);
         this.panel1.Location = new System.Drawing.Point(3, 3);
         this.panel1.Name = "panel1";
         this.panel1.Size = new System.Drawing.Size(610, 239);
         this.panel1.TabIndex = 3;
         // 
         // webBrowser1
         // 
         this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
         this.webBrowser1.IsWebBrowserContextMenuEnabled = false;
         this.webBrowser1.Location = new System.Drawing.Point(0, 0);
         this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
         this.webBrowser1.Name = "webBrowser1";
         this.webBrowser1.Size = new System.Drawing.Size(610, 239);
         this.webBrowser1.TabIndex = 0;
         this.webBrowser1.WebBrowserShortcutsEnabled = false;
         // 
         // MaintenanceExpired
         // 
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
         this.ClientSize = new System.Drawing.Size(617, 278);
         this.Controls.Add(this.panel1);
         this.Controls.Add(this.activateBtn);
         this.Controls.Add(this.cancelButton);
         this.DoubleBuffered = true;
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
         this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "MaintenanceExpired";
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
         this.Text = "ValteMex Maintenance Check";
         this.Shown += new System.EventHandler(this.MaintenanceExpired_Shown);
         this.panel1.ResumeLayout(false);
         this.ResumeLayout(false);

      }

      #endregion

      private System.Windows.Forms.Button cancelButton;
      private System.Windows.Forms.Button activateBtn;
      private System.Windows.Forms.Panel panel1;
      private System.Windows.Forms.WebBrowser webBrowser1;
   }
}
