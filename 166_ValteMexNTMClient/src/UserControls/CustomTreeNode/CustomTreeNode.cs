using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.UserControls.CustomTreeNode
{
    public partial class CustomTreeNode : UserControl
    {
        public bool ShowChildNodesCount { get; set; }
        public List<CustomTreeNodeItem> DataSource { get; set; }

        /// <summary>
        /// Fixed at construction; when false, RootText reads as empty whatever was assigned.
        /// </summary>
        public readonly bool HasRoot;
        private string _rootText;
        public string RootText
        {
            get
            {
                if (!HasRoot) return string.Empty;
                else return _rootText;
            }
            set { _rootText = value; }
        }


        /// <summary>
        /// Set only by the public constructor.
        /// </summary>
        public readonly int ConnectedToNodeId;

        public EventHandler<CustomTreeNodeEventArgs> EventDragAndDrop;

        protected CustomTreeNode()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the protected constructor so treeView exists before its image list and
        /// handlers are set.
        /// </summary>
        public CustomTreeNode(int connectedToNodeId, List<CustomTreeNodeItem> dataSource, bool hasRoot, bool showChildNodesCount = false) : this()
        {
            HasRoot = hasRoot;
            ShowChildNodesCount = showChildNodesCount;
            DataSource = dataSource;
            ConnectedToNodeId = connectedToNodeId;

            // Create image list for node icons
            treeView.ImageList = new ImageList();
            // Images are registered once, from the initial data source; items put in DataSource
            // later add no images.
            SetImageList(dataSource);

            // drag and drop related events
            treeView.ItemDrag += TreeView1ItemDrag;
            treeView.DragEnter += TreeView1DragEnter;
            treeView.DragOver += TreeView1DragOver;
            treeView.DragDrop += TreeViewDragDrop;
        }

        public void DataBind()
        {
            // With no data, the existing nodes and label are left as they are.
            if (DataSource == null)
            {
                return;
            }

            treeView.Nodes.Clear();

            // Counts only the direct children of each item; items with 2 and 3 nodes give
            // "Endpoints (5)".
            int totalChildCount = DataSource.Sum(i => i.Nodes.Count);

            toolStripLabel.Text = string.Format("Endpoints ({0})", totalChildCount);
            
            if (HasRoot)
            {
                // The root shows the total only when ShowChildNodesCount is set; each item always
                // shows its own count.
                TreeNode rootNode = treeView.Nodes.Add(ShowChildNodesCount ? string.Format("{0} ({1})", RootText, totalChildCount) : RootText);
                DataSource.ForEach(i =>
                {
                    i.Text = string.Format("{0} ({1})", i.Text, i.Nodes.Count);
                    rootNode.Nodes.Add(i);
                });
            }
            else
            {
                DataSource.ForEach(i =>
                {
                    i.Text = string.Format("{0} ({1})", i.Text, i.Nodes.Count);
                    treeView.Nodes.Add(i);
                });
            }
        }

        private void TreeViewDragDrop(object sender, DragEventArgs e)
        {
            EventHandler<CustomTreeNodeEventArgs> handler = EventDragAndDrop;
            if (handler != null)
            {
                // The args carry nothing about the dropped item or the target.
                EventDragAndDrop(this, new CustomTreeNodeEventArgs());
            }
        }

        /// <summary>
        /// There are two ways to start the drag-and-drop operation: the left button for a move (the MouseButtons.Left constant) and the right button for a copy (the MouseButtons.Right constant).
        /// For example, when the user presses the mouse's left button, the code begins the drag-and-drop operation with the DoDragDrop method
        /// using the node pressed by the user as the object of the operation.
        /// </summary>
        private void TreeView1ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Other mouse buttons start no drag.
            if (e.Button == MouseButtons.Left)
            {
                DoDragDrop(e.Item, DragDropEffects.Move);
            }
            else if (e.Button == MouseButtons.Right)
            {
                DoDragDrop(e.Item, DragDropEffects.Copy);
            }
        }

        /// <summary>
        /// The e.effects parameter is set to DragDropEffects.Move to accept the dragging node for the move operation.
        /// </summary>
        private void TreeView1DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }


        private void TreeView1DragOver(object sender, DragEventArgs e)
        {
        }

        private void SetImageList(IEnumerable nodes)
        {
            foreach (var node in nodes.Cast<CustomTreeNodeItem>())
            {
                // Items whose Icon is the default pair get no image entry, but their children are
                // still visited.
                if (!node.Icon.Equals(default(KeyValuePair<string, Image>)))
                {
                    // The first image added for a key wins; later items with the same key reuse
                    // it.
                    if (!treeView.ImageList.Images.ContainsKey(node.Icon.Key))
                    {
                        treeView.ImageList.Images.Add(node.Icon.Key, node.Icon.Value);
                    }
                }
                if (node.Nodes.Count > 0)
                {
                    SetImageList(node.Nodes);
                }
            }
        }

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
    }
}
