namespace ValteMex.NTM.Client
{
    partial class MapNavigator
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MapNavigator));
			this.navigator = new Nevron.Diagram.WinForm.NPanAndZoomControl();
			this.SuspendLayout();
			// 
			// navigator
			// 
			resources.ApplyResources(this.navigator, "navigator");
			this.navigator.LargeZoomChangeFactor = ((uint)(10u));
			this.navigator.MasterView = null;
			this.navigator.Name = "navigator";
			// 
			// MapNavigator
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.navigator);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MapNavigator";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MapNavigator_FormClosing);
			this.Load += new System.EventHandler(this.MapNavigator_Load);
			this.ResumeLayout(false);

        }

        #endregion

		private Nevron.Diagram.WinForm.NPanAndZoomControl navigator;
    }
}
