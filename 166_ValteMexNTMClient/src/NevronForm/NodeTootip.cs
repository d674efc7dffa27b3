/*
 * Builds the detail panel shown for one map node from its discovery result. Both public paths run
 * through the private constructor for styling. The node's roles then pick one of two fillers:
 * network segments show only a name, an address and role icons, while other nodes fill every row.
 */
using ValteMex.NTM.Client.IconsLayout;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.NevronForm
{
    internal partial class NodeTootip : UserControl
    {
        MapData mapData;
        /// <summary>
        /// Runs the designer layout before any styling, so the colours and autosize settings below
        /// override the values loaded from resources.
        /// </summary>
        private NodeTootip()
        {
            InitializeComponent();

            AutoSize = true;

            ForeColor = Color.FromArgb(0x6b, 0x6b, 0x6b);

            mainContainer.AutoSize = true;
            mainContainer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            mainContainer.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            mainContainer.Appearance.BorderColor = Color.FromArgb(0x76, 0x76, 0x76);
            mainContainer.Appearance.BackColor = Color.White;
            mainContainer.Appearance.BackColor2 = Color.FromArgb(0xe5, 0xe7, 0xf2);
            mainContainer.Appearance.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            // Alpha zero makes the inner table fully transparent, so the container's vertical
            // gradient shows through.
            basePanel.BackColor = Color.FromArgb(0, Color.Empty);
        }

        public NodeTootip(NodeData nodeData, MapData mapData)
            : this()
        {
            this.mapData = mapData;

            // Any node carrying the network segment role gets the reduced layout, even if it also
            // has other roles.
            if (nodeData.DiscoveryResult.Roles.Contains(NodeRole.NetworkSegment))
            {
                CreateNetworkSegmentToolTip(nodeData);
            }
            else
            {
                CreateRegularNodeToolTip(nodeData);
            }
        }

        private void CreateNetworkSegmentToolTip(NodeData nodeData)
        {
            // The display name is expected to hold the segment name on its first non-empty line
            // and its address on the second; blank lines are dropped by the split.
            var nameElements = nodeData.DiscoveryResult.DisplayName.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            nodeName.Text = nameElements[0];
            ipAddress.Text = nameElements[1];

            hostName.Visible = systemName.Visible = machineType.Visible = vendor.Visible = pollingMethod.Visible = lblHostName.Visible = lblMachineType.Visible = lblMore.Visible = lblPollingMethod.Visible = lblSystemName.Visible = lblVendor.Visible = pollingIP.Visible = ipAddresses.Visible = knownNeighbors.Visible = lblKnownNeighbors.Visible = false;

            SetRoleImages(nodeData.DiscoveryResult);
        }

        private void CreateRegularNodeToolTip(NodeData node)
        {
            DiscoveredNodeEntry details = node.DiscoveryResult;
            nodeName.Text = details.DisplayName;
            ipAddress.Text = details.IP ?? string.Empty;
            // With no addresses at all, the address caption is swapped for a resource text and the
            // polling address is blanked.
            if (details.IPAddresses.Count == 0)
            {
                lblIPAddress.Text = Properties.Resources.LSGUICODE_YP0_34;
                pollingIP.Text = string.Empty;
            }
            // Up to four addresses are listed one per line. Beyond that, only the first three are
            // shown, plus a resource line formatted with the remainder, so 7 addresses give three
            // lines and a count of 4.
            ipAddresses.Text = details.IPAddresses.Count <= 4
                ? string.Join("\n", details.IPAddresses)
                : $"{string.Join("\n", details.IPAddresses.GetRange(0, 3))}\n{string.Format(Properties.Resources.LSGUICODE_YP0_108, details.IPAddresses.Count - 3)}";

            hostName.Text = details.HostName;
            systemName.Text = details.SysName;
            machineType.Text = details.MachineType;
            vendor.Text = details.Vendor;
            pollingMethod.Text = MapDisplayOptionsHelper.GetPollingMethodLabel(details.SubType, details.SnmpVersion);
            SetRoleImages(details);
            // Connections involving the node minus those attached on the map; 5 involved and 2
            // attached shows 3.
            knownNeighbors.Text = (details.InvolvedConnectionsCount - node.AttachedConnections).ToString(CultureInfo.CurrentCulture);
        }

        private void SetRoleImages(DiscoveredNodeEntry nodeData)
        {
            IconManager manager = IconManager.Instance;
            foreach (var role in nodeData.SortRoles())
            {
                PictureBox picture = new PictureBox()
                {
                    Image = manager.GetIcon(role),
                    SizeMode = PictureBoxSizeMode.AutoSize
                };
                rolesFlowLayoutPanel.Controls.Add(picture);
                rolesFlowLayoutPanel.Refresh();
            }
        }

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
