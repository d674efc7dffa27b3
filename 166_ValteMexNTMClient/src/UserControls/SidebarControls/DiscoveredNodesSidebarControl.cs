/*
 * Hosts a discovered-nodes tree inside a collapsible sidebar panel and acts as a thin facade over
 * it. The constructor adds the tree to the content panel and subscribes to its events, which are
 * re-raised through this control's own events: details click, double-click and add-to-summary pass
 * this control as sender, while select and group select pass on the tree's sender. Data, map and
 * view-state calls go straight to the tree. Height is negotiated with the base sidebar by telling
 * the tree how much room the parent leaves before its preferred size is read.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ValteMex.NTM.Client.NevronForm.DragAndDrop.Interfaces;
using ValteMex.NTM.Client.UserControls.DiscoveredNodesTree;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using Infragistics.Win.UltraWinTree;

using Infragistics.Win.UltraWinTabbedMdi;

namespace ValteMex.NTM.Client.UserControls.SidebarControls
{
    public partial class DiscoveredNodesSidebarControl : SidebarCollapsibleControl, INodeDragAndDropControl
    {
        private DiscoveredNodesTree.DiscoveredNodesTree _networkTree;

        /// <summary>
        /// Kept here and also handed to the tree in SetMdiTabManager; this class does not read it
        /// otherwise.
        /// </summary>
        private UltraTabbedMdiManager _tabbedMdiManager;

        public event EventHandler<SelectEventArgs> NetworkTreeAfterSelect;

        public event EventHandler<EventArgs> NetworkTreeAfterGroupSelect;

        public event EventHandler<NodeEventArgs> NetworkTreeAfterNodeDoubleClick;

        public event EventHandler<NodeEventArgs> NetworkTreeAfterNodeDetailsClick;

        public event EventHandler<NodeEventArgs> AfterAddToSummaryClick;

        /// <summary>
        /// Write-only; the callback is stored on the tree, so setting it before InitializeComponent
        /// has created the tree would throw.
        /// </summary>
        public Action<bool> ShowMapDiscoverySettingsDetails
        {
            set
            {
                _networkTree.ShowMapDiscoverySettingsDetails = value;
            }
        }

        public DiscoveredNodesSidebarControl()
        {
            InitializeComponent();

            _networkTree.AutoScroll = false;

            // The tree is added to the panel here rather than in InitializeComponent, so it only
            // becomes visible once the constructor reaches this point.
            mainContentPanel.Controls.Add(_networkTree);

            // IsCollapsed is set to true just before Expand so that Expand runs from the collapsed
            // state whenever the tree asks for a new size.
            _networkTree.SizeChangeRequested += (sender, args) =>
            {
                IsCollapsed = true;
                Expand();
            };

            _networkTree.AfterNodeDetailsClick += NetworkTreeAfterNodeDetailsClickHandler;
            _networkTree.AfterSelect += NetworkTreeAfterSelectHandler;
            _networkTree.AfterNodeDoubleClick += NetworkTreeAfterNodeDoubleClickHandler;

            _networkTree.AfterGroupSelect += NetworkTreeAfterGroupSelectHandler;
            _networkTree.MouseDoubleClick += NetworkTreeMouseDoubleClick;
            _networkTree.DoubleClick += NetworkTreeDoubleClick;

            _networkTree.AfterAddToSummaryClick += NetworkTreeAfterAddToSummaryClick;
        }

        private void NetworkTreeAfterAddToSummaryClick(object sender, NodeEventArgs e)
        {
            AfterAddToSummaryClick?.Invoke(this, e);
        }

        /// <summary>
        /// Only writes a trace line; neither this handler nor the mouse variant forwards the
        /// double-click, because node double-clicks arrive through AfterNodeDoubleClick.
        /// </summary>
        private void NetworkTreeDoubleClick(object sender, EventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("DoubleClick");
        }

        private void NetworkTreeMouseDoubleClick(object sender, MouseEventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("MouseDoubleClick");
        }

        public MapData MapEntity
        {
            get
            {
                return _networkTree.MapEntity;
            }
            set
            {
                _networkTree.MapEntity = value;
            }
        }

        public NetworkTreeViewState GetTreeState(bool onlyVisible)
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
        public void SetTreeState(NetworkTreeViewState networkTreeViewState)
        {
            _networkTree.SetTreeState(networkTreeViewState);
        }

        public void FillTree(MapData mapData, List<DiscoveredNodeEntry> nodes, bool onlyUpdateChecks = false)
        {
            // Same formula as SetParentHeight; Parent must be non-null. With a parent 800 high, a
            // header 30 high and 3 sibling controls: 800 - 90 - 30 - 20 = 660 pixels for the tree.
            _networkTree.ParentContainerHeight = (Parent.Height - (headerPanel.Height * Parent.Controls.Count) - headerPanel.Height - 20);
            _networkTree.FillTree(mapData, nodes, onlyUpdateChecks);
        }

        public void UpdateTree()
        {
            _networkTree.UpdateTree();
        }

        public void UpdateCheckMarks(string mapName, List<NodeData> nodes2add, List<NodeData> nodes2remove)
        {
            _networkTree.UpdateCheckMarks(mapName, nodes2add, nodes2remove);
        }

        public void SetMdiTabManager(UltraTabbedMdiManager tabbedMdiManager)
        {
            _tabbedMdiManager = tabbedMdiManager;
            _networkTree.SetMdiTabManager(_tabbedMdiManager);
        }

        #region Tree Event Handlers

        private void NetworkTreeAfterSelectHandler(object sender, SelectEventArgs args)
        {
            // The event field is null when no subscriber is attached, so it is checked before
            // GetInvocationList is read.
            if (NetworkTreeAfterSelect != null && NetworkTreeAfterSelect.GetInvocationList().Length > 0)
            {
                NetworkTreeAfterSelect.Invoke(sender, args);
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

        private void NetworkTreeAfterGroupSelectHandler(object sender, EventArgs e)
        {
            // Group-select notifications are dropped while the control is suspended, unlike plain
            // selection, which is always forwarded when there is a subscriber.
            if (!IsSuspended && NetworkTreeAfterGroupSelect != null && NetworkTreeAfterGroupSelect.GetInvocationList().Length > 0)
            {
                NetworkTreeAfterGroupSelect.Invoke(sender, e);
            }
        }

        #endregion

        #region Base Class Overrides

        /// <summary>
        /// The parent space is refreshed first, so the comparison uses the current container
        /// height. CalculatedPreferredSize is read again after the possible update because that
        /// call can change it. The result adds the header height and the same 20-pixel margin used
        /// in the parent-space formula.
        /// </summary>
        public override int GetRequiredHeight()
        {
            SetParentHeight();
            var CalculatedPreferredSize = _networkTree.CalculatedPreferredSize;
            if (_networkTree.ParentContainerHeight < CalculatedPreferredSize)
            {
                _networkTree.UpdateAndNotifyPreferredSize();
            }
            return _networkTree.CalculatedPreferredSize + headerPanel.Height + 20;
        }

        public override void UpdateHeight()
        {
            SetParentHeight();
            // Unlike GetRequiredHeight, this always recalculates, whatever the preferred size is.
            _networkTree.UpdateAndNotifyPreferredSize();
        }

        private void NetworkTreeSidebarControlResize(object sender, EventArgs e)
        {
            // Keeps the tree filling the content panel, since the tree is sized by hand here
            // rather than docked.
            _networkTree.Height = mainContentPanel.Height;
            _networkTree.Width = mainContentPanel.Width;
        }

        #endregion


        /// <summary>
        /// Subtracts one header height per control in the parent, one more for this header, and a
        /// 20-pixel margin. If the parent is short and has many controls, the result can be
        /// negative.
        /// </summary>
        void SetParentHeight()
        {
            _networkTree.ParentContainerHeight = (Parent.Height - (headerPanel.Height * Parent.Controls.Count) - headerPanel.Height - 20);
        }

        /// <summary>
        /// The tree itself is the drag source, so drag-and-drop goes straight to it rather than
        /// through this wrapper.
        /// </summary>
        public IDragAndDropSourceControl GetSourceControl()
        {
            return _networkTree;
        }
    }
}
