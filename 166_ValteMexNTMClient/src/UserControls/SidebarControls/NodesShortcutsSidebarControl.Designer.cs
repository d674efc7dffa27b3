using System;
using System.Windows.Forms;
using ValteMex.NTM.Client.UserControls.DiscoveredNodesTree;

namespace ValteMex.NTM.Client.UserControls.SidebarControls
{
    public partial class NodesShortcutsSidebarControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private NodesShortcutsTree _networkTree;

        #region Clean up any resources being used.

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

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkTreeSidebarControl));
            this._networkTree = new ValteMex.NTM.Client.UserControls.DiscoveredNodesTree.NodesShortcutsTree();
            this.SuspendLayout();
            // 
            // headerLabel
            // 
            resources.ApplyResources(this.headerLabel, "headerLabel");
            // 
            // _networkTree
            // 
            this._networkTree.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this._networkTree, "_networkTree");
            this._networkTree.Name = "_networkTree";
            // 
            // NetworkTreeSidebarControl
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.Transparent;
            this.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(198)))), ((int)(((byte)(200)))), ((int)(((byte)(204)))));
            this.HeaderText = "headerLabel4";
            this.MinExpandedHeight = 350;
            this.Name = "NetworkTreeSidebarControl";
            this.Resizable = false;
            this.Resize += new System.EventHandler(this.NetworkTreeSidebarControlResize);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
