/*
 * A WinForms control that sits inside a Nevron diagram shape and lists endpoints in a two-level
 * tree: one group item per node role, with endpoint nodes under it. The data constructor stores
 * the group list in DataSource and calls DataBind, which fills the tree and the header count.
 * During drag and drop, GetNodesToDrag records the dragged tree nodes in NodesForRemoving and
 * hands back UpdateData, which removes those nodes after the drop, drops emptied groups and
 * rewrites the counts. AddNode, RemoveNode and RemoveNodeById change DataSource and the tree
 * together and then call UpdateData. Focus, selection and context-menu actions go out through
 * public handler fields or start external tools through ToolsStarter.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Nevron.Diagram;
using Nevron.GraphicsCore;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.IconsLayout;
using ValteMex.NTM.Client.NevronForm.DragAndDrop;
using ValteMex.NTM.Client.NevronForm.DragAndDrop.Interfaces;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.Tools;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.Common.Helpers;
using System.Collections.Generic;

namespace ValteMex.NTM.Client.UserControls.MapEndPoint
{
    /// <summary>
    /// The control is its own drag source: GetSourceControl returns this, and GetNodeControls
    /// exposes only the tree as the control that drags start from.
    /// </summary>
    public sealed class MapEndPoint : UserControl, INodeDragAndDropControl, IDragAndDropSourceControl
    {
        /// <summary>
        /// These are the default bounds for the parameterless constructor: 400 wide and 155 high,
        /// which is the 25-pixel tool strip plus the 130-pixel tree set in InitializeComponent.
        /// </summary>
        public static readonly NRectangleF DefaultControlSize = new NRectangleF(0, 0, 400, 155);

        /// <summary>
        /// The diagram shape that hosts this control. It is created once in the constructor, and it
        /// is passed as Shape in the focus and delete event args so handlers can find the control
        /// on the diagram.
        /// </summary>
        private NWinFormControlHostShape _nevronWrapper;

        public EndPointData EndPointData { get; set; }
        /// <summary>
        /// Only the data constructor sets this, so an instance built with the parameterless
        /// constructor leaves it null.
        /// </summary>
        public readonly NodeData ConnectedToNode;
        /// <summary>
        /// Holds the tree nodes picked by the last GetNodesToDrag, for UpdateData to remove.
        /// AddNode, RemoveNode and RemoveNodeById clear it before they call UpdateData, so in their
        /// case UpdateData only refreshes the texts.
        /// </summary>
        public readonly List<UltraTreeNode> NodesForRemoving;

        /// <summary>
        /// These are public delegate fields, not events. Each one is checked for null before it is
        /// invoked, so leaving a field unset simply turns that notification off.
        /// </summary>
        public EventHandler<MapEndPointEventArgs> OnMapEndPointGotFocus;
        public EventHandler<MapEndPointEventArgs> OnMapEndPointLostFocus;
        public EventHandler<MapEndPointEventArgs> OnNodePropertiesClick;
        public EventHandler<MapEndPointEventArgs> OnNodePropertiesClear;
        public EventHandler<MapEndPointEventArgs> OnNodeDelete;
        public EventHandler<MapEndPointEventArgs> OnNodeSelected;
        public bool ShowChildNodesCount { get; set; }
        public List<MapEndPointNodeItem> DataSource { get; set; }
        public NWinFormControlHostShape GetControlInNevronWrapper
        {
            get { return this._nevronWrapper; }
        }
        public bool HasNodes
        {
            get { return this.ultraTree.Nodes.Count > 0; }
        }
        /// <summary>
        /// True only for exactly one group holding exactly one child. For example, one role group
        /// with two endpoints gives false, and two groups with one endpoint each also give false.
        /// </summary>
        public bool HasOnlyOneNode
        {
            get { return this.ultraTree.Nodes.Count == 1 && this.ultraTree.Nodes[0].Nodes.Count == 1; }
        }

        /// <summary>
        /// Passed on to ToolsStarter for the tools started with credentials and for custom tools.
        /// </summary>
        public readonly string MapPath;

        private IContainer components;
        private ToolStrip toolStrip;
        private ToolStripLabel toolStripLabel;
        internal UltraTree ultraTree;
        private ContextMenuStrip nodeContextMenuStrip;
        private ToolStripMenuItem nodePropertiesToolStripMenuItem;
        private ToolStripMenuItem integrationWithEngineersToolsetToolStripMenuItem;
        private ToolStripMenuItem integrationWithWindowsToolsToolStripMenuItem;
        private ToolStripMenuItem integrationWithCustomToolsToolStripMenuItem;
        private ToolStripMenuItem deleteNodeToolStripMenuItem;
        private ToolStripMenuItem traceRouteToolStripMenuItem;
        private ToolStripMenuItem enhancedPingToolStripMenuItem;
        private ToolStripMenuItem lookupHostnameToolStripMenuItem;
        private ToolStripMenuItem lookupIPAddressToolStripMenuItem;
        private ToolStripMenuItem cPUGaugeToolStripMenuItem;
        private ToolStripMenuItem switchportMapperToolStripMenuItem;
        private ToolStripMenuItem learnMoreAboutIntegrationToolStripMenuItem;
        private ToolStripMenuItem remoteDesktopToolStripMenuItem;
        private ToolStripMenuItem traceRouteToolStripMenuItem1;
        private ToolStripMenuItem pingToolStripMenuItem;
        private ToolStripMenuItem telnetToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator1;

        public MapEndPoint()
            : this(DefaultControlSize)
        {
        }

        /// <summary>
        /// The shape wrapper is created only after the size is set. The custom-tool submenu is
        /// filled here once; it is reloaded later on hover if needed.
        /// </summary>
        private MapEndPoint(NRectangleF bounds)
        {
            InitializeComponent();

            AllowDrop = true;
            // Clamps the size to at least 175 by 75. For example, bounds of 100 by 200 give a
            // control of 175 by 200.
            bounds.Width = Math.Max(bounds.Width, 175f);
            bounds.Height = Math.Max(bounds.Height, 75f);
            Width = (int)bounds.Width;
            Height = (int)bounds.Height;

            this._nevronWrapper = new NWinFormControlHostShape(this);
            NodesForRemoving = new List<UltraTreeNode>();
            this.ultraTree.MouseUp += UtNodeTreeMouseUp;
            this.ultraTree.GotFocus += UltraTreeGotFocus;
            this.ultraTree.LostFocus += UltraTreeLostFocus;
            this.ultraTree.AfterSelect += UltraTreeAfterSelect;
            this.toolStrip.Click += OnToolStripClick;
            this.toolStripLabel.Click += OnToolStripClick;

            ToolsStarter.LoadCustomTools(
                this.integrationWithCustomToolsToolStripMenuItem,
                OnToolClick);
        }

        
        /// <summary>
        /// Runs the private constructor first, so the tree and the wrapper already exist when
        /// DataBind runs. connectedToNode and its DiscoveryResult must be non-null, because the
        /// node ID names the shape.
        /// </summary>
        public MapEndPoint(NodeData connectedToNode, List<MapEndPointNodeItem> dataSource, string mapPath, 
            NRectangleF bounds, bool showChildNodesCount = false) : this(bounds)
        {
            ShowChildNodesCount = showChildNodesCount;
            DataSource = dataSource;
            ConnectedToNode = connectedToNode;
            // The invariant culture gives plain digits whatever the user's locale. For example,
            // node ID 42 names the shape "42".
            this._nevronWrapper.Name = connectedToNode.DiscoveryResult.NodeID.ToString(CultureInfo.InvariantCulture);
            MapPath = mapPath;
            DataBind();
        }

        public IDragAndDropSourceControl GetSourceControl()
        {
            return this;
        }

        public List<Control> GetNodeControls()
        {
            return new List<Control> {this.ultraTree};
        }

        /// <summary>
        /// Refuses a drag when the source is not the tree, when no node is active, or when the
        /// active node is a role group (its Tag holds a NodeRole) that has no children.
        /// IsNotNodePresentOnMap returns true for every node, so any active node that passes this
        /// first test lets the drag start.
        /// </summary>
        public bool CanDragAndDropStarted(object sourceControl)
        {
            var node = sourceControl as UltraTree;
            if (node == null || node.ActiveNode == null || 
                (node.ActiveNode.Tag is NodeRole? && !node.ActiveNode.HasNodes))
            {
                return false;
            }

            if (IsNotNodePresentOnMap(node.ActiveNode))
            {
                return true;
            }

            return NodeTreeHelper.FindAtLeastOneLeafNodeInTree(node.ActiveNode.Nodes, IsNotNodePresentOnMap);
        }

        /// <summary>
        /// Returns an empty but non-null list when the tree has no active node or no selection. A
        /// selected endpoint is added directly. A selected group adds its leaf nodes, skipping any
        /// whose Id is already in the list. Each added node is also queued in NodesForRemoving, and
        /// UpdateData is set to run after the drop so the dragged nodes leave this tree.
        /// </summary>
        public NodesForDragDrop GetNodesToDrag(object sourceControl)
        {
            NodesForRemoving.Clear();
            var node = sourceControl as UltraTree;
            var dragNodes = new NodesForDragDrop(this) {NodeData = new List<NodeData>()};
            if (node == null || node.ActiveNode == null ||
               node.SelectedNodes.Count == 0)
            {
                return dragNodes;
            }

            foreach (var selectedNode in node.SelectedNodes)
            {
                var nodeData = selectedNode.Tag as NodeData;
                if (nodeData != null)
                {
                    dragNodes.NodeData.Add(nodeData);
                    NodesForRemoving.Add(selectedNode);
                }
                else
                {
                    foreach (var treeNode in FindAllLeafNodesInTree(selectedNode.Nodes, IsNotNodePresentOnMap))
                    {
                        // The cast assumes every leaf under a group carries a NodeData tag. The Id
                        // check keeps an endpoint from being added twice when several selected
                        // groups reach it.
                        if (!dragNodes.NodeData.Any(x => x.Id == ((NodeData)treeNode.Tag).Id))
                        {
                            dragNodes.NodeData.Add(treeNode.Tag as NodeData);
                            NodesForRemoving.Add(treeNode);
                        }
                    }
                }
            }
            dragNodes.ActionAfterDragDrop = UpdateData;
            return dragNodes;
        }

        public void ProcessDraggedNodes(NodesForDragDrop dragAndDropInfo)
        {
        }

        /// <summary>
        /// Accepts every node, so the leaf searches that use it as a filter return all leaves.
        /// </summary>
        private bool IsNotNodePresentOnMap(UltraTreeNode treeNode)
        {
            return true;
        }

        /// <summary>
        /// Walks the tree depth-first and collects the leaves that the predicate accepts. A null
        /// predicate gives an empty list. For a group holding A and B, where B has children C and
        /// D, the result is A, C, D in that order.
        /// </summary>
        private IEnumerable<UltraTreeNode> FindAllLeafNodesInTree(TreeNodesCollection nodes,
            FindTreeNodeDelegate findNodeMethod)
        {
            var toReturn = new List<UltraTreeNode>();

            if (findNodeMethod == null)
            {
                return toReturn;
            }

            foreach (var node in nodes)
            {
                if (!node.HasNodes
                    && findNodeMethod(node))
                {
                    toReturn.Add(node);
                }
                else
                {
                    toReturn.AddRange(FindAllLeafNodesInTree(node.Nodes, findNodeMethod));
                }
            }
            return toReturn;
        }

        /// <summary>
        /// A right-click on an endpoint selects it, stores it in the menu's Tag for the menu
        /// handlers and opens the menu at the cursor. A right-click on a group only selects it, and
        /// no menu appears.
        /// </summary>
        private void UtNodeTreeMouseUp(object sender, MouseEventArgs e)
        {
            var tree = sender as UltraTree;
            if (tree != null)
            {
                var node = tree.GetNodeFromPoint(e.Location);
                if (node != null && node.Tag != null && 
                    node.Tag is NodeData && e.Button == MouseButtons.Right)
                {
                    node.Selected = true;
                    this.nodeContextMenuStrip.Tag = node;
                    nodeContextMenuStrip.Show(PointToScreen(e.Location));
                    return;
                }
                    
                if (node != null && e.Button == MouseButtons.Right)
                {
                    node.Selected = true;
                }
            }
        }

        private void UltraTreeLostFocus(object sender, EventArgs e)
        {
            if (OnMapEndPointLostFocus != null)
            {
                OnMapEndPointLostFocus.Invoke(this.ultraTree, new MapEndPointEventArgs
                {
                    Shape = this._nevronWrapper,
                    MapEndPoint = this,
                });
            }
        }

        /// <summary>
        /// Refreshes the properties panel for the active node before telling listeners about the
        /// focus. A group as the active node sends the clear notification, because its Tag is not
        /// NodeData.
        /// </summary>
        private void UltraTreeGotFocus(object sender, EventArgs e)
        {
            if (ultraTree.ActiveNode != null)
            {
                UpdateNodeProperies(ultraTree.ActiveNode.Tag as NodeData);
            }

            if (OnMapEndPointGotFocus != null)
            {
                OnMapEndPointGotFocus.Invoke(this.ultraTree, new MapEndPointEventArgs
                {
                    Shape = this._nevronWrapper,
                    MapEndPoint = this,
                });
            }
        }

        /// <summary>
        /// Sends a TAB key to move keyboard focus, then reports the focus with the tool strip as
        /// the sender. Nothing happens unless a got-focus handler is set.
        /// </summary>
        private void OnToolStripClick(object sender, EventArgs e)
        {
            if (OnMapEndPointGotFocus != null)
            {
                SendKeys.Send("{TAB}");
                OnMapEndPointGotFocus.Invoke(this.toolStrip, new MapEndPointEventArgs
                {
                    Shape = _nevronWrapper,
                    MapEndPoint = this,
                });
            }
        }

        /// <summary>
        /// Does nothing when DataSource is null, so the tree keeps its old content. The header
        /// shows the total number of endpoints across all groups: groups with 3 and 2 endpoints
        /// give 5. Each group's text shows its own name and count before the group is added to the
        /// tree.
        /// </summary>
        private void DataBind()
        {
            if (DataSource == null)
                return;

            this.ultraTree.Nodes.Clear();

            var count = this.DataSource.Sum(i => i.Nodes.Count);
            toolStripLabel.Text = string.Format(Properties.Resources.LSGUICODE_MD0_41, count);

            this.DataSource.ForEach(i =>
            {
                i.Text = string.Format(Properties.Resources.LSGUICODE_MD0_42,
                        i.NodeName, i.Nodes.Count);
                this.ultraTree.Nodes.Add(i);
            });
        }

        /// <summary>
        /// Every node in NodesForRemoving must have a parent, because the parent is checked for
        /// remaining children. A group left empty is removed from both DataSource and the tree. For
        /// example, dragging 1 of 2 nodes out of a group changes its count to 1, and dragging both
        /// removes the group.
        /// </summary>
        private void UpdateData()
        {
            foreach (var node in this.NodesForRemoving)
            {
                UltraTreeNode parent = node.Parent;
                node.Remove();
                if (!parent.HasNodes)
                {
                    DataSource.Remove(parent as MapEndPointNodeItem);
                    parent.Remove();
                }
            }

            // The counts are worked out again from DataSource after the removals, so the header
            // and group texts match what is left.
            var count = DataSource.Sum(i => i.Nodes.Count);
            toolStripLabel.Text = string.Format(Properties.Resources.LSGUICODE_MD0_41,
                       count);


            this.DataSource.ForEach(i =>
            {
                i.Text = string.Format(Properties.Resources.LSGUICODE_MD0_42, i.NodeName, i.Nodes.Count);
            });
            this.ultraTree.Refresh();

            // Clearing the list stops a later UpdateData call from trying to remove the same nodes
            // again.
            NodesForRemoving.Clear();
        }

        /// <summary>
        /// Looks for the group by its role. If none exists, it creates one with the localized role
        /// name and the role icon, and adds it to both the tree and DataSource so the two stay in
        /// step. The new node goes under the group, and UpdateData, with an empty removal list,
        /// then only rewrites the counts.
        /// </summary>
        public void AddNode(UltraTreeNode node, NodeRole role)
        {
            // The Tag check matches a group only when its Tag holds a boxed NodeRole equal to the
            // requested role.
            var parent =
                DataSource.FirstOrDefault(
                    i => i.Tag != null && i.Tag is NodeRole? && (NodeRole)i.Tag == role);
            if (parent == null)
            {
                var text = I18nHelper.GetEnumText(role, Resources.ResourceManager);
                parent = new MapEndPointNodeItem(role)
                {
                    Icon = new KeyValuePair<string, Image>(
                            text,
                            IconManager.Instance.GetIcon(role)),
                    NodeName = text
                };
                ultraTree.Nodes.Add(parent);

                DataSource.Add(parent);
            }
            parent.Nodes.Add(node);
            NodesForRemoving.Clear();
            UpdateData();
        }

        /// <summary>
        /// Returns quietly when no group exists for the role. Only the first child with the same Id
        /// is removed, and the loop stops right after Remove instead of going on through the
        /// changed collection.
        /// </summary>
        public void RemoveNode(NodeData nodeData, NodeRole role)
        {
            var parent =
                DataSource.FirstOrDefault(
                    i => i.Tag != null && i.Tag is NodeRole? && (NodeRole)i.Tag == role);
            if (parent == null)
            {
                return;
            }

            foreach (var node in parent.Nodes)
            {
                var tag = node.Tag as NodeData;
                if (tag != null && tag.Id == nodeData.Id)
                {
                    node.Remove();
                    break;
                }
            }
            if (!parent.HasNodes)
            {
                DataSource.Remove(parent);
                parent.Remove();
            }

            NodesForRemoving.Clear();
            UpdateData();
        }

        /// <summary>
        /// Each group keeps its text key and gets a new image for its role. Every item in
        /// DataSource must carry a NodeRole Tag, because role.Value is read without a check.
        /// </summary>
        public void UpdateIcons()
        {
            foreach (var item in DataSource)
            {
                var role = (NodeRole?)item.Tag;
                item.Icon = new KeyValuePair<string, Image>(item.Icon.Key, IconManager.Instance.GetIcon(role.Value));
            }
            ultraTree.Refresh();
        }

        /// <summary>
        /// Swaps in a new group list and rebuilds the tree. A null list is stored, but the tree
        /// keeps its current nodes because DataBind returns at once.
        /// </summary>
        public void RecreateNodes(List<MapEndPointNodeItem> dataSource)
        {
            DataSource = dataSource;
            DataBind();
        }

        /// <summary>
        /// Searches every group for the first endpoint with this Id and leaves both loops after
        /// removing it. When no endpoint matches, parent stays null and only the texts are
        /// refreshed.
        /// </summary>
        public void RemoveNodeById(int id)
        {
            MapEndPointNodeItem parent = null;
            bool isFound = false;
            foreach (var node in DataSource)
            {
                foreach (var nn in node.Nodes)
                {
                    var tag = nn.Tag as NodeData;
                    if (tag != null && tag.Id == id)
                    {
                        parent = nn.Parent as MapEndPointNodeItem;
                        nn.Remove();
                        isFound = true;
                        break;
                    }
                }
                if (isFound)
                    break;
            }
            
            if (parent != null && !parent.HasNodes)
            {
                DataSource.Remove(parent);
                parent.Remove();
            }

            NodesForRemoving.Clear();
            UpdateData();
        }

        /// <summary>
        /// Renaming does not change any counts, so a repaint is enough and UpdateData is not
        /// called. Nothing changes when the role group or the Id is not found.
        /// </summary>
        public void UpdateNode(NodeData nodeData, NodeRole role, string newText)
        {
            var parent =
                DataSource.FirstOrDefault(
                    i => i.Tag != null && i.Tag is NodeRole? && (NodeRole)i.Tag == role);
            if (parent == null)
            {
                return;
            }

            foreach (var node in parent.Nodes)
            {
                var tag = node.Tag as NodeData;
                if (tag != null && tag.Id == nodeData.Id)
                {
                    node.Text = newText;
                    break;
                }
            }
            this.ultraTree.Refresh();
            this.Invalidate();
        }

        /// <summary>
        /// A top-level item with a NodeData tag is added directly. For a group, its leaves with
        /// NodeData tags are added, skipping any Id already in the result, so an endpoint is listed
        /// once even when several groups reach it.
        /// </summary>
        public List<NodeData> GetEndPointsData()
        {
            var result = new List<NodeData>();
            foreach (var node in ultraTree.Nodes)
            {
                var nodeData = node.Tag as NodeData;
                if (nodeData != null)
                {
                    result.Add(nodeData);
                }
                else
                {
                    foreach (var treeNode in FindAllLeafNodesInTree(node.Nodes, IsNotNodePresentOnMap))
                    {
                        var treeNodeData = treeNode.Tag as NodeData;
                        if (treeNodeData != null && result.All(x => x.Id != treeNodeData.Id))
                        {
                            result.Add(treeNode.Tag as NodeData);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// PerformClick raises the label's Click, which is wired to OnToolStripClick, so focus
        /// moves away from the tree through the TAB key and the got-focus notification runs.
        /// </summary>
        public void TryResetFocusBeforeDelete()
        {
            this.toolStripLabel.PerformClick();
        }

        private delegate bool FindTreeNodeDelegate(UltraTreeNode node);

        /// <summary>
        /// Uses the node saved in the menu's Tag by the last right-click. These event args set
        /// Shape and Node but leave MapEndPoint unset.
        /// </summary>
        private void DeleteNodeToolStripMenuItemClick(object sender, EventArgs e)
        {
            var node = this.nodeContextMenuStrip.Tag as UltraTreeNode;
            if (OnNodeDelete != null && node != null)
            {
                OnNodeDelete.Invoke(this, new MapEndPointEventArgs
                {
                    Shape = _nevronWrapper,
                    Node = node.Tag as NodeData
                });
            }
        }

        private void NodePropertiesToolStripMenuItemClick(object sender, EventArgs e)
        {
            var node = this.nodeContextMenuStrip.Tag as UltraTreeNode;
            DisplayNodeProperties(node);
        }

        /// <summary>
        /// Only endpoints raise the properties event. A group, or a null node from a double-click
        /// on empty space, does nothing.
        /// </summary>
        private void DisplayNodeProperties(UltraTreeNode node)
        {
            if (OnNodePropertiesClick != null && node != null)
            {
                var nodeData = node.Tag as NodeData;
                if (nodeData == null)
                    return;
                OnNodePropertiesClick.Invoke(this, new MapEndPointEventArgs
                {
                    MapEndPoint = this,
                    Node = nodeData
                });
            }
        }

        /// <summary>
        /// Only a single new selection updates the properties panel. A selection of several nodes
        /// leaves the panel as it was.
        /// </summary>
        private void UltraTreeAfterSelect(object sender, SelectEventArgs e)
        {
            if (e.NewSelections.Count != 1)
                return;

            var nodeData = e.NewSelections[0].Tag as NodeData;
            UpdateNodeProperies(nodeData);
        }

        /// <summary>
        /// A null node sends the clear notification with null args, so clear handlers must not read
        /// the args. Any other node sends the selected notification.
        /// </summary>
        private void UpdateNodeProperies(NodeData nodeData)
        {
            if (nodeData == null)
            {
                if (OnNodePropertiesClear != null)
                {
                    OnNodePropertiesClear.Invoke(this, null);
                }
                return;
            }

            {
                if (OnNodeSelected != null)
                {
                    OnNodeSelected.Invoke(this, new MapEndPointEventArgs
                    {
                        MapEndPoint = this,
                        Node = nodeData
                    });
                }
            }
        }

        /// <summary>
        /// Scales the font from a base of 10 points and the icons from 16 pixels. For example, 1.5
        /// gives 15-point text and 24-pixel icons. The coefficient must be positive, because Font
        /// does not accept a size of zero or less.
        /// </summary>
        public void ZoomControl(double coefficient)
        {
            var size = 10 * (float)coefficient;
            this.ultraTree.Font = new Font(this.ultraTree.Font.FontFamily, size);
            var iconSize = (int)(16 * coefficient);
            this.ultraTree.LeftImagesSize = new Size(iconSize, iconSize);
        }

        public void Highlight()
        {
            this.toolStrip.BackColor = Color.Moccasin;
        }

        public void Unhighlight()
        {
            // WhiteSmoke is the color set in InitializeComponent, so this brings back the starting
            // look.
            this.toolStrip.BackColor = Color.WhiteSmoke;
        }

        private void TraceRouteToolStripMenuItemClick(object sender, EventArgs e)
        {
            ToolsStarter.StartTool(ultraTree, ToolsStarter.KnownTools.ToolsetTraceRoute);
        }

        /// <summary>
        /// Reads the first selected node, so a selection must exist; a right-click on an endpoint
        /// makes one before the menu opens. IP and Hostname are added only for a
        /// DiscoveredNodeEntry that has an address, and Hostname falls back to the IP text when the
        /// host name is empty.
        /// </summary>
        private void EnhancedPingToolStripMenuItemClick(object sender, EventArgs e)
        {
            var parameters = new Dictionary<string, string>()
            {
                { "Tool", ToolsStarter.KnownTools.ToolsetPing.ToString() }
            };
            var ntmNode = ultraTree.SelectedNodes[0].Tag as DiscoveredNodeEntry;
            if (ntmNode != null && ntmNode.IPAddress != null)
            {
                parameters.Add("IP", ntmNode.IPAddress.ToString());
                parameters.Add("Hostname", string.IsNullOrEmpty(ntmNode.HostName) ? ntmNode.IPAddress.ToString() : ntmNode.HostName);
            }
            ToolsStarter.StartTool(parameters);
        }

        private void LookupHostnameToolStripMenuItemClick(object sender, EventArgs e)
        {
            ToolsStarter.StartTool(ultraTree, ToolsStarter.KnownTools.ToolsetLookupHostname);
        }

        private void LookupIpAddressToolStripMenuItemClick(object sender, EventArgs e)
        {
            ToolsStarter.StartTool(ultraTree, ToolsStarter.KnownTools.ToolsetLookupIp);
        }

        private void CPuGaugeToolStripMenuItemClick(object sender, EventArgs e)
        {
            StartToolWithCreds(ToolsStarter.KnownTools.ToolsetCpu);
        }

        private void SwitchportMapperToolStripMenuItemClick(object sender, EventArgs e)
        {
            StartToolWithCreds(ToolsStarter.KnownTools.ToolsetSwitchPortMapper);
        }

        /// <summary>
        /// Passes the entry and MapPath to ToolsStarter. Nothing starts when the selected tag is
        /// not a DiscoveredNodeEntry.
        /// </summary>
        private void StartToolWithCreds(ToolsStarter.KnownTools tool)
        {
            var ntmNode = ultraTree.SelectedNodes[0].Tag as DiscoveredNodeEntry;
            if (ntmNode != null)
            {
                ToolsStarter.StartTool(ntmNode, tool, MapPath);
            }
        }

        private void LearnMoreAboutIntegrationToolStripMenuItemClick(object sender, EventArgs e)
        {
            // Process.Start passes the resource string to the shell, which opens it with its
            // registered handler.
            System.Diagnostics.Process.Start(Resources.LSGUICODE_PR_9);
        }

        private void RemoteDesktopToolStripMenuItemClick(object sender, EventArgs e)
        {
            ToolsStarter.StartTool(ultraTree, ToolsStarter.KnownTools.WindowsRdp);
        }

        private void TraceRouteToolStripMenuItem1Click(object sender, EventArgs e)
        {
            ToolsStarter.StartTool(ultraTree, ToolsStarter.KnownTools.WindowsTraceRoute);
        }

        private void PingToolStripMenuItemClick(object sender, EventArgs e)
        {
            ToolsStarter.StartTool(ultraTree, ToolsStarter.KnownTools.WindowsPing);
        }

        private void TelnetToolStripMenuItemClick(object sender, EventArgs e)
        {
            ToolsStarter.StartTool(ultraTree, ToolsStarter.KnownTools.WindowsTelnet);
        }

        /// <summary>
        /// On hover, reloads the custom-tool submenu when it has items and its first item is
        /// hidden.
        /// </summary>
        private void IntegrationWithCustomToolsToolStripMenuItemMouseEnter(object sender, EventArgs e)
        {
            if (integrationWithCustomToolsToolStripMenuItem.HasDropDownItems &&
                !integrationWithCustomToolsToolStripMenuItem.DropDownItems[0].Visible)
            {
                ToolsStarter.LoadCustomTools(
                    integrationWithCustomToolsToolStripMenuItem, OnToolClick);
            }
        }

        /// <summary>
        /// The entry may be null when the selected tag is not a DiscoveredNodeEntry. It is passed
        /// on to StartCustomTool as it is.
        /// </summary>
        private void OnToolClick(CustomToolDefinition customTool)
        {
            var ntmNode = ultraTree.SelectedNodes[0].Tag as DiscoveredNodeEntry;
            ToolsStarter.StartCustomTool(customTool, ntmNode, MapPath);
        }

        /// <summary>
        /// Draws the bottom, left and right edges of the tree. ToolStripPaint draws the top, left
        /// and right edges of the strip, so together they frame the control with no line between
        /// the two parts.
        /// </summary>
        private void UltraTreePaint(object sender, PaintEventArgs e)
        {
            var pen = new Pen(Color.DarkGray, 2);
            e.Graphics.DrawLine(pen, 1, this.ultraTree.Height - 1, this.ultraTree.Width - 1, this.ultraTree.Height - 1);
            e.Graphics.DrawLine(pen, 1, 1, 1, this.ultraTree.Height - 1);
            e.Graphics.DrawLine(pen, this.ultraTree.Width - 1, 1, this.ultraTree.Width - 1, this.ultraTree.Height - 1);
        }

        private void ToolStripPaint(object sender, PaintEventArgs e)
        {
            var pen = new Pen(Color.DarkGray, 2);
            e.Graphics.DrawLine(pen, 1, 1, this.toolStrip.Width - 1, 1);
            e.Graphics.DrawLine(pen, 1, 1, 1, this.toolStrip.Height - 1);
            e.Graphics.DrawLine(pen, this.toolStrip.Width - 1, 1, this.toolStrip.Width - 1, this.toolStrip.Height - 1);
        }

        public bool IsEmpty()
        {
            return ultraTree.Nodes.Count == 0;
        }

        private void UltraTreeDoubleClick(object sender, EventArgs e)
        {
            DisplayNodeProperties(ultraTree.ActiveNode);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a tool strip fixed at 25 pixels high above a tree that fills the rest. The tree
        /// is added to Controls before the tool strip, so the Fill dock uses the space left after
        /// the strip takes the top. The paint, double-click and menu handlers are wired here, and
        /// the focus and selection handlers are wired in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.toolStrip = new ToolStrip();
            this.toolStripLabel = new ToolStripLabel();
            this.ultraTree = new UltraTree();
            this.nodeContextMenuStrip = new ContextMenuStrip(this.components);
            this.nodePropertiesToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.integrationWithEngineersToolsetToolStripMenuItem = new ToolStripMenuItem();
            this.traceRouteToolStripMenuItem = new ToolStripMenuItem();
            this.enhancedPingToolStripMenuItem = new ToolStripMenuItem();
            this.lookupHostnameToolStripMenuItem = new ToolStripMenuItem();
            this.lookupIPAddressToolStripMenuItem = new ToolStripMenuItem();
            this.cPUGaugeToolStripMenuItem = new ToolStripMenuItem();
            this.switchportMapperToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.learnMoreAboutIntegrationToolStripMenuItem = new ToolStripMenuItem();
            this.integrationWithWindowsToolsToolStripMenuItem = new ToolStripMenuItem();
            this.remoteDesktopToolStripMenuItem = new ToolStripMenuItem();
            this.traceRouteToolStripMenuItem1 = new ToolStripMenuItem();
            this.pingToolStripMenuItem = new ToolStripMenuItem();
            this.telnetToolStripMenuItem = new ToolStripMenuItem();
            this.integrationWithCustomToolsToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.deleteNodeToolStripMenuItem = new ToolStripMenuItem();
            this.toolStrip.SuspendLayout();
            ((ISupportInitialize)this.ultraTree).BeginInit();
            this.nodeContextMenuStrip.SuspendLayout();
            this.SuspendLayout();

            this.toolStrip.BackColor = Color.WhiteSmoke;
            this.toolStrip.Items.AddRange(new ToolStripItem[] { this.toolStripLabel });
            this.toolStrip.Location = new Point(0, 0);
            this.toolStrip.MaximumSize = new Size(0, 25);
            this.toolStrip.MinimumSize = new Size(0, 25);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new Size(400, 25);
            this.toolStrip.TabIndex = 1;
            this.toolStrip.Text = "toolStrip1";
            this.toolStrip.Paint += ToolStripPaint;

            this.toolStripLabel.Font = new Font("Segoe UI", 10f);
            this.toolStripLabel.Name = "toolStripLabel";
            this.toolStripLabel.Size = new Size(70, 22);
            this.toolStripLabel.Text = "Endpoints";

            this.ultraTree.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ultraTree.Dock = DockStyle.Fill;
            this.ultraTree.ExpansionIndicatorImageCollapsed = Resources.ExpandButton;
            this.ultraTree.ExpansionIndicatorImageExpanded = Resources.CollapseButton;
            this.ultraTree.Font = new Font("Consolas", 10f);
            this.ultraTree.Location = new Point(0, 25);
            this.ultraTree.Name = "ultraTree";
            this.ultraTree.Size = new Size(400, 130);
            this.ultraTree.TabIndex = 2;
            this.ultraTree.Paint += UltraTreePaint;
            this.ultraTree.DoubleClick += UltraTreeDoubleClick;

            this.nodeContextMenuStrip.Items.AddRange(new ToolStripItem[]
            {
                this.nodePropertiesToolStripMenuItem,
                this.toolStripSeparator2,
                this.integrationWithEngineersToolsetToolStripMenuItem,
                this.integrationWithWindowsToolsToolStripMenuItem,
                this.integrationWithCustomToolsToolStripMenuItem,
                this.toolStripSeparator1,
                this.deleteNodeToolStripMenuItem
            });
            this.nodeContextMenuStrip.Name = "nodeContextMenuStrip";
            this.nodeContextMenuStrip.Size = new Size(258, 126);

            this.nodePropertiesToolStripMenuItem.Name = "nodePropertiesToolStripMenuItem";
            this.nodePropertiesToolStripMenuItem.Size = new Size(257, 22);
            this.nodePropertiesToolStripMenuItem.Text = "Node Properties";
            this.nodePropertiesToolStripMenuItem.Click += NodePropertiesToolStripMenuItemClick;

            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(254, 6);

            this.integrationWithEngineersToolsetToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
            {
                this.traceRouteToolStripMenuItem,
                this.enhancedPingToolStripMenuItem,
                this.lookupHostnameToolStripMenuItem,
                this.lookupIPAddressToolStripMenuItem,
                this.cPUGaugeToolStripMenuItem,
                this.switchportMapperToolStripMenuItem,
                this.toolStripSeparator3,
                this.learnMoreAboutIntegrationToolStripMenuItem
            });
            this.integrationWithEngineersToolsetToolStripMenuItem.Name = "integrationWithEngineersToolsetToolStripMenuItem";
            this.integrationWithEngineersToolsetToolStripMenuItem.Size = new Size(257, 22);
            this.integrationWithEngineersToolsetToolStripMenuItem.Text = "Integration with Engineer's Toolset";

            this.traceRouteToolStripMenuItem.Name = "traceRouteToolStripMenuItem";
            this.traceRouteToolStripMenuItem.Size = new Size(229, 22);
            this.traceRouteToolStripMenuItem.Text = "TraceRoute";
            this.traceRouteToolStripMenuItem.Click += TraceRouteToolStripMenuItemClick;

            this.enhancedPingToolStripMenuItem.Name = "enhancedPingToolStripMenuItem";
            this.enhancedPingToolStripMenuItem.Size = new Size(229, 22);
            this.enhancedPingToolStripMenuItem.Text = "Enhanced Ping";
            this.enhancedPingToolStripMenuItem.Click += EnhancedPingToolStripMenuItemClick;

            this.lookupHostnameToolStripMenuItem.Name = "lookupHostnameToolStripMenuItem";
            this.lookupHostnameToolStripMenuItem.Size = new Size(229, 22);
            this.lookupHostnameToolStripMenuItem.Text = "Lookup Hostname";
            this.lookupHostnameToolStripMenuItem.Click += LookupHostnameToolStripMenuItemClick;

            this.lookupIPAddressToolStripMenuItem.Name = "lookupIPAddressToolStripMenuItem";
            this.lookupIPAddressToolStripMenuItem.Size = new Size(229, 22);
            this.lookupIPAddressToolStripMenuItem.Text = "Lookup IP Address";
            this.lookupIPAddressToolStripMenuItem.Click += LookupIpAddressToolStripMenuItemClick;

            this.cPUGaugeToolStripMenuItem.Name = "cPUGaugeToolStripMenuItem";
            this.cPUGaugeToolStripMenuItem.Size = new Size(229, 22);
            this.cPUGaugeToolStripMenuItem.Text = "CPU Gauge";
            this.cPUGaugeToolStripMenuItem.Click += CPuGaugeToolStripMenuItemClick;

            this.switchportMapperToolStripMenuItem.Name = "switchportMapperToolStripMenuItem";
            this.switchportMapperToolStripMenuItem.Size = new Size(229, 22);
            this.switchportMapperToolStripMenuItem.Text = "Switchport Mapper";
            this.switchportMapperToolStripMenuItem.Click += SwitchportMapperToolStripMenuItemClick;

            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(226, 6);

            this.learnMoreAboutIntegrationToolStripMenuItem.Name = "learnMoreAboutIntegrationToolStripMenuItem";
            this.learnMoreAboutIntegrationToolStripMenuItem.Size = new Size(229, 22);
            this.learnMoreAboutIntegrationToolStripMenuItem.Text = "Learn more about integration";
            this.learnMoreAboutIntegrationToolStripMenuItem.Click += LearnMoreAboutIntegrationToolStripMenuItemClick;

            this.integrationWithWindowsToolsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
            {
                this.remoteDesktopToolStripMenuItem,
                this.traceRouteToolStripMenuItem1,
                this.pingToolStripMenuItem,
                this.telnetToolStripMenuItem
            });
            this.integrationWithWindowsToolsToolStripMenuItem.Name = "integrationWithWindowsToolsToolStripMenuItem";
            this.integrationWithWindowsToolsToolStripMenuItem.Size = new Size(257, 22);
            this.integrationWithWindowsToolsToolStripMenuItem.Text = "Integration with Windows Tools";

            this.remoteDesktopToolStripMenuItem.Name = "remoteDesktopToolStripMenuItem";
            this.remoteDesktopToolStripMenuItem.Size = new Size(161, 22);
            this.remoteDesktopToolStripMenuItem.Text = "Remote Desktop";
            this.remoteDesktopToolStripMenuItem.Click += RemoteDesktopToolStripMenuItemClick;

            this.traceRouteToolStripMenuItem1.Name = "traceRouteToolStripMenuItem1";
            this.traceRouteToolStripMenuItem1.Size = new Size(161, 22);
            this.traceRouteToolStripMenuItem1.Text = "TraceRoute";
            this.traceRouteToolStripMenuItem1.Click += TraceRouteToolStripMenuItem1Click;

            this.pingToolStripMenuItem.Name = "pingToolStripMenuItem";
            this.pingToolStripMenuItem.Size = new Size(161, 22);
            this.pingToolStripMenuItem.Text = "Ping";
            this.pingToolStripMenuItem.Click += PingToolStripMenuItemClick;

            this.telnetToolStripMenuItem.Name = "telnetToolStripMenuItem";
            this.telnetToolStripMenuItem.Size = new Size(161, 22);
            this.telnetToolStripMenuItem.Text = "Telnet";
            this.telnetToolStripMenuItem.Click += TelnetToolStripMenuItemClick;

            this.integrationWithCustomToolsToolStripMenuItem.Name = "integrationWithCustomToolsToolStripMenuItem";
            this.integrationWithCustomToolsToolStripMenuItem.Size = new Size(257, 22);
            this.integrationWithCustomToolsToolStripMenuItem.Text = "Integration with Custom Tools";
            this.integrationWithCustomToolsToolStripMenuItem.MouseEnter += IntegrationWithCustomToolsToolStripMenuItemMouseEnter;

            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(254, 6);

            this.deleteNodeToolStripMenuItem.Name = "deleteNodeToolStripMenuItem";
            this.deleteNodeToolStripMenuItem.Size = new Size(257, 22);
            this.deleteNodeToolStripMenuItem.Text = "Delete Node";
            this.deleteNodeToolStripMenuItem.Click += DeleteNodeToolStripMenuItemClick;

            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.ultraTree);
            this.Controls.Add(this.toolStrip);
            this.Name = "MapEndPoint";
            this.Size = new Size(400, 155);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            ((ISupportInitialize)this.ultraTree).EndInit();
            this.nodeContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
