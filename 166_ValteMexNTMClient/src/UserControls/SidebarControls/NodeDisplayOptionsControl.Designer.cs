using Infragistics.Win;
using Infragistics.Win.UltraWinScrollBar;
using Infragistics.Win.UltraWinTree;
using System;
using System.Drawing;

namespace ValteMex.NTM.Client.UserControls.SidebarControls
{
    public partial class NodeDisplayOptionsControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Ultra Tree View
        public Infragistics.Win.UltraWinTree.UltraTree UltraTree;
        #endregion

        #region Clean up any resources being used.
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // NodeDisplayOptionsControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderColor = System.Drawing.Color.FromArgb(198, 200, 204);
            this.MinExpandedHeight = 350;
            this.Name = "NodeDisplayOptionsControl";
            this.Resizable = true;
            this.Size = new System.Drawing.Size(278, 149);
            this.Resize += new System.EventHandler(NodeDisplayOptionsControlResize);
            this.ResumeLayout(false);
        }
        #endregion


    }
}
