using System;
using System.Diagnostics;
using System.Windows.Forms;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.Tools;
using ValteMex.NTM.Data.Models.Discovery;

namespace ValteMex.NTM.Client.NevronForm
{
    /// <summary>
    /// The node context menu's tools: each starts on the one selected node, the way the end-point
    /// and network tree menus start them on their selected node.
    /// </summary>
    public partial class UserControlNevron
    {
        private void ToolsetToolStripMenuItemMouseHover(object sender, EventArgs e)
        {
            // Toolset items can be used only when the toolset is installed; otherwise the link for
            // getting it is shown instead.
            var installed = ToolsStarter.IsToolsetInstalled();
            toolsetTracerouteToolStripMenuItem.Enabled = enhancedPingToolStripMenuItem.Enabled =
                lookupIPToolStripMenuItem.Enabled = lookupHostnameToolStripMenuItem.Enabled =
                cpuGaugeToolStripMenuItem.Enabled = switchportMapperToolStripMenuItem.Enabled = installed;
            getTheseToolsMenuItem.Visible = getToolSetSeparator.Visible = !installed;
        }

        private void WintoolsToolStripMenuItemMouseEnter(object sender, EventArgs e)
        {
            var hasNode = GetDiscoveredNodeBySelection() != null;
            remoteDesktopToolStripMenuItem.Enabled = traceRouteToolStripMenuItem.Enabled =
                pingToolStripMenuItem.Enabled = telnetToolStripMenuItem.Enabled = hasNode;
        }

        private void CustomToolsToolStripMenuItemMouseEnter(object sender, EventArgs e)
        {
            // Custom tools are reloaded only when the first drop-down item is hidden.
            if (customToolsToolStripMenuItem.HasDropDownItems && !customToolsToolStripMenuItem.DropDownItems[0].Visible)
            {
                ToolsStarter.LoadCustomTools(customToolsToolStripMenuItem, OnToolClick);
            }
        }

        private void OnToolClick(CustomToolDefinition customTool)
        {
            ToolsStarter.StartCustomTool(customTool, GetDiscoveredNodeBySelection(), MapEntity == null ? null : MapEntity.MapPath);
        }

        private void GetTheseToolsMenuItemClick(object sender, EventArgs e)
        {
            Process.Start(Resources.LSGUICODE_PR_9);
        }

        private void ToolsetTracerouteToolStripMenuItemClick(object sender, EventArgs e)
        {
            StartToolOnSelection(ToolsStarter.KnownTools.ToolsetTraceRoute);
        }

        private void EnhancedPingToolStripMenuItemClick(object sender, EventArgs e)
        {
            StartToolOnSelection(ToolsStarter.KnownTools.ToolsetPing);
        }

        private void LookupIpToolStripMenuItemClick(object sender, EventArgs e)
        {
            StartToolOnSelection(ToolsStarter.KnownTools.ToolsetLookupIp);
        }

        private void LookupHostnameToolStripMenuItemClick(object sender, EventArgs e)
        {
            StartToolOnSelection(ToolsStarter.KnownTools.ToolsetLookupHostname);
        }

        private void CpuGaugeToolStripMenuItemClick(object sender, EventArgs e)
        {
            StartToolWithCredentials(ToolsStarter.KnownTools.ToolsetCpu);
        }

        private void SwitchportMapperToolStripMenuItemClick(object sender, EventArgs e)
        {
            StartToolWithCredentials(ToolsStarter.KnownTools.ToolsetSwitchPortMapper);
        }

        private void RemoteDesktopToolStripMenuItemClick(object sender, EventArgs e)
        {
            StartToolOnSelection(ToolsStarter.KnownTools.WindowsRdp);
        }

        private void TraceRouteToolStripMenuItemClick(object sender, EventArgs e)
        {
            StartToolOnSelection(ToolsStarter.KnownTools.WindowsTraceRoute);
        }

        private void PingToolStripMenuItemClick(object sender, EventArgs e)
        {
            StartToolOnSelection(ToolsStarter.KnownTools.WindowsPing);
        }

        private void TelnetToolStripMenuItemClick(object sender, EventArgs e)
        {
            StartToolOnSelection(ToolsStarter.KnownTools.WindowsTelnet);
        }

        private void StartToolOnSelection(ToolsStarter.KnownTools tool)
        {
            DiscoveredNodeEntry node = GetDiscoveredNodeBySelection();
            if (node != null)
            {
                ToolsStarter.StartTool(node, tool);
            }
        }

        /// <summary>The tools that log in to the device take the map's credentials.</summary>
        private void StartToolWithCredentials(ToolsStarter.KnownTools tool)
        {
            DiscoveredNodeEntry node = GetDiscoveredNodeBySelection();
            if (node != null && MapEntity != null)
            {
                ToolsStarter.StartTool(node, tool, MapEntity.MapPath);
            }
        }
    }
}
