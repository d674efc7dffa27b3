/*
 * Builds a tooltip that shows a source and a target endpoint, each as an image with a name, and
 * stacks interface detail controls beneath them on a white-to-blue gradient panel. The
 * four-argument constructor sets the starting vertical offset just below the header. Each
 * AddInterfaceInfo call places a new interface control at that offset, moves the offset down, and
 * realigns the header to the new control's target column.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using ValteMex.Orion.Topology.Common.Enums;

namespace ValteMex.NTM.Client.NevronForm
{
    public partial class EdgeTootip : UserControl
    {
        public EdgeTootip()
        {
            InitializeComponent();
            this.AutoSize = true;
            ForeColor = Color.FromArgb(107, 107, 107);
            mainContainer.AutoSize = true;
            mainContainer.BorderStyle = UIElementBorderStyle.Solid;
            mainContainer.Appearance.BorderColor = Color.FromArgb(118, 118, 118);
            mainContainer.Appearance.BackColor = Color.White;
            mainContainer.Appearance.BackColor2 = Color.FromArgb(229, 231, 242);
            mainContainer.Appearance.BackGradientStyle = GradientStyle.Vertical;
            // An alpha of zero makes both header panels fully transparent so the container's
            // gradient shows through.
            sourcePanel.BackColor = targetPanel.BackColor = Color.FromArgb(0, Color.Empty);
        }

        public EdgeTootip(Image sourceImage, string sourceName, Image targetImage, string targetName)
            : this()
        {
            sourcePictureBox.Image = sourceImage;
            sourceLabel.Text = sourceName;
            targetPictureBox.Image = targetImage;
            targetLabel.Text = targetName;
            // The stacking offset starts 5 pixels below the current height; for example, a height
            // of 40 gives 45.
            _controlPosition = Size.Height + 5;
        }

        internal void AddInterfaceInfo(Tuple<string, string> ipAddress,
            Tuple<string, string> interfaceIndex,
            Tuple<string, string> interfaceName,
            Tuple<string, string> portNumber,
            Tuple<string, string> stpDetails,
            Tuple<string, string> vlan,
            Tuple<string, string> subnetData,
            Color color,
            string speedRangeText,
            TopologyConnectionType connectionType,
            Tuple<string, string> protocol = null,
            List<Tuple<string, string>> interfaces = null)
        {
            var control = new EdgeInterfaceTooltipControl(ipAddress, interfaceIndex, interfaceName, portNumber, stpDetails, vlan, subnetData, color, speedRangeText,
                connectionType, protocol, interfaces);

            // Caps label width at the interface control's target column X so long names wrap
            // instead of overlapping; a maximum height of 0 leaves height unbounded.
            sourceLabel.MaximumSize = targetLabel.MaximumSize = new Size(control.TargetPosition.X, 0);
            sourcePanel.MaximumSize = sourcePanel.Size = targetPanel.MaximumSize = targetPanel.Size = new Size(control.TargetPosition.X, 0);

            control.Location = new Point(0, _controlPosition);
            control.Margin = new Padding(0, 0, 0, 5);
            // Adds the control's height plus a 5-pixel gap; for example, an offset of 45 and a
            // height of 60 give 110 for the next control.
            _controlPosition += control.Height + 5;

            mainContainer.ClientArea.Controls.Add(control);

            // The source panel stays at X 6 and the target panel moves to the target column, so
            // the header lines up with the interface control's two sides; both use the target
            // panel's earlier Y.
            sourcePanel.Location = new Point(6, targetPanel.Location.Y);
            targetPanel.Location = new Point(control.TargetPosition.X, sourcePanel.Location.Y);

        }

    }
}
