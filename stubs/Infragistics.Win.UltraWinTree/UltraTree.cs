// Stands in for Infragistics UltraWinTree: UltraTree on a Windows Forms TreeView and UltraTreeNode on
// TreeNode, with keyed node collections, check states and the tree's own event signatures.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinScrollBar;

namespace Infragistics.Win.UltraWinTree
{
    public enum Scrollbar
    {
        Default,
        None,
        ShowIfNeeded,
        WhenNeeded,
        Vertical,
        Both
    }

    public enum UltraTreeDisplayStyle
    {
        Standard,
        WindowsVista
    }

    public enum NodeStyle
    {
        Default,
        Standard,
        CheckBox
    }

    public class Override
    {
        public NodeStyle NodeStyle { get; set; }

        public int NodeSpacingAfter { get; set; }

        public DefaultableBoolean ReserveCheckBoxSpace { get; set; }
    }

    /// <summary>The child nodes of a tree or of a node, found by index or by key.</summary>
    public class TreeNodesCollection : IEnumerable<UltraTreeNode>
    {
        private readonly TreeNodeCollection _nodes;
        private readonly UltraTree _tree;

        internal TreeNodesCollection(TreeNodeCollection nodes, UltraTree tree)
        {
            _nodes = nodes;
            _tree = tree;
        }

        public int Count
        {
            get { return _nodes.Count; }
        }

        public UltraTreeNode this[int index]
        {
            get { return (UltraTreeNode)_nodes[index]; }
        }

        public UltraTreeNode GetItem(int index)
        {
            return this[index];
        }

        public UltraTreeNode this[string key]
        {
            get { return this.FirstOrDefault(n => n.Key == key); }
        }

        public UltraTreeNode Add(UltraTreeNode node)
        {
            _nodes.Add(node);
            Attached(node);
            return node;
        }

        public UltraTreeNode Add(string key, string text)
        {
            return Add(new UltraTreeNode(key, text));
        }

        public void AddRange(UltraTreeNode[] nodes)
        {
            foreach (var node in nodes)
            {
                Add(node);
            }
        }

        public void Insert(int index, UltraTreeNode node)
        {
            _nodes.Insert(index, node);
            Attached(node);
        }

        public void Remove(UltraTreeNode node)
        {
            _nodes.Remove(node);
        }

        public void RemoveAt(int index)
        {
            _nodes.RemoveAt(index);
        }

        public void Clear()
        {
            _nodes.Clear();
        }

        public bool Contains(UltraTreeNode node)
        {
            return _nodes.Contains(node);
        }

        public bool Exists(string key)
        {
            return this[key] != null;
        }

        public int IndexOf(UltraTreeNode node)
        {
            return _nodes.IndexOf(node);
        }

        public int IndexOf(string key)
        {
            return _nodes.IndexOfKey(key);
        }

        public IEnumerator<UltraTreeNode> GetEnumerator()
        {
            return _nodes.OfType<UltraTreeNode>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void Attached(UltraTreeNode node)
        {
            var tree = _tree ?? node.TreeView as UltraTree;
            if (tree != null && node.Override.NodeStyle == NodeStyle.CheckBox)
            {
                tree.CheckBoxes = true;
            }
        }
    }

    public class SelectedNodesCollection : List<UltraTreeNode>
    {
        public SelectedNodesCollection()
        {
        }

        public SelectedNodesCollection(IEnumerable<UltraTreeNode> nodes)
            : base(nodes)
        {
        }
    }

    public class UltraTreeNode : TreeNode
    {
        private TreeNodesCollection _nodes;

        public UltraTreeNode()
        {
            Override = new Override();
            LeftImages = new List<object>();
            Enabled = true;
            Visible = true;
        }

        public UltraTreeNode(string key)
            : this()
        {
            Key = key;
        }

        public UltraTreeNode(string key, string text)
            : this(key)
        {
            Text = text;
        }

        public string Key
        {
            get { return Name; }
            set { Name = value; }
        }

        public new TreeNodesCollection Nodes
        {
            get { return _nodes ?? (_nodes = new TreeNodesCollection(base.Nodes, null)); }
        }

        public new UltraTreeNode Parent
        {
            get { return base.Parent as UltraTreeNode; }
        }

        public bool HasNodes
        {
            get { return base.Nodes.Count > 0; }
        }

        public CheckState CheckedState
        {
            get { return Checked ? CheckState.Checked : CheckState.Unchecked; }
            set { Checked = value == CheckState.Checked; }
        }

        public bool Enabled { get; set; }

        /// <summary>Kept by the stand-in; a Windows Forms TreeView shows every node.</summary>
        public bool Visible { get; set; }

        public bool Expanded
        {
            get { return IsExpanded; }
            set
            {
                if (value)
                {
                    Expand();
                }
                else
                {
                    Collapse();
                }
            }
        }

        public bool Selected
        {
            get { return IsSelected; }
            set
            {
                if (value && TreeView != null)
                {
                    TreeView.SelectedNode = this;
                }
            }
        }

        public Override Override { get; private set; }

        /// <summary>Images or image-list keys shown left of the text; the first one is shown.</summary>
        public List<object> LeftImages { get; private set; }
    }

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(UltraTreeNode node)
        {
            TreeNode = node;
        }

        public UltraTreeNode TreeNode { get; private set; }
    }

    public class CancelableNodeEventArgs : CancelEventArgs
    {
        public CancelableNodeEventArgs(UltraTreeNode node)
        {
            TreeNode = node;
        }

        public UltraTreeNode TreeNode { get; private set; }
    }

    public class SelectEventArgs : EventArgs
    {
        public SelectEventArgs(SelectedNodesCollection newSelections)
        {
            NewSelections = newSelections;
        }

        public SelectedNodesCollection NewSelections { get; private set; }
    }

    public delegate void AfterNodeChangedEventHandler(object sender, NodeEventArgs e);

    public delegate void BeforeNodeChangedEventHandler(object sender, CancelableNodeEventArgs e);

    public delegate void AfterNodeSelectEventHandler(object sender, SelectEventArgs e);

    public class UltraTree : TreeView
    {
        private readonly TreeNodesCollection _nodes;

        public UltraTree()
        {
            _nodes = new TreeNodesCollection(base.Nodes, this);
            Override = new Override();
            Appearance = new Appearance();
            HideSelection = false;
        }

        public new event AfterNodeChangedEventHandler AfterCheck;

        public new event AfterNodeChangedEventHandler AfterCollapse;

        public new event AfterNodeChangedEventHandler AfterExpand;

        public new event BeforeNodeChangedEventHandler BeforeCollapse;

        public new event BeforeNodeChangedEventHandler BeforeExpand;

        public new event AfterNodeSelectEventHandler AfterSelect;

        public new TreeNodesCollection Nodes
        {
            get { return _nodes; }
        }

        public UltraTreeNode ActiveNode
        {
            get { return SelectedNode as UltraTreeNode; }
            set { SelectedNode = value; }
        }

        public SelectedNodesCollection SelectedNodes
        {
            get { return new SelectedNodesCollection(ActiveNode == null ? new UltraTreeNode[0] : new[] { ActiveNode }); }
        }

        public new UltraTreeNode TopNode
        {
            get { return base.TopNode as UltraTreeNode; }
            set { base.TopNode = value; }
        }

        public new Scrollbar Scrollable
        {
            get { return base.Scrollable ? Scrollbar.ShowIfNeeded : Scrollbar.None; }
            set { base.Scrollable = value != Scrollbar.None; }
        }

        public Override Override { get; set; }

        public new UIElementBorderStyle BorderStyle
        {
            get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? UIElementBorderStyle.None : UIElementBorderStyle.Solid; }
            set { base.BorderStyle = value == UIElementBorderStyle.None ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }

        public Appearance Appearance { get; set; }

        public ScrollBarLook ScrollBarLook { get; set; }

        public DefaultableBoolean AutoScrollHorizontal { get; set; }

        public DefaultableBoolean DrawsFocusRect { get; set; }

        public UltraTreeDisplayStyle DisplayStyle { get; set; }

        public Image ExpansionIndicatorImageCollapsed { get; set; }

        public Image ExpansionIndicatorImageExpanded { get; set; }

        public Size ExpansionIndicatorSize { get; set; }

        public Size LeftImagesSize { get; set; }

        public UltraTreeNode GetNodeFromPoint(Point point)
        {
            return GetNodeAt(point) as UltraTreeNode;
        }

        public UltraTreeNode GetNodeByKey(string key)
        {
            return base.Nodes.Find(key, true).OfType<UltraTreeNode>().FirstOrDefault();
        }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            base.OnAfterCheck(e);
            Raise(AfterCheck, e.Node);
        }

        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            base.OnAfterCollapse(e);
            Raise(AfterCollapse, e.Node);
        }

        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            base.OnAfterExpand(e);
            Raise(AfterExpand, e.Node);
        }

        protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            base.OnBeforeCollapse(e);
            e.Cancel = RaiseCancelable(BeforeCollapse, e.Node);
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            base.OnBeforeExpand(e);
            e.Cancel = RaiseCancelable(BeforeExpand, e.Node);
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            if (AfterSelect != null)
            {
                AfterSelect(this, new SelectEventArgs(SelectedNodes));
            }
        }

        private void Raise(AfterNodeChangedEventHandler handler, TreeNode node)
        {
            if (handler != null && node is UltraTreeNode)
            {
                handler(this, new NodeEventArgs((UltraTreeNode)node));
            }
        }

        private bool RaiseCancelable(BeforeNodeChangedEventHandler handler, TreeNode node)
        {
            if (handler == null || !(node is UltraTreeNode))
            {
                return false;
            }

            var args = new CancelableNodeEventArgs((UltraTreeNode)node);
            handler(this, args);
            return args.Cancel;
        }
    }
}
