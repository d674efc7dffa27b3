/*
 * Shows the nodes of a map as a two-level checkable tree whose top-level groups depend on the
 * property picked in GroupComboBox, and passes selection, check, expand, collapse and context-menu
 * actions to host code through events. FillTree stores the MapData that all other methods read,
 * refreshes the custom-property grouping items and rebuilds the tree through BuildTree, which
 * dispatches to one grouping routine per combo item and then puts a "select all" node at the top.
 * Child keys have the form "<groupKey>|<nodeId>", and UpdateTree, the context-menu handlers and
 * FilterMultiGroupNodes split on '|' to get the node id back. A flag stops check changes made by
 * the code itself from re-entering the select-all logic. Most context-menu handlers read the
 * right-clicked row from contextMenuStrip.Tag, look up its NodeData and start an external tool
 * with a dictionary of named arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.IconsLayout;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.Tools;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Credentials;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Extensions;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Licensing.Gen4;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Topology.Pollers.Results;
using NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle;
using ValteMex.Net.ApplicationImprovementProgramLibrary;

namespace ValteMex.NTM.Client.UserControls.NetworkTree
{
    /// <summary>
    /// User control that holds the grouping combo, the tree and its context menu; public methods
    /// FillTree, UpdateTree, GetTreeState and SetTreeState drive it, and the events report user
    /// actions back.
    /// </summary>
    public class NetworkTree : UserControl
    {
        public UserControlNevron UserControlNevron { get; set; }

        /// <summary>
        /// Key of the synthetic top-level node that checks or unchecks every group; BuildTree
        /// inserts it at index 0, and most queries over the top-level nodes skip it by this key.
        /// </summary>
        private const string SELECT_ALL_NODE_NAME = "SelectAll";
        /// <summary>
        /// Item FillTree reselects on every load; the constructor points it at groupByRole.
        /// </summary>
        private readonly DropDownItem defaultGroupingItem;
        /// <summary>
        /// The seven built-in grouping choices. BuildTree compares the selected item to these by
        /// reference, so they must be the same instances that sit in groupingItems.
        /// </summary>
        private readonly DropDownItem groupByVendor;
        private readonly DropDownItem groupByMachineType;
        private readonly DropDownItem groupByLocation;
        private readonly DropDownItem groupByRole;
        private readonly DropDownItem groupBySubnet;
        private readonly DropDownItem groupByVlan;
        private readonly DropDownItem groupByShadow;

        /// <summary>
        /// Data source of GroupComboBox: the seven fixed items at positions 0 to 6, then one item
        /// per custom property added by LoadGroupByCombo. Positions matter, because UpdateTree and
        /// UltraTreeAfterCheck test SelectedIndex against 3, 4 and 5.
        /// </summary>
        private readonly BindingList<DropDownItem> groupingItems;

        /// <summary>
        /// Map currently shown; null until FillTree receives data. Every grouping routine and menu
        /// handler reads it.
        /// </summary>
        private MapData mapData;
        /// <summary>
        /// First visible row saved by the BeforeExpand and BeforeCollapse handlers so SetTopNode
        /// can put the scroll position back after the change.
        /// </summary>
        private UltraTreeNode _topNode;

        /// <summary>
        /// Raised from UpdateAndNotifyPreferredSize after CalculatedPreferredSize has been
        /// recomputed.
        /// </summary>
        public event EventHandler SizeChangeRequested;
        public event EventHandler<SelectEventArgs> AfterSelect;
        /// <summary>
        /// For subnet and VLAN grouping the arguments passed are a detached copy built by
        /// FilterMultiGroupNodes, not the tree's own node.
        /// </summary>
        public event EventHandler<NodeEventArgs> AfterCheck;
        /// <summary>
        /// Carries the top-level groups whose check state differs from the new state of the
        /// select-all node, together with that state.
        /// </summary>
        public event EventHandler<SelectAllEventArgs> SelectAllCheck;
        /// <summary>
        /// Raised after the tree is rebuilt for a new grouping but before UpdateTree reapplies
        /// hidden flags and the select-all state.
        /// </summary>
        public event EventHandler<EventArgs> AfterGroupSelect;
        public event EventHandler<NodeEventArgs> AfterNodeDoubleClick;
        public event EventHandler<NodeEventArgs> AfterNodeDetailsClick;
        public event EventHandler<NodeEventArgs> AfterDeleteNodeClick;

        /// <summary>
        /// Height in pixels the control asks for: panel1's height plus 22 for each visible row,
        /// counting children only under expanded nodes.
        /// </summary>
        public int CalculatedPreferredSize { get; private set; }

        /// <summary>
        /// Cleared while the code itself changes check states, so UltraTreeAfterCheck ignores those
        /// changes instead of recursing; each path that clears it sets it back to true.
        /// </summary>
        private bool _isSelectAllCheckHandlerActivated = true;

        /// <summary>
        /// Initializes the <see cref="NetworkTree"/> class.
        /// </summary>
        public NetworkTree()
        {
            // Must run first, because it creates ultraTree, GroupComboBox and contextMenuStrip,
            // which the rest of the constructor uses.
            InitializeComponent();

            // When DesignMode is true the constructor stops here, so no handlers are attached and
            // the grouping fields stay null.
            if (DesignMode) return;

            // Drops any nodes that came with the control's initial setup, so the tree starts empty
            // until FillTree.
            ultraTree.Nodes.Clear();
            ultraTree.AfterSelect += UltraTreeAfterSelect;
            ultraTree.AfterCheck += UltraTreeAfterCheck;
            ultraTree.AfterCollapse += UltraTreeAfterCollapse;

            // Ids 0 to 6 follow the items' positions in groupingItems.
            groupByVendor = new DropDownItem {Id = 0, Value = ValteMex.NTM.Strings.Resources.LSLIBCODE_OI0_5};
            groupByMachineType = new DropDownItem {Id = 1, Value = ValteMex.NTM.Strings.Resources.LSLIBCODE_OI0_6};
            groupByLocation = new DropDownItem {Id = 2, Value = ValteMex.NTM.Strings.Resources.LSLIBCODE_OI0_7};
            groupByRole = new DropDownItem {Id = 3, Value = ValteMex.NTM.Client.Properties.Resources.LSGUICODE_YP0_59 };
            groupBySubnet = new DropDownItem { Id = 4, Value = ValteMex.NTM.Client.Properties.Resources.LSGUICODE_AK0_71};
            groupByVlan = new DropDownItem { Id = 5, Value = ValteMex.NTM.Client.Properties.Resources.LSGUICODE_VB0_34 };
            groupByShadow = new DropDownItem { Id = 6, Value = ValteMex.NTM.Client.Properties.Resources.LSGUICODE_AK0_83};

            // Grouping by role is what the user sees first and after every FillTree.
            defaultGroupingItem = groupByRole;
            groupingItems = new BindingList<DropDownItem>
                                {
                                    groupByVendor,
                                    groupByMachineType,
                                    groupByLocation,
                                    groupByRole,
                                    groupBySubnet,
                                    groupByVlan,
                                    groupByShadow
                                };
            // The combo shows each DropDownItem's Value and uses its Id as SelectedValue.
            GroupComboBox.DisplayMember = "Value";
            GroupComboBox.ValueMember = "Id";
            GroupComboBox.DataSource = groupingItems;
            // The default is chosen before SelectedValueChanged is subscribed, so this first
            // selection does not start a rebuild while mapData is still null.
            GroupComboBox.SelectedItem = defaultGroupingItem;
            // Stays disabled until FillTree finds at least one node on the map.
            GroupComboBox.Enabled = false;
            GroupComboBox.SelectedValueChanged += GroupComboBoxSelectedValueChanged;

            //for binding node image
            ultraTree.LeftImagesSize = new Size(16, 16);
            // Right-click on a map-node row opens the context menu through UltraTreeMouseUp.
            ultraTree.MouseUp += UltraTreeMouseUp;

            // Fills the custom tools submenu once here; CustomToolsToolStripMenuItemMouseEnter can
            // fill it again later.
            LoadCustomTools();
        }

        /// <summary>
        /// Opens the context menu only for a right click on a row that has a Tag. Only
        /// GenerateLevelTwoNode sets Tag, so group rows and the select-all row never get a menu.
        /// The clicked row is selected and stored in contextMenuStrip.Tag, where the menu handlers
        /// read it.
        /// </summary>
        private void UltraTreeMouseUp(object sender, MouseEventArgs e)
        {
            var p = ultraTree.GetNodeFromPoint(e.Location);
            if ((p == null) || (p.Tag == null) || (e.Button != MouseButtons.Right)) return;
            p.Selected = true;
            contextMenuStrip.Tag = p;
            contextMenuStrip.Show(PointToScreen(e.Location));
        }

        /// <summary>
        /// Fills tree with LinkNode from specified MapInfo.
        /// </summary>
        /// <param name="data">MapInfo to get Nodes from</param>
        public void FillTree(MapData data)
        {
            // mapData may be null; in that case the "no objects" label is shown and the combo is
            // disabled.
            mapData = data;

            var isThereAnyObjectsOnMap = mapData != null && mapData.Nodes.Any();
            NoObjectsLabel.Visible = !isThereAnyObjectsOnMap;
            GroupComboBox.Enabled = isThereAnyObjectsOnMap;

            // Custom-property items are replaced before the default is reselected, so the combo
            // never points at an item from the previous map.
            LoadGroupByCombo();
            GroupComboBox.SelectedItem = defaultGroupingItem;
            // Calling the handler directly rebuilds the tree for the new data even when the
            // default item was already selected and no SelectedValueChanged event fires.
            GroupComboBoxSelectedValueChanged(this, new EventArgs());

            // Builds and updates once more for whatever item is selected after the handler has
            // run.
            var selectedItem = GroupComboBox.SelectedItem;
            if (selectedItem != null)
            {
                var selectedValue = selectedItem as DropDownItem;
                BuildTree(selectedValue); 
                UpdateTree();
            }
        }

        /// <summary>
        /// Hides each child row whose map node has Hidden set, hides groups left without a visible
        /// child, shows the select-all row only while another group is visible and syncs its check,
        /// then enables the combo and recomputes the preferred size.
        /// </summary>
        public void UpdateTree()
        {
            // The node id comes from the key's second part: for a child key "Router|17"
            // Split('|')[1] is "17". It is compared with the invariant text of NodeData.Id of each
            // hidden node.
            foreach (var node in ultraTree.Nodes)
                foreach (var child in ((UltraTreeNode)node).Nodes)
                    (child as UltraTreeNode).Visible = !mapData.Nodes.Where(n => n.Hidden).Any(n => (child as UltraTreeNode).Key.Split('|')[1].Equals(n.Id.ToString(CultureInfo.InvariantCulture)));

            // A group is visible only if at least one child is visible. The select-all row has no
            // children, so this hides it too; the next block decides its visibility.
            foreach (UltraTreeNode node in ultraTree.Nodes)                
                    node.Visible = node.Nodes.Cast<UltraTreeNode>().Count(n => n.Visible) != 0;

            var selectAllNode = ultraTree.Nodes.Cast<UltraTreeNode>().FirstOrDefault(node => node.Key == SELECT_ALL_NODE_NAME);
            if (selectAllNode != null)
            {
                // True when at least one real group is still visible.
                var isToShowSelectAll = ultraTree.Nodes.Cast<UltraTreeNode>().Where(node => node.Visible).Where(node => node.Key != SELECT_ALL_NODE_NAME).Count() > 0;
                selectAllNode.Visible = isToShowSelectAll;
                if (isToShowSelectAll)
                {
                    // Cleared so the CheckedState assignment below does not run the select-all
                    // logic or raise AfterCheck.
                    _isSelectAllCheckHandlerActivated = false;
                    // Checked only when every visible group is checked; the select-all row passes
                    // the test by its key. Example: three visible groups with one unchecked leaves
                    // select-all unchecked.
                    selectAllNode.CheckedState = (ultraTree.Nodes.Cast<UltraTreeNode>().Where(node => node.Visible).All(node => (node.CheckedState == CheckState.Checked || node.Key == SELECT_ALL_NODE_NAME)))
                                                     ? CheckState.Checked
                                                     : CheckState.Unchecked;
                    _isSelectAllCheckHandlerActivated = true;
                }
            }

            // Index above 3 means subnet (4), VLAN (5), shadow (6) or a custom property (7 and
            // up). For these the combo stays enabled even when nothing is visible, so the user can
            // still switch away.
            GroupComboBox.Enabled = ultraTree.Nodes.Cast<UltraTreeNode>().Any(n => n.Visible)
                                    || GroupComboBox.SelectedIndex > 3;
            // The row set may have changed, so the size is recomputed and SizeChangeRequested is
            // raised.
            UpdateAndNotifyPreferredSize();
        }

        /// <summary>
        /// Stores current tree view state in a structure.
        /// </summary>
        /// <param name="onlyVisible">if set to <c>true</c> only visible nodes will be included.</param>
        /// <returns>NetworkTreeViewState</returns>
        public NetworkTreeViewState GetTreeState(bool onlyVisible)
        {
            // Only top-level rows (groups and select-all) are recorded, by key; children are not
            // saved.
            var nodesStateList = new List<TreeNodeState>();
            ultraTree.Nodes.OfType<UltraTreeNode>().ToList().ForEach(n =>
            {
                // With onlyVisible false, hidden groups are recorded as well.
                if (n.Visible || !onlyVisible)
                    nodesStateList.Add(new TreeNodeState(n.Key, n.Expanded, n.CheckedState == CheckState.Checked));
            });

            // GroupByIndex is a combo position; positions from 7 upward refer to custom properties
            // and depend on the map loaded at the time.
            return new NetworkTreeViewState
            {
                GroupByIndex = GroupComboBox.SelectedIndex,
                NodesStateList = nodesStateList,
            };
        }

        /// <summary>
        /// Restores tree view state.
        /// </summary>
        /// <param name="networkTreeViewState">state to restore</param>
        public void SetTreeState(NetworkTreeViewState networkTreeViewState)
        {
            // An index past the last current item means the state was taken with more
            // custom-property items; the whole restore is then skipped. Example: saved index 8
            // with 8 items (last index 7) returns here.
            if (networkTreeViewState.GroupByIndex > GroupComboBox.Items.Count - 1) return;

            // Changing SelectedIndex can raise SelectedValueChanged and rebuild the tree, so the
            // rows matched below belong to the newly selected grouping.
            GroupComboBox.SelectedIndex = networkTreeViewState.GroupByIndex;

            foreach (var ultraTreeNode in ultraTree.Nodes.OfType<UltraTreeNode>().ToList())
            {
                // Rows are matched by key; a row with no saved entry keeps its current check and
                // expansion.
                var node = (networkTreeViewState.NodesStateList).FirstOrDefault(n => n.Key == ultraTreeNode.Key);
                if (node == null) continue;
                ultraTreeNode.CheckedState = node.IsChecked ? CheckState.Checked : CheckState.Unchecked;
                ultraTreeNode.Expanded = node.IsExpanded;
            }
        }

        /// <summary>
        /// Raises the <see cref="SizeChangeRequested"/> event.
        /// </summary>
        protected void OnSizeChangeRequested()
        {
            if (SizeChangeRequested != null)
                SizeChangeRequested(this, EventArgs.Empty);
        }

        /// <summary>
        /// Loads items into LinkNode for group By combobox.
        /// </summary>
        private void LoadGroupByCombo()
        {
            // With no map the previous custom-property items are left as they are.
            if (mapData == null) return;

            // Removes the custom-property items of an earlier map and keeps the seven fixed items,
            // which are matched by reference.
            foreach (var item in groupingItems.Except(new[] { groupByVendor, groupByMachineType, groupByLocation, groupByRole, groupBySubnet , groupByVlan, groupByShadow}).ToList())
                groupingItems.Remove(item);

            var customProperies = new List<CustomProperty>();
            // Property names come from the first node's DiscoveryResult only; a property that
            // exists only on other nodes gets no item.
            if ((mapData.Nodes as List<NodeData>).Count > 0)
                customProperies = ((mapData.Nodes as List<NodeData>)[0]).DiscoveryResult.CustomProperties;

            // i starts at 2 and is pre-incremented, so the first custom item gets Id 3, the next
            // 4, and so on. BuildTree picks custom groupings by the item's Value, not its Id.
            int i = 2;
            foreach (var prop in customProperies) 
                groupingItems.Add(new DropDownItem { Id = ++i, Value = prop.Name });
        }

        /// <summary>
        /// Rebuilds the top-level groups for one grouping item: the fixed items are matched by
        /// reference, and any other item is treated as the name of a custom property. Most routines
        /// drop groups without members and put an "unknown" or empty group first with a localized
        /// caption. Afterwards groups with equal captions are collapsed to one, the select-all row
        /// is added at index 0 and the size is recomputed.
        /// </summary>
        private void BuildTree(DropDownItem dropDownItem)
        {
            // Without a map the tree is emptied and no select-all row is added.
            if (mapData == null)
            {
                ultraTree.Nodes.Clear();
                return;
            }

            UltraTreeNode rootNode;
            var rootNodes = new List<UltraTreeNode>();

            (mapData.Nodes as List<NodeData>).ForEach(n => { n.DiscoveryResult.Roles = n.DiscoveryResult.SortRoles(); });

            if (groupByVendor == dropDownItem)
            {
                // Each returned node stands for one vendor; its vendor name becomes both key and
                // caption of the group.
                var groups = FilterHelper.GetDistinctGroups(mapData, NodeFilterName.Vendor);
                foreach (var group in groups)
                {
                    var vendor = group.DiscoveryResult.Vendor;
                    // The group icon comes from the representative node's VendorIcon.
                    rootNode = GenerateRootNode(vendor, vendor, IconHelper.GetVendorIcon(group.DiscoveryResult.VendorIcon));

                    var groupNodes = FilterHelper.GetNodesByGroup(mapData, NodeFilterName.Vendor, vendor).ToList();
                    foreach (var node in groupNodes)
                        rootNode.Nodes.Add(GenerateLevelTwoNode(node, rootNode.Key));

                    // Children are added before this check, so an empty group's node is built but
                    // thrown away.
                    if (!groupNodes.Any()) continue;
                    // "unknown" in any letter case moves to the front and gets the localized
                    // caption, while its key keeps the vendor text.
                    if (vendor.ToLower().Equals("unknown"))
                    {
                        rootNodes.Insert(0, rootNode);
                        rootNode.Text = ValteMex.NTM.Client.Properties.Resources.LSGUICODE_AK0_72;
                    }
                    else
                    {
                        rootNodes.Add(rootNode);
                    }
                }
            }
            else if (groupByMachineType == dropDownItem)
            {
                var groups = FilterHelper.GetDistinctGroups(mapData, NodeFilterName.MachineType);
                foreach (var group in groups)
                {
                    var machineType = group.DiscoveryResult.MachineType;
                    // Machine-type groups also use the vendor icon of their representative node.
                    rootNode = GenerateRootNode(machineType, machineType,
                                                IconHelper.GetVendorIcon(group.DiscoveryResult.VendorIcon));

                    var groupNodes = FilterHelper.GetNodesByGroup(mapData, NodeFilterName.MachineType,
                                                                  machineType);
                    foreach (var node in groupNodes)
                        rootNode.Nodes.Add(GenerateLevelTwoNode(node, rootNode.Key));

                    if (!groupNodes.Any()) continue;
                    if (machineType.ToLower().Equals("unknown"))
                    {
                        rootNodes.Insert(0, rootNode);
                        rootNode.Text = ValteMex.NTM.Client.Properties.Resources.LSGUICODE_AK0_72;
                    }
                    else
                    {
                        rootNodes.Add(rootNode);
                    }
                }
            }
            else if (groupByLocation == dropDownItem)
            {
                var groups = FilterHelper.GetDistinctGroups(mapData, NodeFilterName.Location);
                foreach (var @group in groups)
                {
                    var location = @group.DiscoveryResult.Location;
                    // Location groups have no icon.
                    rootNode = GenerateRootNode(location, location, null);

                    var groupNodes = FilterHelper.GetNodesByGroup(mapData, NodeFilterName.Location, location);
                    foreach (var node in groupNodes)
                        rootNode.Nodes.Add(GenerateLevelTwoNode(node, rootNode.Key));

                    if (!groupNodes.Any()) continue;
                    // A null or empty location forms the group that goes first with the localized
                    // unknown caption.
                    if (string.IsNullOrEmpty(location))
                    {
                        rootNodes.Insert(0, rootNode);
                        rootNode.Text = ValteMex.NTM.Client.Properties.Resources.LSGUICODE_AK0_72;
                    }
                    else
                    {
                        rootNodes.Add(rootNode);
                    }
                }
            }
            else if ((groupByRole == dropDownItem))
            {
                // One candidate group for each NodeRole value, in enum order. The key is the enum
                // name and the caption comes from the resource named "NodeRole_<name>".
                foreach (var nodeRole in Enum.GetValues(typeof (NodeRole)).Cast<NodeRole>())
                {
                    rootNode = GenerateRootNode(nodeRole.ToString(), GetRoleName(nodeRole), (Bitmap) IconsLayout.IconManager.Instance.GetIcon(nodeRole));

                    // A node appears in exactly one role group, the one for the first entry of its
                    // sorted Roles; members are ordered by DisplayName.
                    var nodesList = mapData.Nodes.Where(p => p.DiscoveryResult.Roles.First().Equals(nodeRole))
                        .OrderBy(p => p.DiscoveryResult.DisplayName);

                    // Roles without members are skipped, so only roles some node has as first role
                    // appear.
                    if(nodesList.Any())
                    {
                        foreach (var node in nodesList)
                            rootNode.Nodes.Add(GenerateLevelTwoNode(node, rootNode.Key));

                        if (nodesList.Any())
                            rootNodes.Add(rootNode);
                    }
                }
            }
            else if (groupBySubnet == dropDownItem)
            {
                this.GenerateSubnetNodes(rootNodes);
            }
            else if (groupByVlan == dropDownItem)
            {
                GenerateVlanNodes(rootNodes);
            }
            else if (groupByShadow == dropDownItem)
            {
                GenerateShadowNodes(rootNodes);
            }
            else
            {
                // Any other item is a custom-property grouping; its Value is used as the property
                // name.
                GenerateCustomPropNodes(rootNodes, dropDownItem.Value);
            }

            // The old rows are removed only after all new rows are built, so the tree is not empty
            // while grouping work runs.
            ultraTree.Nodes.Clear();

            if (rootNodes.Any())
            {
                // Groups with equal captions keep only the first one, and the later ones are
                // dropped with their children. Example: vendors "Unknown" and "unknown" both get
                // the localized unknown caption, so only the one inserted first survives.
                var unique = rootNodes.DistinctBy(x => x.Text).ToList();
                if (unique.Count > 1)
                {
                    // Adjacent groups whose keys are equal ignoring case get "_" added to the
                    // earlier key: keys "abc" and "ABC" next to each other become "abc_" and
                    // "ABC". Child keys were built earlier and keep the unsuffixed prefix.
                    for (int i = 0; i < unique.Count - 1; i++)
                        if (unique[i].Key.Equals(unique[i + 1].Key, StringComparison.CurrentCultureIgnoreCase))
                            unique[i].Key += "_";
                }

                foreach (var node in unique)
                    ultraTree.Nodes.Add(node);
            }

            // The select-all row is added even when there are no groups, checked and with a check
            // box; UpdateTree later hides it if no other group is visible.
            ultraTree.Nodes.Insert(0, new UltraTreeNode { Key = SELECT_ALL_NODE_NAME, Text = ValteMex.NTM.Client.Properties.Resources.LSGUICODE_AC0_27, Override = { NodeStyle = NodeStyle.CheckBox }, CheckedState = CheckState.Checked });
            UpdateAndNotifyPreferredSize();
        }

        /// <summary>
        /// Check whether specified vlan item collection contains the specific vlan item.
        /// </summary>
        /// <param name="itemToCheck">Vlan Item</param>
        /// <param name="vlanList">List of vlan items</param>
        /// <returns>whether the specified vlan item collection contains the specific vlan item</returns>
        private bool ContainsVlan(VlanItem itemToCheck, List<VlanItem> vlanList)
        {
            // A match needs the same VlanID and a VlanName equal ignoring case under the current
            // culture. Example: (10, "Users") matches (10, "USERS") but not (10, "Voice") or (11,
            // "Users").
            foreach (VlanItem item in vlanList)
            {
                if(item.VlanID == itemToCheck.VlanID && item.VlanName.Equals(itemToCheck.VlanName,StringComparison.CurrentCultureIgnoreCase))
                {
                     return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Derivce the list of Vlan Items of a list of vlan entries. 
        /// Each list of Vlan Items of a vlan entry may contain duplicate items, we need to remove the duplicate items. 
        /// </summary>
        /// <param name="vlanEntryList">List of VlanEntry</param>
        /// <returns>List of unique vlan items for all vlan entries</returns>
        private List<VlanItem> GetUniqueVlanItems(List<VlanEntry> vlanEntryList)
        {
            // Keeps the first occurrence of each VLAN in the order the entries list them; each
            // item is checked against the whole result so far through ContainsVlan.
            List<VlanItem> allVlans = new List<VlanItem>();
            foreach (VlanEntry vlanEntry in vlanEntryList)
            {
                foreach (VlanItem item in vlanEntry.Vlans)
                {
                    //check if the vlan item exists in the allVlans list
                    //if not, add the Vlan Item to the allVlans List
                    if(!ContainsVlan(item, allVlans))
                    {
                        allVlans.Add(item);
                    }
                }
            }
            return allVlans;
        }

        /// <summary>
        /// Find a list of node IDs for a specific vlan.
        /// </summary>
        /// <param name="vlanEntryList">List of VlanEntry</param>
        /// <param name="vlan">Vlan Item</param>
        /// <returns>List of node IDs for a specific vlan</returns>
        private List<int> GetNodeIdsForVlan(List<VlanEntry> vlanEntryList, VlanItem vlan)
        {
            // Uses the same id-and-name match as ContainsVlan. The Contains test inside Any adds a
            // node id only once, even when several entries or items name the same VLAN for it.
            List<int> vlanNodeIdList = new List<int>();
            foreach (VlanEntry vlanEntry in vlanEntryList)
            {
                if (vlanEntry.Vlans.Any(vlanItem => vlanItem.VlanID == vlan.VlanID && vlanItem.VlanName.Equals(vlan.VlanName, StringComparison.CurrentCultureIgnoreCase) && !vlanNodeIdList.Contains(vlanEntry.NodeId)))
                {
                    vlanNodeIdList.Add(vlanEntry.NodeId);
                }
            }
            return vlanNodeIdList;
        }
                
        /// <summary>
        /// Generate all vlan nodes
        /// </summary>
        /// <param name="levelOneNodes">first level nodes</param>
        private void GenerateVlanNodes(List<UltraTreeNode> levelOneNodes)
        {
            // Longest VLAN name kept in a group caption, read with int.Parse from the
            // "MaxVLANNameLength" setting, or 20 when the setting is not present.
            var maxVLANNameLength = ConfigReader.ReadConfiguration("MaxVLANNameLength", int.Parse, 20);

            // Groups are ordered by VlanID. One id with two different names gives two groups.
            List<VlanItem> vlanList = GetUniqueVlanItems(mapData.VlanMap).OrderBy(i => i.VlanID).ToList();

            foreach (VlanItem vlanItem in vlanList)
            {
                string vlanNodeHeaderValue;
                // A non-blank name gives a caption built from the format resource with the id and
                // the name cut to maxVLANNameLength; a blank name gives just the id. The caption
                // also serves as the key.
                if (!string.IsNullOrWhiteSpace(vlanItem.VlanName))
                    vlanNodeHeaderValue = string.Format(ValteMex.NTM.Client.Properties.Resources.LSGUICODE_PH0_6, vlanItem.VlanID, vlanItem.VlanName.Truncate(maxVLANNameLength));
                else
                    vlanNodeHeaderValue = vlanItem.VlanID.ToString();

                // VLAN groups are added even with no members. UpdateTree hides such a group
                // because it has no visible child.
                var vlanNode = GenerateRootNode(vlanNodeHeaderValue, vlanNodeHeaderValue, null);

                List<int> nodesByVlan = this.GetNodeIdsForVlan(mapData.VlanMap, vlanItem);
                // Members are found by NodeData.Id against VlanEntry.NodeId. A node in several
                // VLANs appears under each of those groups, which is why FilterMultiGroupNodes is
                // used for this grouping.
                List<NodeData> nodes = mapData.Nodes.Where(n => nodesByVlan.Contains(n.Id)).ToList();

                foreach (NodeData node in nodes)
                {
                    vlanNode.Nodes.Add(GenerateLevelTwoNode(node, vlanNode.Key));
                }

                levelOneNodes.Add(vlanNode);
            }

            // Only nodes with no VlanMap entry at all are counted here; a node that has an entry
            // is left to the VLAN groups.
            List<NodeData> nodesVlanless = mapData.Nodes.Where(n => mapData.VlanMap.All(v => v.NodeId != n.Id)).ToList();

            var nVlanNode = GenerateRootNode(ValteMex.NTM.Client.Properties.Resources.LSGUICODE_AK0_28,ValteMex.NTM.Client.Properties.Resources.LSGUICODE_AK0_28, null);

            foreach (NodeData nodeData in nodesVlanless)
            {
                nVlanNode.Nodes.Add(GenerateLevelTwoNode(nodeData, nVlanNode.Key));
            }
            // The group of nodes without a VLAN goes first, and only when it has members.
            if (nVlanNode.Nodes.Count > 0)
                levelOneNodes.Insert(0, nVlanNode);
        }

        private void GenerateCustomPropNodes(List<UltraTreeNode> levelOneNodes, string customProperty)
        {
            // Distinct values of the property among nodes that carry it, sorted. The name
            // comparison is an exact, case-sensitive string.Equals, and nodes without the property
            // appear in no group.
            var uniqueKeys =
                mapData.Nodes.Where( d => d.DiscoveryResult.CustomProperties
                    .FirstOrDefault(x => x.Name.Equals(customProperty)) != null
                ).Select(d =>
                            d.DiscoveryResult.CustomProperties
                            .First(x => x.Name.Equals(customProperty)).Value)
                .Distinct().OrderBy(p => p);

            foreach (var groupName in uniqueKeys)
            {
                var rootNode = GenerateRootNode(groupName, groupName, null);

                // Members are nodes with any property entry of that name whose value equals the
                // group value, ordered by DisplayName.
                var groupNodes = mapData.Nodes.Where(x => x.DiscoveryResult.CustomProperties.FirstOrDefault(d => d.Name.Equals(customProperty) && d.Value.Equals(groupName)) != null)                    
                    .OrderBy(x => x.DiscoveryResult.DisplayName);

                foreach (var node in groupNodes)
                    rootNode.Nodes.Add(GenerateLevelTwoNode(node, rootNode.Key));

                if (!groupNodes.Any()) continue;
                // An empty value becomes the first group and gets the localized unknown caption.
                if (string.IsNullOrEmpty(groupName))
                {
                    levelOneNodes.Insert(0, rootNode);
                    rootNode.Text = ValteMex.NTM.Client.Properties.Resources.LSGUICODE_AK0_72;
                }
                else
                {
                    levelOneNodes.Add(rootNode);
                }

            }
        }

        private void GenerateSubnetNodes(List<UltraTreeNode> levelOneNodes)
        {
            // Without a map file path nothing is added, not even the unknown group, so the tree
            // then holds only the select-all row.
            if (string.IsNullOrEmpty(mapData.MapPath))
                return;
        
            UltraTreeNode rootNode;
            List<NodeIPAddress> lstNodeIPAddress;

            // Opens the map's SQLite store, with the password taken from CredentialsCache through
            // the callback, and reads all IP address rows. ToList materializes them before the
            // provider is disposed at the end of the block.
            using (var provider = new SQLiteConnectionProvider(
                            this.mapData.MapPath,
                            null,
                            () => CredentialsCache.Instance.GetMapPassword(this.mapData.MapPath)))
            {
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(new DefaultStorage(provider));

                lstNodeIPAddress = factory.GetDataAccessor<IIpAddressesDataAccessor>().FetchAll().ToList();
            }

            var nodesWithSubnet = new List<NodeData>();
            foreach (var item in GetSubnets(lstNodeIPAddress))
            {
                // Caption and key are "<SubnetIP>/<result of SubnetToCIDR for the mask>".
                var name = string.Format("{0}/{1}", item.Item1.SubnetIP, SubnetHelper.SubnetToCIDR(item.Item1.SubnetMask.ToString(CultureInfo.InvariantCulture)));
                rootNode = GenerateRootNode(name, name, (Bitmap)NTM.Client.Properties.Resources.ResourceManager.GetObject("Subnet_16x16_02"));

                // Members are found by matching the address rows' NodeId against
                // DiscoveryResult.NodeID. A node with addresses in several subnets appears in each
                // of them.
                var groupNodes = mapData.Nodes.Where(n => item.Item2.Any(a => a.Equals(n.DiscoveryResult.NodeID))).ToList();
                foreach (var node in groupNodes)
                    rootNode.Nodes.Add(GenerateLevelTwoNode(node, rootNode.Key));

                // Subnets with no map node are dropped and do not count as covered.
                if (!groupNodes.Any()) continue;
                levelOneNodes.Add(rootNode);

                // Collects covered nodes so the unknown group below can take the rest.
                nodesWithSubnet.AddRange(groupNodes);
            }

            // The key is the literal "Unknown" and the caption is localized. The group takes every
            // node not placed in a subnet group, including nodes whose address rows have no mask.
            rootNode = GenerateRootNode("Unknown", ValteMex.NTM.Client.Properties.Resources.LSGUICODE_AK0_72,(Bitmap)NTM.Client.Properties.Resources.ResourceManager.GetObject("Subnet_16x16_02"));
            foreach (var node in mapData.Nodes.Where(n => !nodesWithSubnet.Any(a => a.DiscoveryResult.NodeID.Equals(n.DiscoveryResult.NodeID))).ToList())
                rootNode.Nodes.Add(GenerateLevelTwoNode(node, rootNode.Key));
            if (rootNode.Nodes.Count > 0)
                levelOneNodes.Insert(0, rootNode);
        }

        /// <summary>
        /// Splits nodes that have the Shadow role by how many edges touch them: more than one edge
        /// puts a node in the first group, zero or one in the second. Example: edges A→S and S→B
        /// give S a count of 2, so it goes to the first group. Nodes without the Shadow role appear
        /// in neither group, and a group without members is left out.
        /// </summary>
        private void GenerateShadowNodes(List<UltraTreeNode> levelOneNodes)
        {
            var mapNodes = mapData.Nodes.Where(n => n.DiscoveryResult.Roles.Any(i => i.Equals(NodeRole.Shadow))).ToList();

            var nodesMulti = mapNodes.Where(n => mapData.Edges.Count(e => e.TargetNodeId.Equals(n.DiscoveryResult.NodeID) || e.SourceNodeId.Equals(n.DiscoveryResult.NodeID)) > 1);
            var rootNode = GenerateRootNode("ShadowNodesMulti", ValteMex.NTM.Client.Properties.Resources.LSGUICODE_AK0_84, null);
            foreach (var node in nodesMulti)
                rootNode.Nodes.Add(GenerateLevelTwoNode(node, rootNode.Key));
            if (rootNode.Nodes.Count > 0)
                levelOneNodes.Add(rootNode);

            var nodesSingle = mapNodes.Where(n => mapData.Edges.Count(e => e.TargetNodeId.Equals(n.DiscoveryResult.NodeID) || e.SourceNodeId.Equals(n.DiscoveryResult.NodeID)) <= 1);
            rootNode = GenerateRootNode("ShadowNodesSingle", ValteMex.NTM.Client.Properties.Resources.LSGUICODE_AK0_85, null);
            foreach (var node in nodesSingle)
                rootNode.Nodes.Add(GenerateLevelTwoNode(node, rootNode.Key));
            if (rootNode.Nodes.Count > 0)
                levelOneNodes.Add(rootNode);

        }

        /// <summary>
        /// Groups address rows by subnet, using Subnet equality on objects built from each row's IP
        /// and mask. Rows with no mask are skipped. A node id is appended once per row, so the same
        /// id can repeat in a list. The result is ordered by SubnetIP.
        /// </summary>
        private IEnumerable<Tuple<Subnet, List<int>>> GetSubnets(IEnumerable<NodeIPAddress> lstNodeIPAddress)
        {
            var lstSubnets = new List<Tuple<Subnet, List<int>>>();

            foreach (var ipAddress in lstNodeIPAddress)
            {
                Subnet subnet;
                if (!string.IsNullOrEmpty(ipAddress.SubnetMask))
                {
                    subnet = new Subnet(ipAddress.IPAddress, ipAddress.SubnetMask);
                    var element = lstSubnets.FirstOrDefault(s => s.Item1.Equals(subnet));
                    if (element == null)
                        lstSubnets.Add(new Tuple<Subnet, List<int>>(subnet, new List<int> { ipAddress.NodeId }));
                    else
                        element.Item2.Add(ipAddress.NodeId);
                }
            }
            return lstSubnets.OrderBy(n => n.Item1.SubnetIP);
        }

        /// <summary>
        /// Generates root node. That will be built above the grouped by node collection.
        /// </summary>
        /// <param name="key">node key</param>
        /// <param name="value">node display value</param>
        /// <param name="ico">icon</param>
        /// <returns>root node.</returns>
        private UltraTreeNode GenerateRootNode(string key, string value, Bitmap ico)
        {
            // An empty caption falls back to the key. This happens, for example, when GetRoleName
            // finds no resource for a role.
            if (string.IsNullOrEmpty(value)) value = key;
            // Groups have check-box style and start checked, which is why the select-all row also
            // starts checked.
            var rootNode = new UltraTreeNode(key, value) { Override = { NodeStyle = NodeStyle.CheckBox }, CheckedState = CheckState.Checked };
            if (ico != null) rootNode.LeftImages.Add(ico);
            return rootNode;
        }

        /// <summary>
        /// Generates node object.
        /// </summary>
        /// <param name="node">node.</param>
        /// <param name="levelOneKey">Key for root node</param>
        /// <returns>Node object.</returns>
        private UltraTreeNode GenerateLevelTwoNode(NodeData node, string levelOneKey)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            // Example key: a node with NodeID 42 under group key "Router" gets "Router|42". Code
            // that splits on '|' expects the node id at index 1.
            string nodeKey = string.Format("{0}|{1}", levelOneKey, node.DiscoveryResult.NodeID.ToString(CultureInfo.InvariantCulture));
            var value = node.DiscoveryResult.DisplayName;
            // Tag holds the NodeData; UltraTreeMouseUp and the expand and collapse handlers use a
            // non-null Tag to tell map-node rows from group rows.
            UltraTreeNode childNode = new UltraTreeNode(nodeKey, value) { Tag = node };
            childNode.LeftImages.Add(IconManager.Instance.GetIcon(node.DiscoveryResult.Roles, ImageHelper.XtraSmallIconSize));
            // Keeps room for a check box so child captions line up with the group rows, though
            // children do not get check-box style.
            childNode.Override.ReserveCheckBoxSpace = DefaultableBoolean.True;
            return childNode;
        }

        /// <summary>
        /// Raised when node expanded.
        /// </summary>
        /// <param name="sender">Ultra tree</param>
        /// <param name="e">e</param>
        private void UltraTreeAfterExpand(object sender, NodeEventArgs e)
        {
            UpdateAndNotifyPreferredSize();
            SetTopNode();
            // Only map-node rows, which carry a Tag, are passed on as AfterNodeDoubleClick.
            if (e.TreeNode.Tag != null)
                OnNodeDoubleClick(e);
        }

        private void UltraTreeAfterCollapse(object sender, NodeEventArgs e)
        {
            SetTopNode();
            if (e.TreeNode.Tag != null)
                OnNodeDoubleClick(e);
        }

        private void UltraTreeBeforeExpand(object sender, CancelableNodeEventArgs e)
        {
            // Saves the current top row before the tree changes its rows, for SetTopNode.
            _topNode = ultraTree.TopNode;
        }

        private void UltraTreeBeforeCollapse(object sender, CancelableNodeEventArgs e)
        {
            _topNode = ultraTree.TopNode;
        }

        /// <summary>
        /// Sets added branch first node on top.
        /// </summary>
        private void SetTopNode()
        {
            UltraTreeNode bufferTopNode = ultraTree.TopNode;
            try
            {
                ultraTree.TopNode = _topNode;
            }
            catch (Exception)
            {
                ultraTree.TopNode = bufferTopNode;
            }
        }

        private void OnNodeDoubleClick(NodeEventArgs e)
        {
            var handler = AfterNodeDoubleClick;
            if (handler != null) handler(this, e);
        }

        private void UpdateAndNotifyPreferredSize()
        {
            // Example: panel1 is 30 high, and the visible rows are select-all, a collapsed group
            // and an expanded group with three visible children. The result is 30 + 22 + 22 + (22
            // + 3×22) = 162.
            CalculatedPreferredSize = panel1.Height;
            foreach (UltraTreeNode child in ultraTree.Nodes.Cast<UltraTreeNode>().Where(child => child.Visible))
            {
                CalculatedPreferredSize += GetNodeAreaPrefferedSize(child);
            }
            OnSizeChangeRequested();
        }

        private static int GetNodeAreaPrefferedSize(UltraTreeNode node)
        {
            // Each node counts 22 pixels. Its visible children are added recursively only while
            // the node is expanded.
            int value = 22;
            if (node.Expanded)
            {
                value += node.Nodes.Cast<UltraTreeNode>().Where(child => child.Visible).Sum(child => GetNodeAreaPrefferedSize(child));
            }
            return value;
        }

        private string GetRoleName(NodeRole nodeRole)
        {
            // Reads the string resource named "NodeRole_" plus the enum name, for example
            // "NodeRole_Router"; a missing resource gives null.
            return (string)Resources.ResourceManager.GetObject(string.Format("NodeRole_{0}", nodeRole));
        }

        private void FocusThisNodeToolStripMenuItemClick(object sender, EventArgs e)
        {
            // Focusing reuses the AfterNodeDoubleClick event with the right-clicked row.
            OnNodeDoubleClick(new NodeEventArgs((UltraTreeNode)contextMenuStrip.Tag));
        }

        private void DeleteNodeToolStripMenuItemClick(object sender, EventArgs e)
        {
            // Only raises the event with the right-clicked row; the tree is not changed here.
            var handler = AfterDeleteNodeClick;
            if (handler != null) handler(this, new NodeEventArgs((UltraTreeNode)contextMenuStrip.Tag));
        }

        private void NodeDetailsToolStripMenuItemClick(object sender, EventArgs e)
        {
            var handler = AfterNodeDetailsClick;
            if (handler != null) handler(this, new NodeEventArgs((UltraTreeNode)contextMenuStrip.Tag));
        }

        private void ContextMenuStripOpening(object sender, CancelEventArgs e)
        {
            // The toolset items are enabled only when ToolsStarter reports the toolset as
            // installed, and the "get these tools" item and its separator are shown only when it
            // is not.
            toolsetTraceRouteToolStripMenuItem.Enabled = enhancedPingToolStripMenuItem.Enabled = lookupHostnameToolStripMenuItem.Enabled = lookupIPAddressToolStripMenuItem.Enabled = cpuGaugeToolStripMenuItem.Enabled = switchportMapperToolStripMenuItem.Enabled = ValteMex.NTM.Client.Tools.ToolsStarter.IsToolsetInstalled();
            getTheseToolsMenuItem.Visible = getToolSetSeparator.Visible = !ValteMex.NTM.Client.Tools.ToolsStarter.IsToolsetInstalled();
        }

        private void GroupComboBoxSelectedValueChanged(object sender, EventArgs e)
        {
            var selectedItem = GroupComboBox.SelectedItem;
            // Any selection that is not a DropDownItem, such as null, is ignored.
            if (!(selectedItem is DropDownItem)) return;
            var selectedValue = (DropDownItem)selectedItem;
            {
                // Order matters: the rebuild comes first, listeners then see the new rows, and
                // UpdateTree finally applies hidden flags, the select-all state and the size.
                BuildTree(selectedValue);
                if (AfterGroupSelect.GetInvocationList().Length > 0)
                    AfterGroupSelect(sender, e);
                this.UpdateTree();

                // Records the chosen grouping's display text as a usage statistic.
                StatStorage.Write("NTM", StatStorage.CommonAppEvents.ObjectGroupedByProperty, selectedValue.Value);
            }
        }

        private void ContextMenuStripOpened(object sender, EventArgs e)
        {
            // Ping and trace route are disabled first, so they stay off when no map or no matching
            // node is found.
            pingToolStripMenuItem.Enabled = false;
            traceRouteToolStripMenuItem.Enabled = false;

            if (mapData == null) return;

            UltraTreeNode node = (UltraTreeNode)contextMenuStrip.Tag;
            // The row in Tag always has a "group|id" key, because UltraTreeMouseUp opens the menu
            // only for tagged rows.
            var nodeData = mapData.Nodes.FirstOrDefault(
                n => n.DiscoveryResult.NodeID.ToString(CultureInfo.InvariantCulture) == node.Key.Split('|')[1]);
            if (nodeData == null)
                return;


            // Nodes with the MPLSCloud role hide the details, toolset, Windows tools and custom
            // tools entries and both separators; for other nodes they are shown.
            nodeDetailsToolStripMenuItem.Visible = toolsetToolStripMenuItem.Visible = wintoolsToolStripMenuItem.Visible = customToolsToolStripMenuItem.Visible =
            toolStripSeparator2.Visible = toolStripSeparator3.Visible =
            !nodeData.DiscoveryResult.Roles.Contains(NodeRole.MPLSCloud);

            // Ping and trace route need an IP address on the node.
            pingToolStripMenuItem.Enabled = nodeData.DiscoveryResult.IPAddress != null;
            traceRouteToolStripMenuItem.Enabled = nodeData.DiscoveryResult.IPAddress != null;
        }

        private void UltraTreeAfterSelect(object sender, SelectEventArgs args)
        {
            if (AfterSelect.GetInvocationList().Length > 0)
                AfterSelect(sender, args);
        }

        /// <summary>
        /// Runs with the flag cleared. Unchecking a group unchecks select-all. Checking a group
        /// checks select-all only when every visible group is now checked.
        /// </summary>
        private void CheckOrUncheckSelectAllNode(NodeEventArgs args)
        {
            UltraTreeNode selectAllNode = ultraTree.Nodes.Cast<UltraTreeNode>().FirstOrDefault(node => node.Key == SELECT_ALL_NODE_NAME);
            if (selectAllNode != null)
            {
                if (args.TreeNode.CheckedState == CheckState.Unchecked)
                {
                    if (selectAllNode.CheckedState == CheckState.Checked)
                    {
                        selectAllNode.CheckedState = CheckState.Unchecked;
                    }
                }
                else
                {
                    if (ultraTree.Nodes.Cast<UltraTreeNode>().Where(node => node.Visible).Where(node => node.Key != SELECT_ALL_NODE_NAME).All(node => (node.CheckedState == CheckState.Checked))
                        && selectAllNode.CheckedState == CheckState.Unchecked)
                    {
                        selectAllNode.CheckedState = CheckState.Checked;
                    }
                }
            }
        }

        private void SelectAllNodesInTree(object sender, NodeEventArgs args)
        {
            // Lists every group, hidden or visible, whose state differs from the select-all row's
            // new state and passes the list to listeners; the groups' own CheckedState is not
            // changed here.
            if (SelectAllCheck.GetInvocationList().Length > 0)
            {
                List<UltraTreeNode> changedNodesList = new List<UltraTreeNode>();
                foreach (UltraTreeNode node in ultraTree.Nodes.Cast<UltraTreeNode>().Where(node => node.Key != SELECT_ALL_NODE_NAME))
                {
                    if (!node.CheckedState.Equals(args.TreeNode.CheckedState))
                    {
                        changedNodesList.Add(node);
                    }
                }

                SelectAllCheck(sender, new SelectAllEventArgs(changedNodesList.ToArray(), args.TreeNode.CheckedState));
            }
        }

        private void UltraTreeAfterCheck(object sender, NodeEventArgs args)
        {
            if (_isSelectAllCheckHandlerActivated)
            {
                // Clearing the flag makes any check changes made below come back to this handler
                // without effect.
                _isSelectAllCheckHandlerActivated = false;
                if (args.TreeNode.Key == SELECT_ALL_NODE_NAME)
                {
                    SelectAllNodesInTree(sender, args);
                }
                else
                {
                    CheckOrUncheckSelectAllNode(args);
                }
                _isSelectAllCheckHandlerActivated = true;
                // AfterCheck is not raised for the select-all row; that case goes through
                // SelectAllCheck instead.
                if (AfterCheck.GetInvocationList().Length > 0 && args.TreeNode.Key != SELECT_ALL_NODE_NAME)
                {
                    var handler = args;
                    // In subnet and VLAN grouping one map node can sit under several groups, so
                    // listeners get a filtered copy of the toggled group.
                    if (GroupComboBox.SelectedIndex == 4 || GroupComboBox.SelectedIndex == 5) //Network Subnet Group && Vlans Group
                        handler = FilterMultiGroupNodes(args);
                    AfterCheck(sender, handler);
                }
            }
        }

        /// <summary>
        /// Builds a detached copy of the toggled group that holds only the keys of children whose
        /// state should follow the toggle. Children are compared with other rows by the node id
        /// after '|'. When checking, a child is removed only if no checked group contains that id;
        /// the toggled group is checked by now and contains it. When unchecking, a child is removed
        /// if some other checked group still contains it. Example: node 7 under VLAN 10 and VLAN
        /// 20, both checked; unchecking VLAN 10 drops "…|7" from the copy.
        /// </summary>
        private NodeEventArgs FilterMultiGroupNodes(NodeEventArgs args)
        {
            // The copy carries only the key and check state; children are copied by key, without
            // Tag.
            NodeEventArgs clonedArgs = new NodeEventArgs(new UltraTreeNode(args.TreeNode.Key));
            clonedArgs.TreeNode.CheckedState = args.TreeNode.CheckedState;
            var cloenNodes = new List<UltraTreeNode>();
            ((args.TreeNode.Nodes as IEnumerable).Cast<UltraTreeNode>()).ToList().ForEach(n => { cloenNodes.Add(new UltraTreeNode(n.Key)); });
            if (clonedArgs.TreeNode.CheckedState == CheckState.Checked)
            {
                foreach (var node in cloenNodes.ToList())
                {
                    if (!ultraTree.Nodes.Cast<UltraTreeNode>().Where(n => n.CheckedState == CheckState.Checked)
                        .Any(n => n.Nodes.Cast<UltraTreeNode>().Any(k => k.Key.Split('|')[1].Equals(node.Key.Split('|')[1]))))
                            cloenNodes.RemoveAll(n => n.Key.Equals(node.Key));
                }
            }
            else if (clonedArgs.TreeNode.CheckedState == CheckState.Unchecked)
            {
                foreach (var node in cloenNodes.ToList())
                {
                    if (ultraTree.Nodes.Cast<UltraTreeNode>().Where(n => n.CheckedState == CheckState.Checked)
                        .Any(n => n.Nodes.Cast<UltraTreeNode>().Any(k => k.Key.Split('|')[1].Equals(node.Key.Split('|')[1]))))
                            cloenNodes.RemoveAll(n => n.Key.Equals(node.Key));
                }
            }
            clonedArgs.TreeNode.Nodes.AddRange(cloenNodes.ToArray());

            return clonedArgs;
        }

        private void CustomToolsToolStripMenuItemMouseEnter(object sender, EventArgs e)
        {
            // Reloads the submenu when it has items and its first item is hidden.
            if (customToolsToolStripMenuItem.HasDropDownItems && !customToolsToolStripMenuItem.DropDownItems[0].Visible)
            {
                LoadCustomTools();
            }
        }

        /// <summary>
        /// Each tool handler starts from {"Tool": name}, adds "IP" when the right-clicked row's
        /// node is found and has an address, and starts the tool even when no IP was added.
        /// </summary>
        private void RemoteDesktopToolStripMenuItemClick(object sender, EventArgs e)
        {
            var arg = new Dictionary<string, string>() { { "Tool", ToolsStarter.KnownTools.WindowsRdp.ToString() } };
            if (mapData != null)
            {
                UltraTreeNode node = (UltraTreeNode)contextMenuStrip.Tag;
                var nodeData = mapData.Nodes.FirstOrDefault(
                    n => n.DiscoveryResult.NodeID.ToString(CultureInfo.InvariantCulture) == node.Key.Split('|')[1]);
                if (nodeData != null && nodeData.DiscoveryResult.IPAddress != null)
                {
                    arg.Add("IP", nodeData.DiscoveryResult.IPAddress.ToString());
                }
            }
            ToolsStarter.StartTool(arg);
        }

        private void TraceRouteToolStripMenuItemClick(object sender, EventArgs e)
        {
            // Same argument pattern as remote desktop, for the Windows trace route tool.
            var arg = new Dictionary<string, string>() { { "Tool", ToolsStarter.KnownTools.WindowsTraceRoute.ToString() } };
            if (mapData != null)
            {
                UltraTreeNode node = (UltraTreeNode)contextMenuStrip.Tag;
                var nodeData = mapData.Nodes.FirstOrDefault(
                    n => n.DiscoveryResult.NodeID.ToString(CultureInfo.InvariantCulture) == node.Key.Split('|')[1]);
                if (nodeData != null && nodeData.DiscoveryResult.IPAddress != null)
                {
                    arg.Add("IP", nodeData.DiscoveryResult.IPAddress.ToString());
                }
            }
            ToolsStarter.StartTool(arg);
        }

        private void PingToolStripMenuItemClick(object sender, EventArgs e)
        {
            // Same argument pattern, for the Windows ping tool.
            var arg = new Dictionary<string, string>() { { "Tool", ToolsStarter.KnownTools.WindowsPing.ToString() } };
            if (mapData != null)
            {
                UltraTreeNode node = (UltraTreeNode)contextMenuStrip.Tag;
                var nodeData = mapData.Nodes.FirstOrDefault(
                    n => n.DiscoveryResult.NodeID.ToString(CultureInfo.InvariantCulture) == node.Key.Split('|')[1]);
                if (nodeData != null && nodeData.DiscoveryResult.IPAddress != null)
                {
                    arg.Add("IP", nodeData.DiscoveryResult.IPAddress.ToString());
                }
            }
            ToolsStarter.StartTool(arg);
        }

        private void TelnetToolStripMenuItemClick(object sender, EventArgs e)
        {
            // Same argument pattern, for the Windows telnet tool.
            var arg = new Dictionary<string, string>() { { "Tool", ToolsStarter.KnownTools.WindowsTelnet.ToString() } };
            if (mapData != null)
            {
                UltraTreeNode node = (UltraTreeNode)contextMenuStrip.Tag;
                var nodeData = mapData.Nodes.FirstOrDefault(
                    n => n.DiscoveryResult.NodeID.ToString(CultureInfo.InvariantCulture) == node.Key.Split('|')[1]);
                if (nodeData != null && nodeData.DiscoveryResult.IPAddress != null)
                {
                    arg.Add("IP", nodeData.DiscoveryResult.IPAddress.ToString());
                }
            }
            ToolsStarter.StartTool(arg);
        }

        private void ToolsetTraceRouteToolStripMenuItemClick(object sender, EventArgs e)
        {
            // Same argument pattern, for the toolset trace route.
            var arg = new Dictionary<string, string>() { { "Tool", ToolsStarter.KnownTools.ToolsetTraceRoute.ToString() } };
            if (mapData != null)
            {
                UltraTreeNode node = (UltraTreeNode)contextMenuStrip.Tag;
                var nodeData = mapData.Nodes.FirstOrDefault(
                    n => n.DiscoveryResult.NodeID.ToString(CultureInfo.InvariantCulture) == node.Key.Split('|')[1]);
                if (nodeData != null && nodeData.DiscoveryResult.IPAddress != null)
                {
                    arg.Add("IP", nodeData.DiscoveryResult.IPAddress.ToString());
                }
            }
            ToolsStarter.StartTool(arg);
        }

        private void EnhancedPingToolStripMenuItemClick(object sender, EventArgs e)
        {           
            var arg = new Dictionary<string, string>() { { "Tool", ToolsStarter.KnownTools.ToolsetPing.ToString() } };
            if (mapData != null)
            {
                UltraTreeNode node = (UltraTreeNode)contextMenuStrip.Tag;
                var nodeData = mapData.Nodes.FirstOrDefault(
                    n => n.DiscoveryResult.NodeID.ToString(CultureInfo.InvariantCulture) == node.Key.Split('|')[1]);
                if (nodeData != null && nodeData.DiscoveryResult.IPAddress != null)
                {
                    arg.Add("IP", nodeData.DiscoveryResult.IPAddress.ToString());
                    // Hostname falls back to the IP text when the node has no host name.
                    arg.Add("Hostname",
                                        string.IsNullOrEmpty(nodeData.DiscoveryResult.HostName)
                                            ? nodeData.DiscoveryResult.IPAddress.ToString()
                                            : nodeData.DiscoveryResult.HostName);                    
                }
            }
            ToolsStarter.StartTool(arg);
        }

        private void SwitchportMapperToolStripMenuItemClick(object sender, EventArgs e)
        {
            var arg = new Dictionary<string, string>() { { "Tool", ToolsStarter.KnownTools.ToolsetSwitchPortMapper.ToString() } };
            if (mapData != null)
            {
                UltraTreeNode node = (UltraTreeNode)contextMenuStrip.Tag;
                var nodeData = mapData.Nodes.FirstOrDefault(
                    n => n.DiscoveryResult.NodeID.ToString(CultureInfo.InvariantCulture) == node.Key.Split('|')[1]);
                if (nodeData != null && nodeData.DiscoveryResult.IPAddress != null)
                {
                    SnmpCredentialsV2 snmpCreds;
                    // A community string is looked up only for SNMP v1 or v2c nodes that have a
                    // credential id. Any exception from the lookup leaves snmpCreds null, and the
                    // tool starts without "Community".
                    if (nodeData.DiscoveryResult.CredentialId != null && (nodeData.DiscoveryResult.SnmpVersion.Equals(SNMPVersion.SNMP2c)
                        || nodeData.DiscoveryResult.SnmpVersion.Equals(SNMPVersion.SNMP1)))
                    {
                        try
                        {
                            snmpCreds = GetSnmpCred(nodeData.DiscoveryResult.CredentialId);
                        }
                        catch
                        {
                            snmpCreds = null;
                        }
                    }
                    else
                        snmpCreds = null;

                    arg.Add("IP", nodeData.DiscoveryResult.IPAddress.ToString());
                    if (snmpCreds != null)
                    {
                        arg.Add("Community", snmpCreds.Community);
                    }
                }
            }
            ToolsStarter.StartTool(arg);
        }

        private void LookupHostnameToolStripMenuItemClick(object sender, EventArgs e)
        {
            // Only "Hostname" is added here, and only when HostName is not null.
            var arg = new Dictionary<string, string>() { { "Tool", ToolsStarter.KnownTools.ToolsetLookupHostname.ToString() } };
            if (mapData != null)
            {
                UltraTreeNode node = (UltraTreeNode)contextMenuStrip.Tag;
                var nodeData = mapData.Nodes.FirstOrDefault(
                    n => n.DiscoveryResult.NodeID.ToString(CultureInfo.InvariantCulture) == node.Key.Split('|')[1]);
                if (nodeData != null && nodeData.DiscoveryResult.HostName != null)
                {
                    arg.Add("Hostname", nodeData.DiscoveryResult.HostName);
                }
            }
            ToolsStarter.StartTool(arg);
        }

        private void LookupIpAddressToolStripMenuItemClick(object sender, EventArgs e)
        {
            // Same argument pattern, passing the IP to the lookup tool.
            var arg = new Dictionary<string, string>() { { "Tool", ToolsStarter.KnownTools.ToolsetLookupIp.ToString() } };
            if (mapData != null)
            {
                UltraTreeNode node = (UltraTreeNode)contextMenuStrip.Tag;
                var nodeData = mapData.Nodes.FirstOrDefault(
                    n => n.DiscoveryResult.NodeID.ToString(CultureInfo.InvariantCulture) == node.Key.Split('|')[1]);
                if (nodeData != null && nodeData.DiscoveryResult.IPAddress != null)
                {
                    arg.Add("IP", nodeData.DiscoveryResult.IPAddress.ToString());
                }
            }
            ToolsStarter.StartTool(arg);
        }

        private void CpuGaugeToolStripMenuItemClick(object sender, EventArgs e)
        {
            var arg = new Dictionary<string, string>() { { "Tool", ToolsStarter.KnownTools.ToolsetCpu.ToString() } };
            if (mapData != null)
            {
                UltraTreeNode node = (UltraTreeNode)contextMenuStrip.Tag;
                var nodeData = mapData.Nodes.FirstOrDefault(
                    n => n.DiscoveryResult.NodeID.ToString(CultureInfo.InvariantCulture) == node.Key.Split('|')[1]);
                if (nodeData != null && nodeData.DiscoveryResult.IPAddress != null)
                {
                    // As in the switch port mapper, "Community" is added only for v1 or v2c nodes
                    // with a credential id, and a failed lookup is ignored.
                    if (nodeData.DiscoveryResult.CredentialId != null)
                    {
                        if (nodeData.DiscoveryResult.SnmpVersion.Equals(SNMPVersion.SNMP2c)
                            || nodeData.DiscoveryResult.SnmpVersion.Equals(SNMPVersion.SNMP1))
                        {
                            try
                            {
                                arg.Add("Community", GetSnmpCred(nodeData.DiscoveryResult.CredentialId).Community);
                            }
                            catch {}
                        }
                    }

                    arg.Add("IP", nodeData.DiscoveryResult.IPAddress.ToString());
                }
            }
            ToolsStarter.StartTool(arg);
        }

        private SnmpCredentialsV2 GetSnmpCred(int? credentialId)
        {
            // A null id returns null without opening the store.
            if (credentialId == null)
                return null;
            
            // Each call opens the map's SQLite store and builds a credentials manager on it. The
            // connection is disposed on return, after the credential has been read.
            using (var provider = new SQLiteConnectionProvider(
                mapData.MapPath,
                string.Empty,
                () => CredentialsCache.Instance.GetMapPassword(this.mapData.MapPath)))
            {
                var storage = new DefaultStorage(provider);
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(storage);
                var credMgr = new CredentialsManagerBuilder().Build(factory);
               return credMgr.GetCredential<SnmpCredentialsV2>((int)credentialId);
            }
        }

        private void LoadCustomTools()
        {
            // Removes every item whose Name ends in "_CustomTool". That includes the create item,
            // named "_CustomTool", so the menu does not collect duplicates when it is reloaded.
            foreach (ToolStripMenuItem item in customToolsToolStripMenuItem.DropDownItems.Cast<ToolStripMenuItem>().Where(item => item.Name.EndsWith("_CustomTool")).ToList())
            {
                customToolsToolStripMenuItem.DropDownItems.Remove(item);
            }
            // One menu item per entry from CustomToolsManager, captioned with the entry's key.
            foreach (var entry in CustomToolsManager.GetTools())
            {
                var item = new ToolStripMenuItem(entry.Key)
                               {
                                   Name = string.Format("{0}_CustomTool", entry.Key)
                               };
                item.Click += OnToolClick(entry.Value);
                customToolsToolStripMenuItem.DropDownItems.Add(item);
            }
            // The create item always goes last and opens CustomToolCreator as a modal dialog.
            var create = new ToolStripMenuItem(Resources.LSGUICODE_VB0_70) { Name = "_CustomTool", };
            create.Click += (sender, args) =>
            {
                var form = new CustomToolCreator();
                form.ShowDialog();
            };
            customToolsToolStripMenuItem.DropDownItems.Add(create);
        }

        private EventHandler OnToolClick(CustomToolDefinition customTool)
        {
            // Each returned handler captures its own CustomToolDefinition. It always passes Path,
            // Command and Name, and adds Community, IP and Hostname when the right-clicked node
            // provides them.
            return (sender, args) => {

                                         var arg = new Dictionary<string, string>() { { "Tool", ToolsStarter.KnownTools.Custom.ToString() }, { "Path", customTool.Path }, { "Command", customTool.Command }, { "Name", customTool.Name } };
                                         if (mapData != null)
                                         {
                                             UltraTreeNode node = (UltraTreeNode) contextMenuStrip.Tag;
                                             var nodeData =
                                                 mapData.Nodes.FirstOrDefault(
                                                     n =>
                                                     n.DiscoveryResult.NodeID.ToString(CultureInfo.InvariantCulture) ==
                                                     node.Key.Split('|')[1]);
                                             if (nodeData != null && nodeData.DiscoveryResult.IPAddress != null)
                                             {
                                                 if (nodeData.DiscoveryResult.CredentialId != null)
                                                 {
                                                     if (nodeData.DiscoveryResult.SnmpVersion.Equals(
                                                         SNMPVersion.SNMP2c)
                                                         ||
                                                         nodeData.DiscoveryResult.SnmpVersion.Equals(SNMPVersion.SNMP1))
                                                     {
                                                         try
                                                         {
                                                             arg.Add(
                                                                 "Community",
                                                                 GetSnmpCred(nodeData.DiscoveryResult.CredentialId).
                                                                     Community);
                                                         }
                                                         catch
                                                         {
                                                             // can't get snmp cred? you lost community data then, try best, try to don't fail the whole open tool action
                                                         }
                                                     }
                                                 }

                                                 // IP is added whenever the node has an address;
                                                 // Hostname only when it is not empty.
                                                 arg.Add("IP", nodeData.DiscoveryResult.IPAddress.ToString());
                                                 if (!string.IsNullOrEmpty(nodeData.DiscoveryResult.HostName))
                                                 {
                                                     arg.Add("Hostname", nodeData.DiscoveryResult.HostName);

                                                 }
                                             }
                                         }
                                         ToolsStarter.StartTool(arg);
                                     };
        }

        private void GetTheseToolsMenuItemClick(object sender, EventArgs e)
        {
            // Hands a string resource to Process.Start, which the shell opens.
            Process.Start(Resources.LSGUICODE_PR_9);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the components container that owns the image list and the context menu.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the header panel with the grouping combo, the tree panel and the context menu
        /// with its submenus, and attaches their handlers; the tree's AfterCollapse is attached
        /// here to UltraTreeAfterExpand.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkTree));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTree.Override _override1 = new Infragistics.Win.UltraWinTree.Override();
            Infragistics.Win.UltraWinScrollBar.ScrollBarLook scrollBarLook1 = new Infragistics.Win.UltraWinScrollBar.ScrollBarLook();
            this.ultraTree = new Infragistics.Win.UltraWinTree.UltraTree();
            this.nodesTreeImageList = new System.Windows.Forms.ImageList(this.components);
            this.GroupByLabel = new System.Windows.Forms.Label();
            this.GroupComboBox = new System.Windows.Forms.ComboBox();
            this.NoObjectsLabel = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.nodeDetailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.focusThisNodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolsetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsetTraceRouteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.enhancedPingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lookupHostnameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lookupIPAddressToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cpuGaugeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.switchportMapperToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.getToolSetSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.getTheseToolsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.wintoolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.remoteDesktopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.traceRouteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.telnetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.customToolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteNodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTree)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraTree
            // 
            appearance1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(appearance1.FontData, "appearance1.FontData");
            resources.ApplyResources(appearance1, "appearance1");
            appearance1.ForceApplyResources = "FontData|";
            this.ultraTree.Appearance = appearance1;
            this.ultraTree.AutoScrollHorizontal = Infragistics.Win.DefaultableBoolean.False;
            this.ultraTree.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.ultraTree.DisplayStyle = Infragistics.Win.UltraWinTree.UltraTreeDisplayStyle.WindowsVista;
            resources.ApplyResources(this.ultraTree, "ultraTree");
            this.ultraTree.DrawsFocusRect = Infragistics.Win.DefaultableBoolean.False;
            this.ultraTree.ExpansionIndicatorSize = new System.Drawing.Size(16, 16);
            this.ultraTree.ImageList = this.nodesTreeImageList;
            this.ultraTree.LeftImagesSize = new System.Drawing.Size(23, 16);
            this.ultraTree.Name = "ultraTree";
            _override1.NodeSpacingAfter = 2;
            this.ultraTree.Override = _override1;
            this.ultraTree.Scrollable = Infragistics.Win.UltraWinTree.Scrollbar.ShowIfNeeded;
            scrollBarLook1.ViewStyle = Infragistics.Win.UltraWinScrollBar.ScrollBarViewStyle.Office2007;
            this.ultraTree.ScrollBarLook = scrollBarLook1;
            this.ultraTree.ShowLines = false;
            this.ultraTree.AfterCollapse += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.UltraTreeAfterExpand);
            this.ultraTree.AfterExpand += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.UltraTreeAfterExpand);
            this.ultraTree.BeforeCollapse += new Infragistics.Win.UltraWinTree.BeforeNodeChangedEventHandler(this.UltraTreeBeforeCollapse);
            this.ultraTree.BeforeExpand += new Infragistics.Win.UltraWinTree.BeforeNodeChangedEventHandler(this.UltraTreeBeforeExpand);
            // 
            // nodesTreeImageList
            // 
            this.nodesTreeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("nodesTreeImageList.ImageStream")));
            this.nodesTreeImageList.TransparentColor = System.Drawing.Color.White;
            this.nodesTreeImageList.Images.SetKeyName(0, "expand.bmp");
            this.nodesTreeImageList.Images.SetKeyName(1, "collapse.bmp");
            this.nodesTreeImageList.Images.SetKeyName(2, "attachchild_16x16.png");
            this.nodesTreeImageList.Images.SetKeyName(3, "placeholder_ball1616.png");
            this.nodesTreeImageList.Images.SetKeyName(4, "unchecked.bmp");
            this.nodesTreeImageList.Images.SetKeyName(5, "checked.bmp");
            // 
            // GroupByLabel
            // 
            resources.ApplyResources(this.GroupByLabel, "GroupByLabel");
            this.GroupByLabel.Name = "GroupByLabel";
            // 
            // GroupComboBox
            // 
            resources.ApplyResources(this.GroupComboBox, "GroupComboBox");
            this.GroupComboBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(246)))), ((int)(((byte)(246)))));
            this.GroupComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.GroupComboBox.FormattingEnabled = true;
            this.GroupComboBox.Name = "GroupComboBox";
            // 
            // NoObjectsLabel
            // 
            resources.ApplyResources(this.NoObjectsLabel, "NoObjectsLabel");
            this.NoObjectsLabel.BackColor = System.Drawing.Color.Transparent;
            this.NoObjectsLabel.ForeColor = System.Drawing.SystemColors.AppWorkspace;
            this.NoObjectsLabel.Name = "NoObjectsLabel";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.GroupByLabel);
            this.panel1.Controls.Add(this.GroupComboBox);
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.NoObjectsLabel);
            this.panel2.Controls.Add(this.ultraTree);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.nodeDetailsToolStripMenuItem,
            this.focusThisNodeToolStripMenuItem,
            this.toolStripSeparator3,
            this.toolsetToolStripMenuItem,
            this.wintoolsToolStripMenuItem,
            this.customToolsToolStripMenuItem,
            this.toolStripSeparator2,
            this.deleteNodeToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuStripOpening);
            this.contextMenuStrip.Opened += new System.EventHandler(this.ContextMenuStripOpened);
            // 
            // nodeDetailsToolStripMenuItem
            // 
            this.nodeDetailsToolStripMenuItem.Name = "nodeDetailsToolStripMenuItem";
            resources.ApplyResources(this.nodeDetailsToolStripMenuItem, "nodeDetailsToolStripMenuItem");
            this.nodeDetailsToolStripMenuItem.Click += new System.EventHandler(this.NodeDetailsToolStripMenuItemClick);
            // 
            // focusThisNodeToolStripMenuItem
            // 
            this.focusThisNodeToolStripMenuItem.Name = "focusThisNodeToolStripMenuItem";
            resources.ApplyResources(this.focusThisNodeToolStripMenuItem, "focusThisNodeToolStripMenuItem");
            this.focusThisNodeToolStripMenuItem.Click += new System.EventHandler(this.FocusThisNodeToolStripMenuItemClick);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // toolsetToolStripMenuItem
            // 
            this.toolsetToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolsetTraceRouteToolStripMenuItem,
            this.enhancedPingToolStripMenuItem,
            this.lookupHostnameToolStripMenuItem,
            this.lookupIPAddressToolStripMenuItem,
            this.cpuGaugeToolStripMenuItem,
            this.switchportMapperToolStripMenuItem,
            this.getToolSetSeparator,
            this.getTheseToolsMenuItem});
            this.toolsetToolStripMenuItem.Name = "toolsetToolStripMenuItem";
            resources.ApplyResources(this.toolsetToolStripMenuItem, "toolsetToolStripMenuItem");
            // 
            // toolsetTraceRouteToolStripMenuItem
            // 
            this.toolsetTraceRouteToolStripMenuItem.Name = "toolsetTraceRouteToolStripMenuItem";
            resources.ApplyResources(this.toolsetTraceRouteToolStripMenuItem, "toolsetTraceRouteToolStripMenuItem");
            this.toolsetTraceRouteToolStripMenuItem.Click += new System.EventHandler(this.ToolsetTraceRouteToolStripMenuItemClick);
            // 
            // enhancedPingToolStripMenuItem
            // 
            this.enhancedPingToolStripMenuItem.Name = "enhancedPingToolStripMenuItem";
            resources.ApplyResources(this.enhancedPingToolStripMenuItem, "enhancedPingToolStripMenuItem");
            this.enhancedPingToolStripMenuItem.Click += new System.EventHandler(this.EnhancedPingToolStripMenuItemClick);
            // 
            // lookupHostnameToolStripMenuItem
            // 
            this.lookupHostnameToolStripMenuItem.Name = "lookupHostnameToolStripMenuItem";
            resources.ApplyResources(this.lookupHostnameToolStripMenuItem, "lookupHostnameToolStripMenuItem");
            this.lookupHostnameToolStripMenuItem.Click += new System.EventHandler(this.LookupHostnameToolStripMenuItemClick);
            // 
            // lookupIPAddressToolStripMenuItem
            // 
            this.lookupIPAddressToolStripMenuItem.Name = "lookupIPAddressToolStripMenuItem";
            resources.ApplyResources(this.lookupIPAddressToolStripMenuItem, "lookupIPAddressToolStripMenuItem");
            this.lookupIPAddressToolStripMenuItem.Click += new System.EventHandler(this.LookupIpAddressToolStripMenuItemClick);
            // 
            // cpuGaugeToolStripMenuItem
            // 
            this.cpuGaugeToolStripMenuItem.Name = "cpuGaugeToolStripMenuItem";
            resources.ApplyResources(this.cpuGaugeToolStripMenuItem, "cpuGaugeToolStripMenuItem");
            this.cpuGaugeToolStripMenuItem.Click += new System.EventHandler(this.CpuGaugeToolStripMenuItemClick);
            // 
            // switchportMapperToolStripMenuItem
            // 
            this.switchportMapperToolStripMenuItem.Name = "switchportMapperToolStripMenuItem";
            resources.ApplyResources(this.switchportMapperToolStripMenuItem, "switchportMapperToolStripMenuItem");
            this.switchportMapperToolStripMenuItem.Click += new System.EventHandler(this.SwitchportMapperToolStripMenuItemClick);
            // 
            // getToolSetSeparator
            // 
            this.getToolSetSeparator.Name = "getToolSetSeparator";
            resources.ApplyResources(this.getToolSetSeparator, "getToolSetSeparator");
            // 
            // getTheseToolsMenuItem
            // 
            this.getTheseToolsMenuItem.Name = "getTheseToolsMenuItem";
            resources.ApplyResources(this.getTheseToolsMenuItem, "getTheseToolsMenuItem");
            this.getTheseToolsMenuItem.Click += new System.EventHandler(this.GetTheseToolsMenuItemClick);
            // 
            // wintoolsToolStripMenuItem
            // 
            this.wintoolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.remoteDesktopToolStripMenuItem,
            this.traceRouteToolStripMenuItem,
            this.pingToolStripMenuItem,
            this.telnetToolStripMenuItem});
            this.wintoolsToolStripMenuItem.Name = "wintoolsToolStripMenuItem";
            resources.ApplyResources(this.wintoolsToolStripMenuItem, "wintoolsToolStripMenuItem");
            // 
            // remoteDesktopToolStripMenuItem
            // 
            this.remoteDesktopToolStripMenuItem.Name = "remoteDesktopToolStripMenuItem";
            resources.ApplyResources(this.remoteDesktopToolStripMenuItem, "remoteDesktopToolStripMenuItem");
            this.remoteDesktopToolStripMenuItem.Click += new System.EventHandler(this.RemoteDesktopToolStripMenuItemClick);
            // 
            // traceRouteToolStripMenuItem
            // 
            this.traceRouteToolStripMenuItem.Name = "traceRouteToolStripMenuItem";
            resources.ApplyResources(this.traceRouteToolStripMenuItem, "traceRouteToolStripMenuItem");
            this.traceRouteToolStripMenuItem.Click += new System.EventHandler(this.TraceRouteToolStripMenuItemClick);
            // 
            // pingToolStripMenuItem
            // 
            this.pingToolStripMenuItem.Name = "pingToolStripMenuItem";
            resources.ApplyResources(this.pingToolStripMenuItem, "pingToolStripMenuItem");
            this.pingToolStripMenuItem.Click += new System.EventHandler(this.PingToolStripMenuItemClick);
            // 
            // telnetToolStripMenuItem
            // 
            this.telnetToolStripMenuItem.Name = "telnetToolStripMenuItem";
            resources.ApplyResources(this.telnetToolStripMenuItem, "telnetToolStripMenuItem");
            this.telnetToolStripMenuItem.Click += new System.EventHandler(this.TelnetToolStripMenuItemClick);
            // 
            // customToolsToolStripMenuItem
            // 
            this.customToolsToolStripMenuItem.Name = "customToolsToolStripMenuItem";
            resources.ApplyResources(this.customToolsToolStripMenuItem, "customToolsToolStripMenuItem");
            this.customToolsToolStripMenuItem.MouseEnter += new System.EventHandler(this.CustomToolsToolStripMenuItemMouseEnter);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // deleteNodeToolStripMenuItem
            // 
            this.deleteNodeToolStripMenuItem.Name = "deleteNodeToolStripMenuItem";
            resources.ApplyResources(this.deleteNodeToolStripMenuItem, "deleteNodeToolStripMenuItem");
            this.deleteNodeToolStripMenuItem.Click += new System.EventHandler(this.DeleteNodeToolStripMenuItemClick);
            // 
            // NetworkTree
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "NetworkTree";
            ((System.ComponentModel.ISupportInitialize)(this.ultraTree)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Top-level rows are the select-all row and the groups; second-level rows are map nodes.
        /// </summary>
        private Infragistics.Win.UltraWinTree.UltraTree ultraTree;
        private System.Windows.Forms.ImageList nodesTreeImageList;
        private System.Windows.Forms.Label GroupByLabel;
        private System.Windows.Forms.ComboBox GroupComboBox;
        private System.Windows.Forms.Label NoObjectsLabel;
        /// <summary>
        /// Header panel; its height is the base of CalculatedPreferredSize.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        /// <summary>
        /// Its Tag holds the right-clicked map-node row while the menu is in use.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem focusThisNodeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nodeDetailsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolsetToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem wintoolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem deleteNodeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem remoteDesktopToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem traceRouteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem telnetToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolsetTraceRouteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem enhancedPingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lookupHostnameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lookupIPAddressToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cpuGaugeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem switchportMapperToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem customToolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem getTheseToolsMenuItem;
        private System.Windows.Forms.ToolStripSeparator getToolSetSeparator;

        /// <summary>
        /// Combo entry: Id is the ValueMember and Value is both the shown text and, for custom
        /// items, the property name. Items are compared by reference.
        /// </summary>
        private class DropDownItem
        {
            public int Id { get; set; }

            public string Value { get; set; }
        }
    }
}
