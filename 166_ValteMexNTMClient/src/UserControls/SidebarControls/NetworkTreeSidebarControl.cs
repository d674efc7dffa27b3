/*
 * Hosts a NetworkTree inside a collapsible sidebar section and passes the tree's events on through
 * its own public events. The constructor places the tree in the content panel and wires a handler
 * to each tree event. Check, select-all and group-select events are dropped while the base control
 * reports IsSuspended; the others are always forwarded. After the tree is filled or updated, or
 * asks for a new size, the control marks itself collapsed and expands again, and GetRequiredHeight
 * uses the tree's preferred size.
 */
namespace ValteMex.NTM.Client.UserControls.SidebarControls
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows.Forms;

    using Infragistics.Win.UltraWinTree;

    using ValteMex.NTM.Client.UserControls.NetworkTree;
    using ValteMex.NTM.MapModel.DataAbstractionLayer;
    using NetworkTree = ValteMex.NTM.Client.UserControls.NetworkTree.NetworkTree;
    public class NetworkTreeSidebarControl : SidebarCollapsibleControl
    {
        #region Events
        /// <summary>
        /// Select, check, select-all and group-select are raised with the tree as sender;
        /// double-click, delete and details are raised with this control as sender.
        /// </summary>
        public event EventHandler<SelectEventArgs> NetworkTreeAfterSelect;
        public event EventHandler<NodeEventArgs> NetworkTreeAfterCheck;
        public event EventHandler<SelectAllEventArgs> NetworkTreeSelectAllCheck;
        public event EventHandler<EventArgs> NetworkTreeAfterGroupSelect;
        public event EventHandler<NodeEventArgs> NetworkTreeAfterNodeDoubleClick;
        public event EventHandler<NodeEventArgs> NetworkTreeAfterDeleteNodeClick;
        public event EventHandler<NodeEventArgs> NetworkTreeAfterNodeDetailsClick;
        #endregion

        public NetworkTreeSidebarControl()
        {
            this.InitializeComponent();
            this.networkTree.AutoScroll = false;
            this.mainContentPanel.Controls.Add(this.networkTree);
            // The tree asks for a new size by setting IsCollapsed to true and then calling Expand,
            // the same sequence FillTree and UpdateTree use once the tree's content has changed.
            this.networkTree.SizeChangeRequested += (sender, args) =>
                {
                    this.IsCollapsed = true;
                    this.Expand();
                };
            this.networkTree.AfterDeleteNodeClick += this.NetworkTreeAfterDeleteNodeClickHandler;
            this.networkTree.AfterNodeDetailsClick += this.NetworkTreeAfterNodeDetailsClickHandler;
            this.networkTree.AfterSelect += this.NetworkTreeAfterSelectHandler;
            this.networkTree.AfterNodeDoubleClick += this.NetworkTreeAfterNodeDoubleClickHandler;
            this.networkTree.AfterCheck += this.NetworkTreeAfterCheckHandler;
            this.networkTree.SelectAllCheck += this.NetworkTreeSelectAllCheckHandler;
            this.networkTree.AfterGroupSelect += this.NetworkTreeAfterGroupSelectHandler;
            // These two handlers only write a trace line and raise nothing.
            this.networkTree.MouseDoubleClick += NetworkTreeMouseDoubleClick;
            this.networkTree.DoubleClick += NetworkTreeDoubleClick;
        }

        private void NetworkTreeDoubleClick(object sender, EventArgs e)
        {
            Trace.WriteLine("DoubleClick");
        }

        private void NetworkTreeMouseDoubleClick(object sender, MouseEventArgs e)
        {
            Trace.WriteLine("MouseDoubleClick");
        }

        #region Public Methods
        /// <summary>
        /// Passes straight through to the tree; SetTreeState below takes such a state back, so a
        /// caller can save the view before refilling and restore it afterwards.
        /// </summary>
        public NetworkTreeViewState GetTreeState(bool onlyVisible)
        {
            return this.networkTree.GetTreeState(onlyVisible);
        }

        public void HideTree()
        {
            this.networkTree.Hide();
        }

        public void ShowTree()
        {
            this.networkTree.Show();
        }

        public void SetTreeState(NetworkTreeViewState networkTreeViewState)
        {
            this.networkTree.SetTreeState(networkTreeViewState);
        }

        /// <summary>
        /// Fills the tree first and only then collapses and expands, so the expand step runs
        /// against the new content.
        /// </summary>
        public void FillTree(MapData mapData)
        {
            this.networkTree.FillTree(mapData);
            this.IsCollapsed = true;
            this.Expand();
        }

        public void UpdateTree()
        {
            this.networkTree.UpdateTree();
            this.IsCollapsed = true;
            this.Expand();
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Not gated by IsSuspended, so selection changes still reach subscribers while check
        /// events are dropped.
        /// </summary>
        private void NetworkTreeAfterSelectHandler(object sender, SelectEventArgs args)
        {
            if (this.NetworkTreeAfterSelect != null)
            {
                this.NetworkTreeAfterSelect(sender, args);
            }
        }

        /// <summary>
        /// Copying the event to a local first means the null check and the call use the same
        /// delegate even if a subscriber detaches in between.
        /// </summary>
        private void NetworkTreeAfterNodeDoubleClickHandler(object sender, NodeEventArgs e)
        {
            EventHandler<NodeEventArgs> handler = this.NetworkTreeAfterNodeDoubleClick;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void NetworkTreeAfterDeleteNodeClickHandler(object sender, NodeEventArgs e)
        {
            EventHandler<NodeEventArgs> handler = this.NetworkTreeAfterDeleteNodeClick;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void NetworkTreeAfterNodeDetailsClickHandler(object sender, NodeEventArgs e)
        {
            EventHandler<NodeEventArgs> handler = this.NetworkTreeAfterNodeDetailsClick;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// While IsSuspended is true, check changes are swallowed here rather than queued, so
        /// subscribers are not told about them afterwards.
        /// </summary>
        private void NetworkTreeAfterCheckHandler(object sender, NodeEventArgs args)
        {
            if (!this.IsSuspended && this.NetworkTreeAfterCheck != null)
            {
                this.NetworkTreeAfterCheck(sender, args);
            }
        }

        private void NetworkTreeSelectAllCheckHandler(object sender, SelectAllEventArgs args)
        {
            if (!this.IsSuspended && this.NetworkTreeSelectAllCheck != null)
            {
                this.NetworkTreeSelectAllCheck(sender, args);
            }
        }

        private void NetworkTreeAfterGroupSelectHandler(object sender, EventArgs e)
        {
            if (!this.IsSuspended && this.NetworkTreeAfterGroupSelect != null)
            {
                this.NetworkTreeAfterGroupSelect(sender, e);
            }
        }
        #endregion

        #region visual elements
        /// <summary>
        /// Example: with a tree preferred size of 300 and a header 30 px high this returns 300 + 30
        /// + 20 = 350.
        /// </summary>
        public override int GetRequiredHeight()
        {
            return this.networkTree.CalculatedPreferredSize + this.headerPanel.Height + 20;
        }

        /// <summary>
        /// Keeps the tree exactly as tall as the content panel whenever the sidebar is resized,
        /// since the tree's AutoScroll is turned off in the constructor.
        /// </summary>
        private void NetworkTreeSidebarControlResize(object sender, EventArgs e)
        {
            this.networkTree.Height = this.mainContentPanel.Height;
        }

        private NetworkTree networkTree;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkTreeSidebarControl));
            this.networkTree = new NetworkTree();
            this.SuspendLayout();
            // 
            // headerLabel
            // 
            resources.ApplyResources(this.headerLabel, "headerLabel");
            // 
            // networkTree
            // 
            this.networkTree.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.networkTree, "networkTree");
            this.networkTree.Name = "networkTree";
            this.networkTree.UserControlNevron = null;
            // 
            // NetworkTreeSidebarControl
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.Transparent;
            this.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(198)))), ((int)(((byte)(200)))), ((int)(((byte)(204)))));
            this.HeaderText = "headerLabel4";
            this.MinExpandedHeight = 350;
            this.Name = "NetworkTreeSidebarControl";
            this.Resizable = true;
            this.Resize += new System.EventHandler(this.NetworkTreeSidebarControlResize);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
