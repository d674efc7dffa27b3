/*
 * A sidebar panel that shows a checkbox tree of edge display options, starting each box from the
 * keys in DefaultMapDisplayOptions.DisplayEdges. Each option has a fixed string Key, and the
 * options include a LinkSpeed group whose children carry coloured swatches. The constructor order
 * matters: InitializeComponent creates the components container that owns the image list,
 * InitializeTreeView builds the tree and its images, and FillTreeView adds nodes whose LeftImages
 * refer to those image keys. GetTreeState and SetTreeState save and restore checked and expanded
 * flags by Key, two levels deep. The panel height is derived from 22 pixels per visible node.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle;

namespace ValteMex.NTM.Client.UserControls.SidebarControls
{
	/// <summary>
	/// Collapsible sidebar section that hosts one UltraTree and raises
	/// EdgeDisplayOptionsSelectionChanged whenever a node's check box changes, unless the base
	/// control reports IsSuspended.
	/// </summary>
	public class EdgeDisplayOptionsControl : SidebarCollapsibleControl
    {
        /// <summary>
        /// Created in InitializeTreeView rather than in InitializeComponent, so it is null until
        /// the constructor's second step has run.
        /// </summary>
        public UltraTree UltraTree;
        /// <summary>
        /// Owns the ImageList built in InitializeTreeView, so disposing it in Dispose also releases
        /// the swatch images.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Receives the tree as sender and the original NodeEventArgs, so subscribers can read
        /// args.TreeNode.Key to see which option changed.
        /// </summary>
        public event EventHandler<EventArgs> EdgeDisplayOptionsSelectionChanged;

        public EdgeDisplayOptionsControl()
        {
            this.InitializeComponent();
            this.InitializeTreeView();
            this.FillTreeView();

            // The tree is built before it is added because InitializeTreeView reads
            // mainContentPanel.Width to size it.
            this.mainContentPanel.Controls.Add(this.UltraTree);

            // This replaces the Scrollable = Scrollbar.Both set in InitializeTreeView, leaving
            // only a vertical scrollbar.
            this.UltraTree.Scrollable = Scrollbar.Vertical;
            // Each call to OnExpandCollapse returns a new lambda, so the collapse and expand
            // subscriptions are two separate delegates.
            this.UltraTree.AfterCollapse += this.OnExpandCollapse();
            this.UltraTree.AfterExpand += this.OnExpandCollapse();
        }

        /// <summary>
        /// Every tree collapse or expand sets IsCollapsed to true and then calls the base Expand,
        /// so the panel runs its expand logic again after each change in the number of visible
        /// nodes.
        /// </summary>
        private AfterNodeChangedEventHandler OnExpandCollapse()
        {
            return (sender, args) =>
                {
                    this.IsCollapsed = true;
                    this.Expand(); 
                };
        }

        private void InitializeTreeView()
        {
            // Width is copied once from mainContentPanel, and anchoring on all four sides then
            // keeps the tree following that panel as it resizes.
            this.UltraTree = new UltraTree
                {
                    Name = "UltraTree",
                    DrawsFocusRect = DefaultableBoolean.False,
                    DisplayStyle = UltraTreeDisplayStyle.Standard,
                    BorderStyle = UIElementBorderStyle.Solid,
                    ExpansionIndicatorSize = new Size(16, 16),
                    ShowLines = false,
                    Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                    Appearance = { BackColor = Color.Transparent },
                    Override = { NodeSpacingAfter = 2 },
                    Width = this.mainContentPanel.Width,
                    HideSelection = true,
                    Scrollable = Scrollbar.Both
                };
            // The AfterCheck handler is attached before FillTreeView runs.
            this.UltraTree.AfterCheck += this.EdgeDisplayOptionsAfterCheck;
            // Passing this.components adds the list to that container, so InitializeComponent must
            // have run first or the container would be null.
            var imgList = new ImageList(this.components)
                {
                    TransparentColor = Color.Transparent
                };
            // Each key here must match a string passed to LeftImages.Add in GenerateLinkNodes, or
            // that node shows no swatch.
            imgList.Images.Add("imgLinkSpeed1", this.DrawRectangle(Color.FromArgb(168, 112, 0)));
            imgList.Images.Add("imgLinkSpeed10", this.DrawRectangle(Color.FromArgb(102, 204, 102)));
            imgList.Images.Add("imgLinkSpeed100", this.DrawRectangle(Color.FromArgb(73, 210, 242)));
            imgList.Images.Add("imgLinkSpeed1000", this.DrawRectangle(Color.FromArgb(241, 73, 231)));
	        imgList.Images.Add("imgLinkSpeed1GB", this.DrawRectangle(Color.FromArgb(87, 58, 145)));
			imgList.Images.Add("imgLinkSpeed10GB", this.DrawRectangle(Color.FromArgb(255, 130, 19)));
            imgList.Images.Add("imgLinkSpeedUnknown", this.DrawRectangle(Color.FromArgb(183, 183, 183)));
            this.UltraTree.ImageList = imgList;
        }

        private void FillTreeView()
        {
            // Clearing first means a repeated call rebuilds the tree instead of appending a second
            // copy of every option.
            this.UltraTree.Nodes.Clear();

            this.UltraTree.Nodes.Add(new UltraTreeNode
                {
                    Key = "InterfaceName",
                    Text = Resources.LSGUICODE_AK0_45,
                    Override = { NodeStyle = NodeStyle.CheckBox },
                    CheckedState = this.GetChekedState("InterfaceName")
                });

            // Root nodes appear in the order they are added, so the LinkSpeed group shows second,
            // between InterfaceName and Layer2.
            this.UltraTree.Nodes.Add(this.GenerateLinkNodes());

            // Layer2 is held in a local so its VLAN child can be added after the parent is already
            // in the tree.
            UltraTreeNode layer2 = new UltraTreeNode
                {
                    Key = "Layer2",
                    Text = Resources.LSGUICODE_AK0_49,
                    Override = { NodeStyle = NodeStyle.CheckBox },
                    CheckedState = this.GetChekedState("Layer2"),
                    Expanded = true
                };
            this.UltraTree.Nodes.Add(layer2);
            layer2.Nodes.Add(new UltraTreeNode
                {
                    Key = "VLAN",
                    Text = Resources.LSGUICODE_MD0_21,
                    Override = { NodeStyle = NodeStyle.CheckBox },
                    CheckedState = this.GetChekedState("VLAN")
                });

            this.UltraTree.Nodes.Add(new UltraTreeNode
                {
                    Key = "Layer3",
                    Text = Resources.LSGUICODE_AK0_50,
                    Override = { NodeStyle = NodeStyle.CheckBox },
                    CheckedState = this.GetChekedState("Layer3")
                });

            this.UltraTree.Nodes.Add(new UltraTreeNode
                {
                    Key = "Virtualization",
                    Text = Resources.LSGUICODE_VB0_116,
                    Override = { NodeStyle = NodeStyle.CheckBox },
                    CheckedState = this.GetChekedState("Virtualization")
                });

            this.UltraTree.Nodes.Add(new UltraTreeNode
                {
                    Key = "CustomConnections",
                    Text = Resources.LSGUICODE_MD0_15,
                    Override = { NodeStyle = NodeStyle.CheckBox },
                    CheckedState = this.GetChekedState("CustomConnections"),
                });
            
            this.UltraTree.Nodes.Add(new UltraTreeNode
                {
                    Key = "LinkJumps",
                    Text = Resources.LSGUICODE_MD0_32,
                    Override = { NodeStyle = NodeStyle.CheckBox },
                    CheckedState = this.GetChekedState("LinkJumps"),
                });

        }

        /// <summary>
        /// A key that is absent from DisplayEdges yields Unchecked; for example, the VLAN box
        /// starts checked only if DisplayEdges contains "VLAN".
        /// </summary>
        private CheckState GetChekedState(string key)
        {
            return DefaultMapDisplayOptions.DisplayEdges.Contains(key) ? CheckState.Checked : CheckState.Unchecked;
        }

        private UltraTreeNode GenerateLinkNodes()
        {
            // Unlike every other option, the LinkSpeed parent is always created checked rather
            // than through GetChekedState.
            UltraTreeNode linkSpeed = new UltraTreeNode
                {
                    Key = "LinkSpeed",
                    Text = Resources.LSGUICODE_AK0_51,
                    Override = { NodeStyle = NodeStyle.CheckBox },
                    CheckedState = CheckState.Checked,
                    Expanded = true
                };
            // Each speed child follows the same pattern: a checkbox node seeded from DisplayEdges,
            // a swatch key from the image list, and an add under linkSpeed, which sets the display
            // order.
            UltraTreeNode speed1 = new UltraTreeNode
                {
                    Key = "LinkSpeed1",
                    Text = Resources.LSGUICODE_AK0_52,
                    Override = { NodeStyle = NodeStyle.CheckBox },
                    CheckedState = this.GetChekedState("LinkSpeed1")
                };
            speed1.LeftImages.Add("imgLinkSpeed1");
            linkSpeed.Nodes.Add(speed1);
            UltraTreeNode speed10 = new UltraTreeNode
                {
                    Key = "LinkSpeed10",
                    Text = Resources.LSGUICODE_AK0_53,
                    Override = { NodeStyle = NodeStyle.CheckBox },
                    CheckedState = this.GetChekedState("LinkSpeed10")
                };
            speed10.LeftImages.Add("imgLinkSpeed10");
            linkSpeed.Nodes.Add(speed10);
            UltraTreeNode speed100 = new UltraTreeNode
                {
                    Key = "LinkSpeed100",
                    Text = Resources.LSGUICODE_AK0_54,
                    Override = { NodeStyle = NodeStyle.CheckBox },
                    CheckedState = this.GetChekedState("LinkSpeed100")
                };
            speed100.LeftImages.Add("imgLinkSpeed100");
            linkSpeed.Nodes.Add(speed100);
            UltraTreeNode speed1000 = new UltraTreeNode
                {
                    Key = "LinkSpeed1000",
                    Text = Resources.LSGUICODE_AK0_55,
                    Override = { NodeStyle = NodeStyle.CheckBox },
                    CheckedState = this.GetChekedState("LinkSpeed1000")
                };
            speed1000.LeftImages.Add("imgLinkSpeed1000");
            linkSpeed.Nodes.Add(speed1000);
            UltraTreeNode speed1G = new UltraTreeNode
                {
                    Key = "LinkSpeed1GB",
                    Text = Resources.LSGUICODE_AK0_56,
                    Override = { NodeStyle = NodeStyle.CheckBox },
                    CheckedState = this.GetChekedState("LinkSpeed1GB")
                };
            speed1G.LeftImages.Add("imgLinkSpeed1GB");
            linkSpeed.Nodes.Add(speed1G);
            UltraTreeNode speed10G = new UltraTreeNode
                {
                    Key = "LinkSpeed10GB",
                    Text = Resources.LSGUICODE_YP0_111,
                    Override = { NodeStyle = NodeStyle.CheckBox },
                    CheckedState = this.GetChekedState("LinkSpeed10GB")
                };
            speed10G.LeftImages.Add("imgLinkSpeed10GB");
            linkSpeed.Nodes.Add(speed10G);
            UltraTreeNode unknownSpeed = new UltraTreeNode
                {
                    Key = "LinkSpeedUnknown",
                    Text = Resources.LSGUICODE_AK0_28,
                    Override = { NodeStyle = NodeStyle.CheckBox },
                    CheckedState = this.GetChekedState("LinkSpeedUnknown")
                };
            unknownSpeed.LeftImages.Add("imgLinkSpeedUnknown");
            linkSpeed.Nodes.Add(unknownSpeed);
            // The last child has no swatch, so it shows no left image.
            UltraTreeNode linkSpeedText = new UltraTreeNode
                {
                    Key = "LinkSpeedText",
                    Text = Resources.LSGUICODE_AK0_57,
                    Override = { NodeStyle = NodeStyle.CheckBox },
                    CheckedState = this.GetChekedState("LinkSpeedText")
                };
            linkSpeed.Nodes.Add(linkSpeedText);
            return linkSpeed;
        }

        /// <summary>
        /// Produces a 20 by 20 bitmap filled entirely with one colour; the Graphics and brush are
        /// disposed here, while the bitmap is returned to the ImageList that holds it.
        /// </summary>
        private Image DrawRectangle(Color color)
        {
            var image = new Bitmap(
                20,
                20,
                PixelFormat.Format24bppRgb);
            var graph = Graphics.FromImage(image);
            var brush = new SolidBrush(color);
            graph.FillRectangle(brush, 0, 0, 20, 20);
            graph.Dispose();
            brush.Dispose();
            return image;
        }

        /// <summary>
        /// Records root nodes and their direct children only, and any deeper level is not captured;
        /// Children stays unset for roots without children, such as InterfaceName, while LinkSpeed
        /// gets eight entries.
        /// </summary>
        public EdgeDisplayOptionsState GetTreeState()
        {
            var list = new List<TreeNodeState>();
            foreach (var ultraTreeNode in this.UltraTree.Nodes.OfType<UltraTreeNode>())
            {
                var treeNodeState = new TreeNodeState(ultraTreeNode.Key, ultraTreeNode.Expanded, ultraTreeNode.CheckedState == CheckState.Checked);
                list.Add(treeNodeState);

                if (ultraTreeNode.Nodes.Count > 0)
                {
                    treeNodeState.Children = new List<TreeNodeState>();
                    foreach (var childNode in ultraTreeNode.Nodes.Cast<UltraTreeNode>())
                    {
                        treeNodeState.Children.Add(new TreeNodeState(childNode.Key, childNode.Expanded, childNode.CheckedState == CheckState.Checked));
                    }
                }
            }

            return new EdgeDisplayOptionsState {NodesStateList = list};
        }

        /// <summary>
        /// Matches saved entries to nodes by Key; roots or children with no saved entry keep their
        /// current state, and a saved root whose Children is null leaves all of that root's
        /// children unchanged.
        /// </summary>
        public void SetTreeState(EdgeDisplayOptionsState edgeDisplayOptionsState)
        {
            // The node collection is copied with ToList before the loop, so setting check states
            // cannot change the sequence being looped over.
            foreach (var node in this.UltraTree.Nodes.OfType<UltraTreeNode>().ToList())
            {
                var state = edgeDisplayOptionsState.NodesStateList.FirstOrDefault(n => n.Key == node.Key);
                if (state == null)
                {
                    continue;
                }

                node.CheckedState = state.IsChecked ? CheckState.Checked : CheckState.Unchecked;
                node.Expanded = state.IsExpanded;

                if (node.Nodes.Count > 0)
                {
                    foreach (UltraTreeNode childTreeNode in node.Nodes)
                    {
                        if (state.Children == null)
                        {
                            continue;
                        }

                        var childState = state.Children.FirstOrDefault(n => n.Key == childTreeNode.Key);
                        if (childState == null)
                        {
                            continue;
                        }

                        childTreeNode.CheckedState = childState.IsChecked ? CheckState.Checked : CheckState.Unchecked;
                        childTreeNode.Expanded = childState.IsExpanded;
                    }
                }
            }
        }

        /// <summary>
        /// Result on the roots: InterfaceName, LinkSpeed, Layer2, Virtualization and
        /// CustomConnections checked, with Layer3 and LinkJumps unchecked; VLAN under Layer2 is not
        /// touched. Each First call throws InvalidOperationException if its key is missing from the
        /// tree.
        /// </summary>
        public void SetDefaultState()
        {
            var nodes = this.UltraTree.Nodes.Cast<UltraTreeNode>().ToList();
            nodes.ForEach(n => n.CheckedState = CheckState.Checked);

            nodes.First(n => n.Key == "InterfaceName").CheckedState = CheckState.Checked;
            nodes.First(n => n.Key == "Layer3").CheckedState = CheckState.Unchecked;
            nodes.First(n => n.Key == "LinkJumps").CheckedState = CheckState.Unchecked;

            var linkSpeeds = nodes.First(n => n.Key == "LinkSpeed");
            linkSpeeds.Expanded = true;
            var childNodes = linkSpeeds.Nodes.Cast<UltraTreeNode>().ToList();
            // Of the eight LinkSpeed children, the six speed entries end up checked, while
            // LinkSpeedUnknown and LinkSpeedText end up unchecked.
            childNodes.ForEach(n => n.CheckedState = CheckState.Checked);
            childNodes.First(n => n.Key == "LinkSpeedUnknown").CheckedState = CheckState.Unchecked;
            childNodes.First(n => n.Key == "LinkSpeedText").CheckedState = CheckState.Unchecked;
        }

        /// <summary>
        /// When the control is suspended, the handler returns before enabling child nodes or
        /// raising the event, so check changes made during a bulk update stay silent.
        /// </summary>
        private void EdgeDisplayOptionsAfterCheck(object sender, NodeEventArgs args)
        {
            if (this.IsSuspended)
            {
                return;
            }

            var node = args.TreeNode;
            // The children of LinkSpeed and Layer2 are enabled only while their parent is checked;
            // unchecking LinkSpeed disables all eight speed children without changing their own
            // check states.
            if (node.Key == "LinkSpeed" || node.Key == "Layer2")
            {
                node.Nodes.Cast<UltraTreeNode>().ToList().ForEach(n => n.Enabled = (node.CheckedState == CheckState.Checked));
            }

            // Selection mirrors the check box, so a checked node is selected and an unchecked one
            // is deselected.
            node.Selected = node.CheckedState.Equals(CheckState.Checked);
            // The event is raised only when a handler is subscribed.
            var handler = this.EdgeDisplayOptionsSelectionChanged;
            if (handler != null) handler(sender, args);
        }

        public override int GetRequiredHeight()
        {
            // Adds the tree's content height, the height of row 0 of layoutPanel, a fixed 20
            // pixels of margin and the header height.
            return CalculatePreferredSize() + layoutPanel.GetRowHeights()[0] + 20 + headerPanel.Height;
        }

        public override void UpdateHeight()
        {
            var height = GetRequiredHeight();
            // Capped so that one header height per control in the parent stays free; for example,
            // a parent 600 high with four controls and 25-pixel headers limits this panel to 500.
            Height = Math.Min(Parent.Height - headerPanel.Height * Parent.Controls.Count, height);
        }

        /// <summary>
        /// Only root nodes that are visible count toward the height, and each contributes through
        /// the recursive helper.
        /// </summary>
        private int CalculatePreferredSize()
        {
            return UltraTree.Nodes.Cast<UltraTreeNode>().Where(child => child.Visible).Sum(node => GetNodeAreaPrefferedSize(node));
        }

        /// <summary>
        /// Each visible node counts 22 pixels, and its visible children count only when it is
        /// expanded. With all seven roots visible, LinkSpeed expanded with eight children and
        /// Layer2 expanded with VLAN, the total is 16 × 22 = 352.
        /// </summary>
        private static int GetNodeAreaPrefferedSize(UltraTreeNode node)
        {
            int value = 22;
            if (node.Expanded)
            {
                value += node.Nodes.Cast<UltraTreeNode>().Where(child => child.Visible).Sum(child => GetNodeAreaPrefferedSize(child));
            }

            return value;
        }


        protected override void Dispose(bool disposing)
        {
            // The check on components covers disposal before InitializeComponent has created the
            // container.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Must run before InitializeTreeView because it creates the components container used by
        /// the image list; it also sets a 320-pixel minimum expanded height.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.components = new Container();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BorderColor = Color.FromArgb(198, 200, 204);
            this.MinExpandedHeight = 320;
            this.Name = "EdgeDisplayOptionsControl";
            this.Size = new Size(278, 320);
            this.ResumeLayout(false);
        }
    }
}
