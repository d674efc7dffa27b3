/*
 * Hosts a NodesShortcutsTree inside a collapsible sidebar panel. Most public members pass straight
 * through to that tree, and the tree's events are raised again as this control's own events. For
 * height, SetParentHeight first tells the tree how much space the parent leaves. GetRequiredHeight
 * then builds on the tree's preferred size, and UpdateHeight asks the tree to recompute and report
 * it. The same tree also serves as the drag-and-drop source.
 */
using Infragistics.Win;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinTree;
using ValteMex.NTM.Client.NevronForm.DragAndDrop.Interfaces;
using ValteMex.NTM.Client.UserControls.DiscoveredNodesTree;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ValteMex.NTM.Client.UserControls.SidebarControls
{
    public partial class NodesShortcutsSidebarControl : SidebarCollapsibleControl, INodeDragAndDropControl
    {
        public event EventHandler<SelectEventArgs> NetworkTreeAfterSelect;
        public event EventHandler<EventArgs> NetworkTreeAfterGroupSelect;
        public event EventHandler<NodeEventArgs> NetworkTreeAfterNodeDoubleClick;
        public event EventHandler<NodeEventArgs> NetworkTreeAfterNodeDetailsClick;
        public event EventHandler<NodeEventArgs> AfterAddToSummaryClick;

        private UltraTabbedMdiManager _tabbedMdiManager;

        /// <summary>
        /// Write-only; the action is handed directly to the tree.
        /// </summary>
        public Action<bool> ShowMapDiscoverySettingsDetails
        {
            set { _networkTree.ShowMapDiscoverySettingsDetails = value; }
        }

        public NodesShortcutsSidebarControl()
        {
            InitializeComponent();
            _networkTree.AutoScroll = false;
            mainContentPanel.Controls.Add(_networkTree);

            // When the tree asks for a size change, marking the control collapsed and calling
            // Expand re-runs the base expand step, which picks up the new height.
            _networkTree.SizeChangeRequested += delegate
            {
                IsCollapsed = true;
                Expand();
            };
            _networkTree.AfterNodeDetailsClick += NetworkTreeAfterNodeDetailsClickHandler;
            _networkTree.AfterSelect += NetworkTreeAfterSelectHandler;
            _networkTree.AfterNodeDoubleClick += NetworkTreeAfterNodeDoubleClickHandler;
            _networkTree.MouseDoubleClick += NetworkTreeMouseDoubleClick;
            _networkTree.DoubleClick += NetworkTreeDoubleClick;
            _networkTree.AfterAddToSummaryClick += NetworkTreeAfterAddToSummaryClick;
        }

        /// <summary>
        /// Raised again with this control as sender, not the inner tree.
        /// </summary>
        private void NetworkTreeAfterAddToSummaryClick(object sender, NodeEventArgs e)
        {
            AfterAddToSummaryClick?.Invoke(this, e);
        }

        /// <summary>
        /// Only writes a trace line and has no other effect.
        /// </summary>
        private void NetworkTreeDoubleClick(object sender, EventArgs e)
        {
            Trace.WriteLine("DoubleClick");
        }

        private void NetworkTreeMouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            Trace.WriteLine("MouseDoubleClick");
        }

        public MapData MapEntity
        {
            get { return _networkTree.MapEntity; }
            set { _networkTree.MapEntity = value; }
        }

        public List<TreeNodeState> GetTreeState(bool onlyVisible)
        {
            return _networkTree.GetTreeState(onlyVisible);
        }

        public void HideTree()
        {
            _networkTree.Hide();
        }

        public void ShowTree()
        {
            _networkTree.Show();
        }

        public void SetTreeState(List<TreeNodeState> networkTreeViewState)
        {
            _networkTree.SetTreeState(networkTreeViewState);
        }


        internal void RemoveMapBranch(string mapName)
        {
            _networkTree.RemoveMapBranch(mapName);
        }

        /// <summary>
        /// With onlyUpdateChecks left false, the call is passed to the tree's full fill.
        /// </summary>
        public void FillTree(MapData mapData, List<DiscoveredNodeEntry> nodes, bool onlyUpdateChecks = false)
        {
            _networkTree.FillTree(mapData, nodes, onlyUpdateChecks);
        }

        public void UpdateTree()
        {
            _networkTree.UpdateTree();
        }

        public void RenameMap(string oldMapName, string newMapName)
        {
            _networkTree.RenameMap(oldMapName, newMapName);
        }

        public void UpdateCheckMarks(string mapName, List<NodeData> nodes2add, List<NodeData> nodes2remove)
        {
            _networkTree.UpdateCheckMarks(mapName, nodes2add, nodes2remove);
        }

        /// <summary>
        /// The manager is kept here and also handed to the tree.
        /// </summary>
        public void SetMdiTabManager(UltraTabbedMdiManager tabbedMdiManager)
        {
            _tabbedMdiManager = tabbedMdiManager;
            _networkTree.SetMdiTabManager(_tabbedMdiManager);
        }


        /// <summary>
        /// Unlike the other events here, this one passes along the tree's original sender, not this
        /// control.
        /// </summary>
        private void NetworkTreeAfterSelectHandler(object sender, SelectEventArgs args)
        {
            if (NetworkTreeAfterSelect != null && NetworkTreeAfterSelect.GetInvocationList().Length != 0)
            {
                NetworkTreeAfterSelect(sender, args);
            }
        }

        private void NetworkTreeAfterNodeDoubleClickHandler(object sender, NodeEventArgs e)
        {
            NetworkTreeAfterNodeDoubleClick?.Invoke(this, e);
        }

        private void NetworkTreeAfterNodeDetailsClickHandler(object sender, NodeEventArgs e)
        {
            NetworkTreeAfterNodeDetailsClick?.Invoke(this, e);
        }

        /// <summary>
        /// SetParentHeight runs first so the tree's CalculatedPreferredSize reflects the space
        /// currently available. The header height plus a 20-pixel margin is then added to it.
        /// </summary>
        public override int GetRequiredHeight()
        {
            SetParentHeight();
            return _networkTree.CalculatedPreferredSize + headerPanel.Height + 20;
        }

        /// <summary>
        /// Refreshes the parent-space limit before the tree recomputes its preferred size and
        /// reports it.
        /// </summary>
        public override void UpdateHeight()
        {
            SetParentHeight();
            _networkTree.UpdateAndNotifyPreferredSize();
        }

        /// <summary>
        /// Makes the tree fill the content panel in both dimensions.
        /// </summary>
        private void NetworkTreeSidebarControlResize(object sender, EventArgs e)
        {
            _networkTree.Height = mainContentPanel.Height;
            _networkTree.Width = mainContentPanel.Width;
        }

        /// <summary>
        /// The control must already have a Parent, or this line throws. Multiplication binds first:
        /// a parent 800 high with four controls and a 30-pixel header gives 800 - 120 - 30 - 20 =
        /// 630.
        /// </summary>
        private void SetParentHeight()
        {
            _networkTree.ParentContainerHeight = Parent.Height - headerPanel.Height * Parent.Controls.Count - headerPanel.Height - 20;
        }

        public IDragAndDropSourceControl GetSourceControl() => _networkTree;
    }
}
