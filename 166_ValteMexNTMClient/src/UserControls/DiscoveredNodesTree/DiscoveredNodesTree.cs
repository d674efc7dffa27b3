using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinTree;
using ValteMex.NTM.Client.NevronForm.DragAndDrop;
using ValteMex.NTM.Client.NevronForm.DragAndDrop.Interfaces;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.UserControls.DiscoveredNodesTree
{
    /// <summary>
    /// The discovered nodes of the scan, grouped by primary role; a node's row is checked while the
    /// node stands on the map, and unchecked rows can be dragged onto the map.
    /// </summary>
    public class DiscoveredNodesTree : UserControl, IDragAndDropSourceControl
    {
        protected readonly UltraTree ultraTree;
        private UltraTabbedMdiManager tabbedMdiManager;

        public event EventHandler SizeChangeRequested;
        public event EventHandler<SelectEventArgs> AfterSelect;
        public event EventHandler<EventArgs> AfterGroupSelect;
        public event EventHandler<NodeEventArgs> AfterNodeDoubleClick;
        public event EventHandler<NodeEventArgs> AfterNodeDetailsClick;
        public event EventHandler<NodeEventArgs> AfterAddToSummaryClick;

        public DiscoveredNodesTree()
        {
            ultraTree = new UltraTree { Dock = DockStyle.Fill, CheckBoxes = true };
            ultraTree.AfterSelect += (sender, args) =>
            {
                // A group row selects its whole group; a device row selects the device.
                if (args.NewSelections.Any(n => n.Tag == null))
                {
                    AfterGroupSelect?.Invoke(this, EventArgs.Empty);
                }
                AfterSelect?.Invoke(this, args);
            };
            ultraTree.NodeMouseDoubleClick += (sender, args) =>
            {
                var node = args.Node as UltraTreeNode;
                if (node?.Tag is DiscoveredNodeEntry)
                {
                    AfterNodeDoubleClick?.Invoke(this, new NodeEventArgs(node));
                }
            };
            Controls.Add(ultraTree);
        }

        public Action<bool> ShowMapDiscoverySettingsDetails { get; set; }

        public MapData MapEntity { get; set; }

        public int ParentContainerHeight { get; set; }

        public int CalculatedPreferredSize { get; private set; }

        public void SetMdiTabManager(UltraTabbedMdiManager manager)
        {
            tabbedMdiManager = manager;
        }

        public virtual void FillTree(MapData mapData, List<DiscoveredNodeEntry> nodes, bool onlyUpdateChecks = false)
        {
            MapEntity = mapData;
            if (!onlyUpdateChecks)
            {
                ultraTree.Nodes.Clear();
                FillBranch(ultraTree.Nodes, string.Empty, nodes ?? new List<DiscoveredNodeEntry>());
            }
            UpdateTree();
        }

        /// <summary>
        /// Adds one group row per primary role, each holding its devices; keys are
        /// "prefix|role" and "prefix|role|nodeId".
        /// </summary>
        protected static void FillBranch(TreeNodesCollection rows, string prefix, IEnumerable<DiscoveredNodeEntry> nodes)
        {
            foreach (var group in nodes.GroupBy(n => n.PrimaryRole?.ToString() ?? string.Empty).OrderBy(g => g.Key))
            {
                var groupRow = rows.Add(prefix + "|" + group.Key, group.Key);
                foreach (var node in group.OrderBy(n => n.DisplayName))
                {
                    var row = groupRow.Nodes.Add(groupRow.Key + "|" + node.NodeID, node.DisplayName);
                    row.Tag = node;
                }
            }
        }

        /// <summary>
        /// Checks the rows of the nodes that stand on the map and unchecks the others.
        /// </summary>
        public virtual void UpdateTree()
        {
            var onMap = new HashSet<int>((MapEntity?.Nodes ?? Enumerable.Empty<NodeData>())
                .Where(n => n.DiscoveryResult != null)
                .Select(n => n.DiscoveryResult.NodeID));
            foreach (var row in DeviceRows(ultraTree.Nodes))
            {
                row.Checked = onMap.Contains(((DiscoveredNodeEntry)row.Tag).NodeID);
            }
            UpdateAndNotifyPreferredSize();
        }

        public virtual void UpdateCheckMarks(string mapName, List<NodeData> nodes2add, List<NodeData> nodes2remove)
        {
            if (MapEntity == null || MapEntity.Name != mapName)
            {
                return;
            }
            SetChecks(ultraTree.Nodes, nodes2add, true);
            SetChecks(ultraTree.Nodes, nodes2remove, false);
        }

        protected static void SetChecks(TreeNodesCollection rows, List<NodeData> nodes, bool isChecked)
        {
            if (nodes == null)
            {
                return;
            }
            var ids = new HashSet<int>(nodes.Where(n => n.DiscoveryResult != null).Select(n => n.DiscoveryResult.NodeID));
            foreach (var row in DeviceRows(rows).Where(r => ids.Contains(((DiscoveredNodeEntry)r.Tag).NodeID)))
            {
                row.Checked = isChecked;
            }
        }

        protected static IEnumerable<UltraTreeNode> DeviceRows(TreeNodesCollection rows)
        {
            foreach (var row in rows)
            {
                if (row.Tag is DiscoveredNodeEntry)
                {
                    yield return row;
                }
                foreach (var child in DeviceRows(row.Nodes))
                {
                    yield return child;
                }
            }
        }

        public NetworkTreeViewState GetTreeState(bool onlyVisible)
        {
            return new NetworkTreeViewState { NodesStateList = GetRowStates(onlyVisible) };
        }

        public void SetTreeState(NetworkTreeViewState networkTreeViewState)
        {
            SetRowStates(networkTreeViewState?.NodesStateList);
        }

        /// <summary>
        /// The root rows' expansion and check states, keyed by row key.
        /// </summary>
        protected List<TreeNodeState> GetRowStates(bool onlyVisible)
        {
            return ultraTree.Nodes.Where(n => n.Visible || !onlyVisible)
                .Select(n => new TreeNodeState(n.Key, n.Expanded, n.CheckedState == CheckState.Checked))
                .ToList();
        }

        protected void SetRowStates(List<TreeNodeState> states)
        {
            if (states == null)
            {
                return;
            }
            foreach (var state in states)
            {
                var row = ultraTree.GetNodeByKey(state.Key);
                if (row != null)
                {
                    row.Expanded = state.IsExpanded;
                }
            }
        }

        /// <summary>
        /// Height that shows every row without scrolling; the sidebar is asked to resize when it
        /// changes (the sidebar's resize asks for it again while the tree does not fit).
        /// </summary>
        public void UpdateAndNotifyPreferredSize()
        {
            var preferredSize = (ultraTree.GetNodeCount(true) + 1) * ultraTree.ItemHeight;
            if (preferredSize == CalculatedPreferredSize)
            {
                return;
            }

            CalculatedPreferredSize = preferredSize;
            SizeChangeRequested?.Invoke(this, EventArgs.Empty);
        }

        public List<Control> GetNodeControls()
        {
            return new List<Control> { ultraTree };
        }

        /// <summary>
        /// A drag starts from a device that is not on the map yet, or from a group holding one.
        /// </summary>
        public bool CanDragAndDropStarted(object sourceControl)
        {
            var tree = sourceControl as UltraTree;
            if (tree?.ActiveNode == null)
            {
                return false;
            }
            return DraggableEntries(new[] { tree.ActiveNode }).Any();
        }

        public NodesForDragDrop GetNodesToDrag(object sourceControl)
        {
            var tree = sourceControl as UltraTree;
            var selected = tree == null ? new List<UltraTreeNode>() : tree.SelectedNodes.ToList();
            if (selected.Count == 0 && tree?.ActiveNode != null)
            {
                selected.Add(tree.ActiveNode);
            }
            return new NodesForDragDrop(this) { Nodes = DraggableEntries(selected).Distinct().ToList() };
        }

        public void ProcessDraggedNodes(NodesForDragDrop dragAndDropInfo)
        {
            // The map reports the dropped nodes back through UpdateCheckMarks.
        }

        private static IEnumerable<DiscoveredNodeEntry> DraggableEntries(IEnumerable<UltraTreeNode> rows)
        {
            foreach (var row in rows)
            {
                if (row.Tag is DiscoveredNodeEntry entry)
                {
                    if (!row.Checked)
                    {
                        yield return entry;
                    }
                }
                else
                {
                    foreach (var child in DraggableEntries(row.Nodes))
                    {
                        yield return child;
                    }
                }
            }
        }
    }
}
