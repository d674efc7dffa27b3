/*
 * Builds a tooltip control that describes one topology link. The control shows a column of row
 * titles, the source values, a painted middle strip and the target values, with an optional VLAN
 * line below. The detailed constructor fills the source column and the VLAN text. It then calls at
 * most one configure method, chosen by connection type. That method fills the target column, hides
 * rows the type does not use and shrinks Height by the heights of the removed rows. The stored
 * connection type and interface list are read again in SpeedPanelPaint, which positions arrows
 * from the row heights laid out in InitializeComponent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using ValteMex.NTM.Client.Properties;
using ValteMex.Orion.Topology.Common.Enums;

namespace ValteMex.NTM.Client.NevronForm
{
    public class EdgeInterfaceTooltipControl : UserControl
    {
        /// <summary>
        /// Kept after construction because SpeedPanelPaint chooses how to draw the arrows from it
        /// on every repaint.
        /// </summary>
        private TopologyConnectionType connectionType;
        /// <summary>
        /// Source/target interface name pairs for an Etherchannel link; the painter draws one line
        /// per entry, so its Count must match the rows added in ConfigureEtherChannelTooltip.
        /// </summary>
        private List<Tuple<string, string>> interfaces;

        /// <summary>
        /// Container disposed in Dispose when it is not null.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Row titles, one per row: 0 IP, 1 subnet, 2 index, 3 name, 4 protocol, 5 port, 6 STP, 7
        /// interfaces. sourcePanel and targetPanel use the same row numbers for their values.
        /// </summary>
        private TableLayoutPanel titlePanel;
        private Label ipTitle;
        private Label indexTitle;
        private Label nameTitle;
        private TableLayoutPanel sourcePanel;
        private Label sourceIpLbl;
        private Label sourceSTPLbl;
        private Label sourceIndexLbl;
        private Label sourcePortLbl;
        private Label sourceNameLbl;
        /// <summary>
        /// Middle strip between the source and target columns; its Paint handler draws the edge
        /// bars, arrows and the Etherchannel ellipse.
        /// </summary>
        private TableLayoutPanel speedPanel;
        private Panel colorPanel;
        private Label speedRangeLbl;
        private TableLayoutPanel targetPanel;
        private Label targetIpLbl;
        private Label targetSTPLbl;
        private Label targetIndexLbl;
        private Label targetPortLbl;
        private Label targetNameLbl;
        private Label subnetTitleLbl;
        private Label sourceSubnetLbl;
        private Label targetSubnetLbl;
        /// <summary>
        /// Outer layout holding flowPanelInfo in row 0 and the VLAN label in row 1.
        /// </summary>
        private TableLayoutPanel tableLayoutInfo;
        private FlowLayoutPanel flowPanelInfo;
        private Label sourceVlanLbl;
        private Label interfacesLbl;
        private Label stpTitle;
        private Label portTitle;
        private Label protocolLbl;
        private Label sourceProtocolLbl;
        private Label targetProtocolLbl;

        public EdgeInterfaceTooltipControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The interfaceIndex, interfaceName, portNumber, stpDetails and vlan tuples have Item1
        /// read with no null check, so they must be non-null. In each pair, Item1 is the source
        /// value and Item2 is the target value.
        /// </summary>
        public EdgeInterfaceTooltipControl(Tuple<string, string> ipAddress, Tuple<string, string> interfaceIndex, Tuple<string,
          string> interfaceName, Tuple<string, string> portNumber, Tuple<string, string> stpDetails, Tuple<string, string> vlan, Tuple<string, string> subnet,
            Color color, string speedRangeText, TopologyConnectionType connectionType, Tuple<string, string> protocol = null, List<Tuple<string, string>> interfaces = null) : this()
        {
            this.connectionType = connectionType;
            this.interfaces = interfaces;
            colorPanel.BackColor = color;
            speedRangeLbl.Text = speedRangeText;
            sourceIndexLbl.Text = interfaceIndex.Item1;
            sourceNameLbl.Text = interfaceName.Item1;
            sourcePortLbl.Text = portNumber.Item1;
            sourceSTPLbl.Text = stpDetails.Item1;

            // A VLAN value containing "Unknown" takes its label out of the layout and gives back
            // its height. Any other value is wrapped into lines, and the label's height is added
            // to the tooltip.
            if (vlan.Item1.Contains("Unknown"))
            {
                tableLayoutInfo.Controls.Remove(sourceVlanLbl);
                Height -= sourceVlanLbl.Height;
                sourceVlanLbl.Visible = false;
            }
            else
            {
                sourceVlanLbl.Text = SplitVlanIntoLines(vlan.Item1);
                Height += sourceVlanLbl.Height;
            }

            // Connection types without a case keep the full layout with only the source values
            // filled in.
            switch (connectionType)
            {
                case TopologyConnectionType.L2:
                    ConfigureL2Tooltip(interfaceIndex, interfaceName, portNumber, stpDetails, vlan);
                    break;
                case TopologyConnectionType.L3:
                    ConfigureL3Tooltip(ipAddress, interfaceIndex, subnet, interfaceName);
                    break;
                case TopologyConnectionType.VM:
                    ConfigureVmTooltip(ipAddress);
                    break;
                case TopologyConnectionType.CUSTOM:
                    ConfigureCustomConnectionTooltip(ipAddress);
                    break;
                case TopologyConnectionType.Etherchannel:
                    ConfigureEtherChannelTooltip(protocol, stpDetails, interfaceName, interfaces);
                    break;
            }

            // Centres the VLAN label under the middle strip. For example, with the strip at X=200
            // and width 100, and a label 60 wide, the left margin is 200 + 50 - 30 = 220.
            var marginLeft = speedPanel.Location.X + speedPanel.Width / 2 - sourceVlanLbl.Width / 2;
            sourceVlanLbl.Margin = new Padding(marginLeft, 2, 2, 2);
        }

        /// <summary>
        /// Removes the IP row plus four subnet-sized rows from Height. It then fixes speedPanel row
        /// 0 at 20 px and lets row 2 take the remaining space. protocol and interfaces are used
        /// without null checks, so both must be supplied for this type.
        /// </summary>
        private void ConfigureEtherChannelTooltip(Tuple<string, string> protocol, Tuple<string, string> stpDetails, Tuple<string, string> ifNames, List<Tuple<string, string>> interfaces)
        {
            var heightDiff = ipTitle.Height + sourceIpLbl.Margin.Top + targetIpLbl.Margin.Bottom + 4 * (subnetTitleLbl.Height + sourceSubnetLbl.Margin.Top + targetSubnetLbl.Margin.Bottom);
            Height -= heightDiff;
            speedPanel.RowStyles[0].SizeType = SizeType.Absolute;
            speedPanel.RowStyles[0].Height = 20;
            speedPanel.RowStyles[2].SizeType = SizeType.Percent;
            speedPanel.RowStyles[2].Height = 100;
            // Aligns the speed text with the colour swatch's left margin, so the text starts where
            // the swatch would.
            speedRangeLbl.Margin = new Padding { Left = colorPanel.Margin.Left, Right = speedRangeLbl.Margin.Right, Top = speedRangeLbl.Margin.Top, Bottom = speedRangeLbl.Margin.Bottom };
            targetSTPLbl.Text = stpDetails.Item2;
            targetNameLbl.Text = ifNames.Item2;
            ipTitle.Visible = sourceIpLbl.Visible = targetIpLbl.Visible = false;
            subnetTitleLbl.Visible = sourceSubnetLbl.Visible = targetSubnetLbl.Visible = false;
            indexTitle.Visible = sourceIndexLbl.Visible = targetIndexLbl.Visible = false;
            portTitle.Visible = sourcePortLbl.Visible = targetPortLbl.Visible = false;
            sourceProtocolLbl.Text = protocol.Item1;
            targetProtocolLbl.Text = protocol.Item2;

            // Each pair puts a source label and a target label into the last row (index RowCount -
            // 1) of their panels, and makes that row auto-size. The painter reads these rows from
            // the bottom up to place one line per pair.
            foreach (var interfacePair in interfaces)
            {
                sourcePanel.Controls.Add(new Label { Text = interfacePair.Item1, Margin = new Padding(2), AutoSize = true }, 0, sourcePanel.RowCount - 1);
                sourcePanel.RowStyles[sourcePanel.RowCount - 1] = new RowStyle(SizeType.AutoSize);

                targetPanel.Controls.Add(new Label { Text = interfacePair.Item2, Margin = new Padding(2), AutoSize = true }, 0, targetPanel.RowCount - 1);
                targetPanel.RowStyles[targetPanel.RowCount - 1] = new RowStyle(SizeType.AutoSize);
            }
        }

        /// <summary>
        /// Location is relative to the panels' parent, flowPanelInfo, not to the tooltip.
        /// </summary>
        public Point SourcePosition => sourcePanel.Location;

        public Point TargetPosition => targetPanel.Location;

        /// <summary>
        /// Shows only the IP row plus a blank subnet row for a custom link. The subnet labels stay
        /// visible with empty text, unlike the other rows, which are hidden.
        /// </summary>
        private void ConfigureCustomConnectionTooltip(Tuple<string, string> ipAddress)
        {
            protocolLbl.Visible = sourceProtocolLbl.Visible = targetProtocolLbl.Visible = false;
            // Collapsing row 0 of the middle strip to zero height moves the speed text to the top.
            speedPanel.RowStyles[0] = new RowStyle(SizeType.Absolute, 0);
            interfacesLbl.Visible = false;
            speedRangeLbl.Text = Resources.LSGUICODE_MD0_16;
            speedRangeLbl.Margin = new Padding { Left = colorPanel.Margin.Left, Right = speedRangeLbl.Margin.Right, Top = speedRangeLbl.Margin.Top, Bottom = speedRangeLbl.Margin.Bottom };

            if (ipAddress != null)
            {
                sourceIpLbl.Text = ipAddress.Item1;
                targetIpLbl.Text = ipAddress.Item2;
            }

            // Sets Height outright from the IP label's height instead of subtracting row heights,
            // as the other layouts do.
            Height = sourceIpLbl.Height - 7;
            colorPanel.Visible = false;

            subnetTitleLbl.Visible = sourceSubnetLbl.Visible = targetSubnetLbl.Visible = true;
            targetSubnetLbl.Text = sourceSubnetLbl.Text = subnetTitleLbl.Text = string.Empty;
            indexTitle.Visible = sourceIndexLbl.Visible = targetIndexLbl.Visible = false;
            nameTitle.Visible = sourceNameLbl.Visible = targetNameLbl.Visible = false;
            portTitle.Visible = sourcePortLbl.Visible = targetPortLbl.Visible = false;
            stpTitle.Visible = sourceSTPLbl.Visible = targetSTPLbl.Visible = false;
            sourceVlanLbl.Visible = false;
        }

        /// <summary>
        /// Shows the IP addresses and target interface name for an L3 link. It hides the protocol,
        /// port, index, STP and VLAN rows. interfaceName.Item2 is read unconditionally, while
        /// ipAddress and subnet are applied only when non-null.
        /// </summary>
        private void ConfigureL3Tooltip(Tuple<string, string> ipAddress, Tuple<string, string> interfaceIndex, Tuple<string, string> subnet, Tuple<string, string> interfaceName)
        {
            protocolLbl.Visible = sourceProtocolLbl.Visible = targetProtocolLbl.Visible = false;
            portTitle.Visible = sourcePortLbl.Visible = targetPortLbl.Visible = false;
            indexTitle.Visible = sourceIndexLbl.Visible = targetIndexLbl.Visible = false;
            interfacesLbl.Visible = false;
            targetNameLbl.Text = interfaceName.Item2;
            speedRangeLbl.Text = Resources.LSGUICODE_YP0_76;
            speedRangeLbl.Margin = new Padding { Left = colorPanel.Margin.Left, Right = speedRangeLbl.Margin.Right, Top = speedRangeLbl.Margin.Top, Bottom = speedRangeLbl.Margin.Bottom };
            colorPanel.Visible = false;

            if (ipAddress != null)
            {
                sourceIpLbl.Text = ipAddress.Item1;
                targetIpLbl.Text = ipAddress.Item2;
            }

            targetPortLbl.Text = targetSTPLbl.Text = targetIndexLbl.Text = string.Empty;

            if (subnet != null)
            {
                sourceSubnetLbl.Text = subnet.Item1;
                targetSubnetLbl.Text = subnet.Item2;
            }

            // Gives back the VLAN label's height with its margins, plus five rows the size of the
            // STP title.
            var heightDiff = sourceVlanLbl.Height + sourceVlanLbl.Margin.Top + sourceVlanLbl.Margin.Bottom + 5 * (stpTitle.Height + stpTitle.Margin.Top + stpTitle.Margin.Bottom);
            Height -= heightDiff;
            stpTitle.Visible = sourceSTPLbl.Visible = targetSTPLbl.Visible = false;
            sourceVlanLbl.Visible = false;

            // An unknown source index also drops the index, name and port rows and keeps the
            // subnet row. Any other index, including a null interfaceIndex, keeps the name row and
            // drops the subnet row instead.
            if (interfaceIndex != null && interfaceIndex.Item1 == "Unknown")
            {
                heightDiff = indexTitle.Height + indexTitle.Margin.Top + indexTitle.Margin.Bottom + nameTitle.Height + nameTitle.Margin.Top + nameTitle.Margin.Bottom + portTitle.Height + portTitle.Margin.Top + portTitle.Margin.Bottom;
                Height -= heightDiff;
                indexTitle.Visible = nameTitle.Visible = portTitle.Visible = sourceVlanLbl.Visible = stpTitle.Visible = false;
                sourceIndexLbl.Visible = sourceNameLbl.Visible = sourcePortLbl.Visible = false;
                targetIndexLbl.Visible = targetNameLbl.Visible = targetPortLbl.Visible = false;
            }
            else
            {
                heightDiff = subnetTitleLbl.Height + sourceSubnetLbl.Margin.Top + targetSubnetLbl.Margin.Bottom;
                Height -= heightDiff;
                subnetTitleLbl.Visible = false;
                sourceSubnetLbl.Visible = false;
                targetSubnetLbl.Visible = false;
            }
        }

        /// <summary>
        /// Reduces a VM link to the IP row alone. Height becomes the IP label height plus 7, and
        /// every other row and the swatch are hidden.
        /// </summary>
        private void ConfigureVmTooltip(Tuple<string, string> ipAddress)
        {
            protocolLbl.Visible = sourceProtocolLbl.Visible = targetProtocolLbl.Visible = false;
            interfacesLbl.Visible = false;
            speedRangeLbl.Text = Resources.LSGUICODE_MD0_17;
            speedRangeLbl.Margin = new Padding { Left = colorPanel.Margin.Left, Right = speedRangeLbl.Margin.Right, Top = speedRangeLbl.Margin.Top, Bottom = speedRangeLbl.Margin.Bottom };

            if (ipAddress != null)
            {
                sourceIpLbl.Text = ipAddress.Item1;
                targetIpLbl.Text = ipAddress.Item2;
            }

            Height = sourceIpLbl.Height + 7;
            colorPanel.Visible = false;

            subnetTitleLbl.Visible = false;
            sourceSubnetLbl.Visible = targetSubnetLbl.Visible = false;
            indexTitle.Visible = false;
            sourceIndexLbl.Visible = targetIndexLbl.Visible = false;
            nameTitle.Visible = false;
            sourceNameLbl.Visible = targetNameLbl.Visible = false;
            portTitle.Visible = false;
            sourcePortLbl.Visible = targetPortLbl.Visible = false;
            stpTitle.Visible = false;
            sourceSTPLbl.Visible = targetSTPLbl.Visible = false;
            sourceVlanLbl.Visible = false;
        }

        /// <summary>
        /// Shows name and STP rows for an L2 link. Height loses the IP row plus seven subnet-sized
        /// rows. Target index and name are copied only when interfaceIndex is non-null, and
        /// interfaceName is then assumed to be non-null too. Port and STP are copied only when
        /// their tuples exist.
        /// </summary>
        private void ConfigureL2Tooltip(Tuple<string, string> interfaceIndex, Tuple<string, string> interfaceName,
            Tuple<string, string> portNumber, Tuple<string, string> stpDetails, Tuple<string, string> vlan)
        {
            var heightDiff = ipTitle.Height + sourceIpLbl.Margin.Top + targetIpLbl.Margin.Bottom + 7 * (subnetTitleLbl.Height + sourceSubnetLbl.Margin.Top + targetSubnetLbl.Margin.Bottom);
            Height -= heightDiff;
            speedRangeLbl.Margin = new Padding { Left = colorPanel.Margin.Left, Right = speedRangeLbl.Margin.Right, Top = speedRangeLbl.Margin.Top, Bottom = speedRangeLbl.Margin.Bottom };
            speedPanel.RowStyles[0] = new RowStyle(SizeType.Absolute, 0);
            ipTitle.Visible = sourceIpLbl.Visible = targetIpLbl.Visible = false;
            portTitle.Visible = sourcePortLbl.Visible = targetPortLbl.Visible = false;
            indexTitle.Visible = sourceIndexLbl.Visible = targetIndexLbl.Visible = false;
            subnetTitleLbl.Visible = sourceSubnetLbl.Visible = targetSubnetLbl.Visible = false;
            protocolLbl.Visible = sourceProtocolLbl.Visible = targetProtocolLbl.Visible = false;
            interfacesLbl.Visible = false;

            if (interfaceIndex != null)
            {
                targetIndexLbl.Text = interfaceIndex.Item2;
                targetNameLbl.Text = interfaceName.Item2;
            }

            if (portNumber != null)
            {
                targetPortLbl.Text = portNumber.Item2;
            }

            if (stpDetails != null)
            {
                targetSTPLbl.Text = stpDetails.Item2;
            }
        }

        /// <summary>
        /// Returns the resource heading with a colon, then the VLAN list. The list is broken into
        /// lines when its measured width reaches twice the middle strip's width. The "Unknown"
        /// check repeats the constructor's, so it normally passes.
        /// </summary>
        private string SplitVlanIntoLines(string vlan)
        {
            if (vlan.Contains("Unknown"))
            {
                return string.Empty;
            }

            Size textSize = TextRenderer.MeasureText(vlan, sourceVlanLbl.Font);
            Size controlSize = textSize;
            var availableWidth = speedPanel.Width * 2;

            var builder = new StringBuilder();
            builder.AppendLine(Resources.LSGUICODE_PH0_1 + ":");
            builder.AppendLine(vlan);

            // Integer division is non-zero only when the text is at least as wide as
            // availableWidth. With availableWidth 200, a width of 450 gives 2 and the text wraps,
            // while 150 gives 0.
            if (textSize.Width / availableWidth > 0)
            {
                builder.Clear();
                builder.AppendLine(Resources.LSGUICODE_PH0_1 + ":");
                var vlanBuilder = new StringBuilder();
                // Spaces are removed and the list is rebuilt as "v, " items. Before each item is
                // added, the current line is flushed if adding that item would make it reach
                // availableWidth.
                foreach (var v in vlan.Replace(" ", string.Empty).Split(new char[] { ',' }))
                {
                    textSize = TextRenderer.MeasureText($"{vlanBuilder}{v}, ", sourceVlanLbl.Font);
                    if (textSize.Width / availableWidth != 0)
                    {
                        builder.AppendLine(vlanBuilder.ToString());
                        vlanBuilder.Clear();
                    }

                    vlanBuilder.Append($"{v}, ");

                }

                if (vlanBuilder.Length != 0)
                {
                    builder.AppendLine(vlanBuilder.ToString());
                }

                // Caps the label's width at the unwrapped text width; a height of 0 leaves the
                // height unlimited.
                sourceVlanLbl.MaximumSize = new Size(controlSize.Width, 0);
                // Cuts everything from the last comma onward, which drops the trailing ", " and
                // newline. For example, "heading:\n10, 20, \n30, \n" becomes "heading:\n10, 20,
                // \n30". The unwrapped form keeps its final newline.
                var lastComma = builder.ToString().LastIndexOf(',');
                builder.Remove(lastComma, builder.Length - lastComma);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Handles Paint for speedPanel. It draws 5 px grey bars on both edges, then draws arrowed
        /// horizontal lines at a height chosen by the connection type.
        /// </summary>
        private void SpeedPanelPaint(object sender, PaintEventArgs e)
        {
            if (!(sender is Panel panel))
            {
                return;
            }

            int width = panel.Size.Width;
            int height = panel.Size.Height;
            SolidBrush brush = new SolidBrush(Color.FromArgb(173, 173, 173));
            Pen bluePen = new Pen(brush, 5);
            Pen pen = new Pen(brush, 2);
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            e.Graphics.DrawLine(bluePen, PointF.Empty, new PointF(0, height));
            e.Graphics.DrawLine(bluePen, new PointF(width - 1, 0), new PointF(width - 1, height));

            if (connectionType == TopologyConnectionType.L2)
            {
                // For L2, the line is drawn at y = (height of title row 3) - 1. Row 3 is the name
                // row, which L2 leaves visible.
                var y = titlePanel.GetRowHeights()[3] - 1;
                DrawLeftTriangle(e, brush, y);
                DrawRightTriangle(e, brush, y, width);
                e.Graphics.DrawLine(pen, 1, y, width - 1, y);
                return;
            }

            if (connectionType == TopologyConnectionType.CUSTOM) // arrows are placed in the same height as source and target ip addresses
            {
                var y = titlePanel.GetRowHeights()[0];
                DrawLeftTriangle(e, brush, y);
                DrawRightTriangle(e, brush, y, width);
                e.Graphics.DrawLine(pen, 1, y, width - 1, y);
                return;
            }

            if (connectionType == TopologyConnectionType.Etherchannel) // parallel edges are drawn between all pairs of interfaces
            {
                // The first line is drawn at the middle of the source panel's last row, measured
                // up from the strip's bottom. Each later line moves up by the height of the next
                // row above. This needs more row heights than interfaces, because the index is
                // decremented before it is read.
                var rowHgts = sourcePanel.GetRowHeights();
                var index = rowHgts.Length - 1;
                var y = height - rowHgts[index] / 2;
                for (int i = 0; i < interfaces.Count; i++)
                {
                    DrawLeftTriangle(e, brush, y);
                    DrawRightTriangle(e, brush, y, width);
                    e.Graphics.DrawLine(pen, 1, y, width - 1, y);
                    index--;
                    y -= rowHgts[index];
                }

                // The ellipse spans the interface rows with 6 px of padding at the top. With
                // height 120, rows of 20 and 3 interfaces, it runs from y=66 with height 50. With
                // 1 interface, the adjustment below gives y=103 with height 14.
                var start = height - rowHgts[rowHgts.Length - 1] * interfaces.Count + 6;
                var eh = rowHgts[rowHgts.Length - 1] * interfaces.Count - 10;

                // for simple etherchannels the graphic got suboptimal look
                if (interfaces.Count == 1)
                {
                    start -= 3;
                    eh += 4;
                }

                e.Graphics.DrawEllipse(pen, width / 2 - 5, start, 10, eh);
            }
            else // other arrows are placed in the center
            {
                var y = (float)height / 2 + 10;
                DrawLeftTriangle(e, brush, y);
                DrawRightTriangle(e, brush, y, width);
                e.Graphics.DrawLine(pen, 1, y, width - 1, y);
            }
        }

        /// <summary>
        /// Fills a 12 px tall triangle whose base lies on x=1 and whose tip is at x=12 at the given
        /// height.
        /// </summary>
        private void DrawLeftTriangle(PaintEventArgs e, SolidBrush brush, float ycenter)
        {
            var triangle = new GraphicsPath();
            triangle.AddLine(1, ycenter - 6, 12, ycenter);
            triangle.AddLine(12, ycenter, 1, ycenter + 6);
            triangle.CloseAllFigures();
            e.Graphics.FillPath(brush, triangle);
        }

        /// <summary>
        /// Mirror of DrawLeftTriangle: the base lies on width-2 and the tip is at width-12.5.
        /// </summary>
        private void DrawRightTriangle(PaintEventArgs e, SolidBrush brush, float ycenter, int width)
        {
            var triangle = new GraphicsPath();
            triangle.AddLine(width - 2, ycenter - 6, width - 12.5f, ycenter);
            triangle.AddLine(width - 12.5f, ycenter, width - 2, ycenter + 6);
            triangle.CloseAllFigures();
            e.Graphics.FillPath(brush, triangle);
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
        /// Texts, sizes and row styles come from the control's resource file through
        /// ApplyResources. The Controls.Add calls fix the row numbers that the configure methods
        /// and the painter rely on. Layout is suspended while the controls are built and resumed at
        /// the end.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(EdgeInterfaceTooltipControl));
            titlePanel = new TableLayoutPanel();
            interfacesLbl = new Label();
            ipTitle = new Label();
            stpTitle = new Label();
            indexTitle = new Label();
            portTitle = new Label();
            protocolLbl = new Label();
            nameTitle = new Label();
            subnetTitleLbl = new Label();
            sourcePanel = new TableLayoutPanel();
            sourceIpLbl = new Label();
            sourceSTPLbl = new Label();
            sourceIndexLbl = new Label();
            sourcePortLbl = new Label();
            sourceProtocolLbl = new Label();
            sourceNameLbl = new Label();
            sourceSubnetLbl = new Label();
            speedPanel = new TableLayoutPanel();
            colorPanel = new Panel();
            speedRangeLbl = new Label();
            targetPanel = new TableLayoutPanel();
            targetIpLbl = new Label();
            targetSTPLbl = new Label();
            targetIndexLbl = new Label();
            targetPortLbl = new Label();
            targetProtocolLbl = new Label();
            targetNameLbl = new Label();
            targetSubnetLbl = new Label();
            tableLayoutInfo = new TableLayoutPanel();
            sourceVlanLbl = new Label();
            flowPanelInfo = new FlowLayoutPanel();
            titlePanel.SuspendLayout();
            sourcePanel.SuspendLayout();
            speedPanel.SuspendLayout();
            targetPanel.SuspendLayout();
            tableLayoutInfo.SuspendLayout();
            flowPanelInfo.SuspendLayout();
            SuspendLayout();

            resources.ApplyResources(titlePanel, "titlePanel");
            titlePanel.Controls.Add(interfacesLbl, 0, 7);
            titlePanel.Controls.Add(ipTitle, 0, 0);
            titlePanel.Controls.Add(stpTitle, 0, 6);
            titlePanel.Controls.Add(indexTitle, 0, 2);
            titlePanel.Controls.Add(portTitle, 0, 5);
            titlePanel.Controls.Add(protocolLbl, 0, 4);
            titlePanel.Controls.Add(nameTitle, 0, 3);
            titlePanel.Controls.Add(subnetTitleLbl, 0, 1);
            titlePanel.Name = "titlePanel";

            resources.ApplyResources(interfacesLbl, "interfacesLbl");
            interfacesLbl.Name = "interfacesLbl";
            resources.ApplyResources(ipTitle, "ipTitle");
            ipTitle.Name = "ipTitle";
            resources.ApplyResources(stpTitle, "stpTitle");
            stpTitle.Name = "stpTitle";
            resources.ApplyResources(indexTitle, "indexTitle");
            indexTitle.Name = "indexTitle";
            resources.ApplyResources(portTitle, "portTitle");
            portTitle.Name = "portTitle";
            resources.ApplyResources(protocolLbl, "protocolLbl");
            protocolLbl.Name = "protocolLbl";
            resources.ApplyResources(nameTitle, "nameTitle");
            nameTitle.Name = "nameTitle";
            resources.ApplyResources(subnetTitleLbl, "subnetTitleLbl");
            subnetTitleLbl.Name = "subnetTitleLbl";

            resources.ApplyResources(sourcePanel, "sourcePanel");
            sourcePanel.Controls.Add(sourceIpLbl, 0, 0);
            sourcePanel.Controls.Add(sourceSTPLbl, 0, 6);
            sourcePanel.Controls.Add(sourceIndexLbl, 0, 2);
            sourcePanel.Controls.Add(sourcePortLbl, 0, 5);
            sourcePanel.Controls.Add(sourceProtocolLbl, 0, 4);
            sourcePanel.Controls.Add(sourceNameLbl, 0, 3);
            sourcePanel.Controls.Add(sourceSubnetLbl, 0, 1);
            sourcePanel.Name = "sourcePanel";

            resources.ApplyResources(sourceIpLbl, "sourceIpLbl");
            sourceIpLbl.Name = "sourceIpLbl";
            resources.ApplyResources(sourceSTPLbl, "sourceSTPLbl");
            sourceSTPLbl.Name = "sourceSTPLbl";
            resources.ApplyResources(sourceIndexLbl, "sourceIndexLbl");
            sourceIndexLbl.Name = "sourceIndexLbl";
            resources.ApplyResources(sourcePortLbl, "sourcePortLbl");
            sourcePortLbl.Name = "sourcePortLbl";
            resources.ApplyResources(sourceProtocolLbl, "sourceProtocolLbl");
            sourceProtocolLbl.Name = "sourceProtocolLbl";
            resources.ApplyResources(sourceNameLbl, "sourceNameLbl");
            sourceNameLbl.Name = "sourceNameLbl";
            resources.ApplyResources(sourceSubnetLbl, "sourceSubnetLbl");
            sourceSubnetLbl.Name = "sourceSubnetLbl";

            resources.ApplyResources(speedPanel, "speedPanel");
            speedPanel.Controls.Add(colorPanel, 0, 1);
            speedPanel.Controls.Add(speedRangeLbl, 1, 1);
            speedPanel.Name = "speedPanel";
            speedPanel.Paint += SpeedPanelPaint;

            resources.ApplyResources(colorPanel, "colorPanel");
            colorPanel.BackColor = Color.Gray;
            colorPanel.Name = "colorPanel";

            resources.ApplyResources(speedRangeLbl, "speedRangeLbl");
            speedRangeLbl.BackColor = Color.Transparent;
            speedRangeLbl.Name = "speedRangeLbl";

            resources.ApplyResources(targetPanel, "targetPanel");
            targetPanel.Controls.Add(targetIpLbl, 0, 0);
            targetPanel.Controls.Add(targetSTPLbl, 0, 6);
            targetPanel.Controls.Add(targetIndexLbl, 0, 2);
            targetPanel.Controls.Add(targetPortLbl, 0, 5);
            targetPanel.Controls.Add(targetProtocolLbl, 0, 4);
            targetPanel.Controls.Add(targetNameLbl, 0, 3);
            targetPanel.Controls.Add(targetSubnetLbl, 0, 1);
            targetPanel.Name = "targetPanel";

            resources.ApplyResources(targetIpLbl, "targetIpLbl");
            targetIpLbl.Name = "targetIpLbl";
            resources.ApplyResources(targetSTPLbl, "targetSTPLbl");
            targetSTPLbl.Name = "targetSTPLbl";
            resources.ApplyResources(targetIndexLbl, "targetIndexLbl");
            targetIndexLbl.Name = "targetIndexLbl";
            resources.ApplyResources(targetPortLbl, "targetPortLbl");
            targetPortLbl.Name = "targetPortLbl";
            resources.ApplyResources(targetProtocolLbl, "targetProtocolLbl");
            targetProtocolLbl.Name = "targetProtocolLbl";
            resources.ApplyResources(targetNameLbl, "targetNameLbl");
            targetNameLbl.Name = "targetNameLbl";
            resources.ApplyResources(targetSubnetLbl, "targetSubnetLbl");
            targetSubnetLbl.Name = "targetSubnetLbl";

            resources.ApplyResources(tableLayoutInfo, "tableLayoutInfo");
            tableLayoutInfo.Controls.Add(sourceVlanLbl, 0, 1);
            tableLayoutInfo.Controls.Add(flowPanelInfo, 0, 0);
            tableLayoutInfo.Name = "tableLayoutInfo";

            resources.ApplyResources(sourceVlanLbl, "sourceVlanLbl");
            sourceVlanLbl.Name = "sourceVlanLbl";

            resources.ApplyResources(flowPanelInfo, "flowPanelInfo");
            flowPanelInfo.Controls.Add(titlePanel);
            flowPanelInfo.Controls.Add(sourcePanel);
            flowPanelInfo.Controls.Add(speedPanel);
            flowPanelInfo.Controls.Add(targetPanel);
            flowPanelInfo.Name = "flowPanelInfo";

            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Transparent;
            Controls.Add(tableLayoutInfo);
            Name = "EdgeInterfaceTooltipControl";

            titlePanel.ResumeLayout(false);
            titlePanel.PerformLayout();
            sourcePanel.ResumeLayout(false);
            sourcePanel.PerformLayout();
            speedPanel.ResumeLayout(false);
            speedPanel.PerformLayout();
            targetPanel.ResumeLayout(false);
            targetPanel.PerformLayout();
            tableLayoutInfo.ResumeLayout(false);
            tableLayoutInfo.PerformLayout();
            flowPanelInfo.ResumeLayout(false);
            flowPanelInfo.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
