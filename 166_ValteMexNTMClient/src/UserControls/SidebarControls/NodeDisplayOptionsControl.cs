/*
 * Builds a sidebar panel with a checkbox tree for choosing which node attributes to display. Each
 * top-level item starts checked or unchecked according to
 * DefaultMapDisplayOptions.DisplayNodeOptions, and FillCustomProperties can append a
 * "CustomProperties" branch whose children are loaded from the database. Every check change that
 * is not suppressed raises NodeDisplayOptionsSelectionChanged. GetTreeState and SetTreeState save
 * and restore check and expansion state for two levels of nodes. Expanding or collapsing a node
 * re-runs the panel's expand step, so the height reported by GetRequiredHeight follows what is
 * currently visible.
 */
using Infragistics.Win;
using Infragistics.Win.UltraWinScrollBar;
using Infragistics.Win.UltraWinTree;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using Color = System.Drawing.Color;
using Size = System.Drawing.Size;
using NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle;

namespace ValteMex.NTM.Client.UserControls.SidebarControls
{

public partial class NodeDisplayOptionsControl : SidebarCollapsibleControl
{
    /// <summary>
    /// Raised after each checkbox change made while the control is not suspended, with the tree as
    /// sender and the tree's NodeEventArgs as arguments.
    /// </summary>
    public event EventHandler<EventArgs> NodeDisplayOptionsSelectionChanged;
    
    public NodeDisplayOptionsControl()
    {
        // The order matters: FillTreeView needs the UltraTree that InitializeTreeView creates, and
        // the tree reads mainContentPanel.Width, so the panel has to exist before it is added.
        InitializeComponent();
        InitializeTreeView();
        FillTreeView();
        mainContentPanel.Controls.Add(UltraTree);
    }

    private void InitializeTreeView()
    {
        var appearance = new Appearance { BackColor = Color.Transparent };
        var treeOverride = new Override { NodeSpacingAfter = 2 };

        // The tree is built in code, not in the designer. Its width is copied once from
        // mainContentPanel here, and NodeDisplayOptionsControlResize keeps its height in step
        // later.
        UltraTree = new UltraTree
        {
            ShowLines = false,
            Name = "UltraTree",
            DrawsFocusRect = DefaultableBoolean.False,
            DisplayStyle = UltraTreeDisplayStyle.WindowsVista,
            Dock = System.Windows.Forms.DockStyle.Bottom,
            BorderStyle = UIElementBorderStyle.None,
            ExpansionIndicatorSize = new Size(16, 16),
            Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right,
            Appearance = appearance,
            Override = treeOverride,
            Width = mainContentPanel.Width,
            HideSelection = true,
            Scrollable = Scrollbar.WhenNeeded,
            ScrollBarLook = new ScrollBarLook {ViewStyle = ScrollBarViewStyle.Office2007}
        };
        UltraTree.AfterSelect += NodeDisplayOptionsAfterSelect;
        UltraTree.AfterCheck += NodeDisplayOptionsAfterCheck;
        // Marking the control collapsed and then calling Expand re-runs the base expand step
        // whenever a node opens or closes. GetRequiredHeight depends on which nodes are expanded.
        UltraTree.AfterExpand += (sender, args) =>
        {
            IsCollapsed = true;
            Expand();
        };
        UltraTree.AfterCollapse += (sender, args) =>
        {
            IsCollapsed = true;
            Expand();
        };
    }

    /// <summary>
    /// Returns Checked only when the key is in DefaultMapDisplayOptions.DisplayNodeOptions. Every
    /// other key, including the custom property keys, gets Unchecked.
    /// </summary>
    private System.Windows.Forms.CheckState GetChekedState(string key)
    {
        return DefaultMapDisplayOptions.DisplayNodeOptions.Contains(key) ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
    }

    private void FillTreeView()
    {
        // Clearing first means a repeated call does not duplicate items. The ten keys below are
        // the strings that GetChekedState, SetTreeState and GetTreeState match on. Their order
        // also matters, because SetDefaultState checks the first node, "NodeName".
        UltraTree.Nodes.Clear();
        
        UltraTree.Nodes.Add(new UltraTreeNode { Key = "NodeName", Text = Resources.LSGUICODE_AK0_58, Override = { NodeStyle = NodeStyle.CheckBox }, CheckedState = GetChekedState("NodeName") });
        UltraTree.Nodes.Add(new UltraTreeNode { Key = "IPAddress", Text = Resources.LSGUICODE_AK0_59, Override = { NodeStyle = NodeStyle.CheckBox }, CheckedState = GetChekedState("IPAddress") });
        UltraTree.Nodes.Add(new UltraTreeNode { Key = "Hostname", Text = Resources.LSGUICODE_AK0_60, Override = { NodeStyle = NodeStyle.CheckBox }, CheckedState = GetChekedState("Hostname") });
        UltraTree.Nodes.Add(new UltraTreeNode { Key = "SystemName", Text = Resources.LSGUICODE_AK0_61, Override = { NodeStyle = NodeStyle.CheckBox }, CheckedState = GetChekedState("SystemName") });
        UltraTree.Nodes.Add(new UltraTreeNode { Key = "MachineType", Text = Resources.LSGUICODE_AK0_62, Override = { NodeStyle = NodeStyle.CheckBox }, CheckedState = GetChekedState("MachineType") });
        UltraTree.Nodes.Add(new UltraTreeNode { Key = "Vendor", Text = Resources.LSGUICODE_AK0_63, Override = { NodeStyle = NodeStyle.CheckBox }, CheckedState = GetChekedState("Vendor") });
        UltraTree.Nodes.Add(new UltraTreeNode { Key = "SystemDescription", Text = Resources.LSGUICODE_AK0_64, Override = { NodeStyle = NodeStyle.CheckBox }, CheckedState = GetChekedState("SystemDescription") });
        UltraTree.Nodes.Add(new UltraTreeNode { Key = "SystemLocation", Text = Resources.LSGUICODE_AK0_65, Override = { NodeStyle = NodeStyle.CheckBox }, CheckedState = GetChekedState("SystemLocation") });
        UltraTree.Nodes.Add(new UltraTreeNode { Key = "Contact", Text = Resources.LSGUICODE_AK0_66, Override = { NodeStyle = NodeStyle.CheckBox }, CheckedState = GetChekedState("Contact") });
        UltraTree.Nodes.Add(new UltraTreeNode { Key = "PollingMethod", Text = Resources.LSGUICODE_AK0_67, Override = { NodeStyle = NodeStyle.CheckBox }, CheckedState = GetChekedState("PollingMethod") });
    }

    /// <summary>
    /// Removes any existing custom-property branch first, so repeated calls leave at most one.
    /// Definitions are read through a new data accessor factory built over the given connection
    /// provider. When no definitions exist, no branch is added at all.
    /// </summary>
    public void FillCustomProperties(ConnectionProviderBase connectionProvider)
    {
        CleanCustomProperties();

        var factory = new DirectDataAccessorsFactory();
        factory.Initialize(new Data.Storages.DefaultStorage(connectionProvider));
        var customProperties = factory.GetDataAccessor<ICustomPropertiesDataAccessor>().GetAllCustomPropertyDefinitions();
        if (customProperties.Count == 0)
        {
            return;
        }

        // The parent node gets no CheckedState, so it starts unchecked and its children stay
        // disabled until it is checked.
        var customPropertiesTreeNode = new UltraTreeNode
        {
            Key = "CustomProperties",
            Text = Resources.LSGUICODE_AK0_68,
            Override = { NodeStyle = NodeStyle.CheckBox }
        };

        foreach (var property in customProperties)
        {
            // Child keys are "CP_" followed by property.Value.Item1, for example "CP_Rack" for a
            // property named "Rack". Children start disabled, and NodeDisplayOptionsAfterCheck
            // enables them only while the parent is checked.
            customPropertiesTreeNode.Nodes.Add(new UltraTreeNode
            {
                Key = $"CP_{property.Value.Item1}",
                Text = property.Value.Item1,
                Override = { NodeStyle = NodeStyle.CheckBox },
                Enabled = false
            });
        }

        UltraTree.Nodes.Add(customPropertiesTreeNode);
    }

    public void CleanCustomProperties()
    {
        // Looks the branch up by key and does nothing when it is absent.
        if (UltraTree.Nodes.Exists("CustomProperties"))
        {
            UltraTree.Nodes.RemoveAt(UltraTree.Nodes.IndexOf("CustomProperties"));
        }
    }

    /// <summary>
    /// Records only the top-level nodes and their direct children; deeper levels are not captured.
    /// A node counts as checked only when its state is exactly Checked, so Indeterminate is saved
    /// as unchecked.
    /// </summary>
    public NodeDisplayOptionsState GetTreeState()
    {
        var treeStateList = new List<TreeNodeState>();
        foreach (var node in UltraTree.Nodes.OfType<UltraTreeNode>())
        {
            var state = new TreeNodeState(node.Key, node.Expanded, node.CheckedState == System.Windows.Forms.CheckState.Checked);
            treeStateList.Add(state);
                
            if (node.Nodes.Count > 0)
            {
                state.Children = new List<TreeNodeState>();
                foreach (UltraTreeNode childNode in node.Nodes.Cast<UltraTreeNode>())
                {
                    state.Children.Add(new TreeNodeState(childNode.Key, childNode.Expanded, childNode.CheckedState == System.Windows.Forms.CheckState.Checked));
                }
            }
        }
        return new NodeDisplayOptionsState
        {
            NodesStateList = treeStateList
        };
    }

    /// <summary>
    /// Top-level nodes are matched by exact key and children by key ignoring case. Nodes with no
    /// saved entry keep their current state, and saved entries with no matching node are ignored.
    /// The custom-property branch is not recreated here, so FillCustomProperties must run first for
    /// its saved state to apply.
    /// </summary>
    public void SetTreeState(NodeDisplayOptionsState nodeDisplayOptionsState)
    {
        foreach (var node in UltraTree.Nodes.OfType<UltraTreeNode>().ToList())
        {
            var nodeState = nodeDisplayOptionsState.NodesStateList.FirstOrDefault(n => n.Key == node.Key);
            if (nodeState != null)
            {
                node.CheckedState = nodeState.IsChecked ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
                node.Expanded = nodeState.IsExpanded;
                    
                if (node.Nodes.Count > 0 && nodeState.Children != null)
                {
                    foreach (var childTreeNode in node.Nodes)
                    {
                        var nodeChildState = nodeState.Children.FirstOrDefault(n => n.Key.ToLower() == childTreeNode.Key.ToLower());
                        if (nodeChildState != null)
                        {
                            childTreeNode.CheckedState = nodeChildState.IsChecked ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
                            childTreeNode.Expanded = nodeChildState.IsExpanded;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes the custom-property branch, unchecks and collapses the remaining nodes, then checks
    /// the first node, which after FillTreeView is "NodeName".
    /// </summary>
    public void SetDefaultState()
    {
        CleanCustomProperties();

        var nodes = UltraTree.Nodes.Cast<UltraTreeNode>().ToList();
        // Uncheck all nodes and collapse tree
        nodes.ForEach(n => { 
            n.CheckedState = System.Windows.Forms.CheckState.Unchecked;
            n.Expanded = false;
            });
        // check first default node
        nodes.First().CheckedState = System.Windows.Forms.CheckState.Checked;
    }
    
    private void NodeDisplayOptionsAfterSelect(object sender, SelectEventArgs args)
    {
    }

    private void NodeDisplayOptionsAfterCheck(object sender, NodeEventArgs args)
    {
        // While the control is suspended, a check change skips updating child enablement and
        // selection, and the event is not raised.
        if (this.IsSuspended)
        {
            return;
        }

        var treeNode = args.TreeNode;

        // Checking the CustomProperties parent enables all its children and unchecking disables
        // them. The children keep their own check marks either way.
        if (treeNode.Key == "CustomProperties")
        {
            treeNode.Nodes.Cast<UltraTreeNode>().ToList().ForEach(n => n.Enabled = treeNode.CheckedState == System.Windows.Forms.CheckState.Checked);
        }

        // The node's selection is made to follow its check state before listeners are told about
        // the change.
        args.TreeNode.Selected = args.TreeNode.CheckedState == System.Windows.Forms.CheckState.Checked;
        NodeDisplayOptionsSelectionChanged?.Invoke(sender, args);
    }

    /// <summary>
    /// Adds 30 to 25 per visible row, counted recursively. For example, the ten default nodes
    /// collapsed give 30 + 250 = 280. Adding an expanded custom branch with three children gives
    /// 280 + 25 + 75 = 380.
    /// </summary>
    public override int GetRequiredHeight()
    {
        return 30 + UltraTree.Nodes.Cast<UltraTreeNode>().Sum(node => NodeDisplayOptionsControl.GetNodeAreaPrefferedSize(node));
    }

    /// <summary>
    /// Counts 25 for the node itself, plus its children only when it is expanded, so collapsed
    /// branches add just one row.
    /// </summary>
    private static int GetNodeAreaPrefferedSize(UltraTreeNode node)
    {
        var basicPreferredHeight = 25;
        if (node.Expanded)
        {
            basicPreferredHeight += node.Nodes.Cast<UltraTreeNode>().Sum(child => NodeDisplayOptionsControl.GetNodeAreaPrefferedSize(child));
        }
        return basicPreferredHeight;
    }

    /// <summary>
    /// The null checks cover a Resize raised before InitializeTreeView has created the tree.
    /// </summary>
    private void NodeDisplayOptionsControlResize(object sender, EventArgs e)
    {
        if (UltraTree != null && mainContentPanel != null)
        {
            UltraTree.Height = mainContentPanel.Height;
        }
    }
}
}
