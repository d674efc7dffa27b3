using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Nevron.Diagram;
using Nevron.Diagram.WinForm;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.Tools;
using ValteMex.NTM.Client.UndoRedo;
using ValteMex.NTM.Data.Models.Discovery;

namespace ValteMex.NTM.Client.NevronForm
{
    /// <summary>
    /// The node context menu's tools: each starts on the one selected node, the way the end-point
    /// and network tree menus start them on their selected node; and the custom connection menu.
    /// </summary>
    public partial class UserControlNevron
    {
        /// <summary>
        /// Removes the custom connection the menu was opened on, as one undoable step: the removing
        /// command does the removal and undo puts the connection back.
        /// </summary>
        private void RemoveConnectionToolStripMenuItemClick(object sender, EventArgs e)
        {
            var line = _lastSelectedCustomConnection as NPathShape;
            var tag = line == null ? null : line.Tag as EdgeShapeTag;
            var edge = tag == null || tag.Edges == null ? null : tag.Edges.FirstOrDefault();
            if (edge == null)
            {
                return;
            }

            var command = new CustomConnectionRemovingCommand(_mapData, edge, this, mapEntityManager, line, line.StartPlug.InwardPort, line.EndPlug.InwardPort);
            AddDummyTransaction(CustomConnectionRemovingCommand.Name);
            command.Redo();
            UndoRedoManager.AddCommand(command);
            _lastSelectedCustomConnection = null;
            UpdateUndoRedoButtons?.Invoke();
        }

        /// <summary>Delete removes the selected nodes; Ctrl+C and Ctrl+V copy and paste them.</summary>
        private void NDrawingViewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                DeleteSelectedNodes();
            }
            else if (e.Control && e.KeyCode == Keys.C)
            {
                RaiseCopyMenuClick();
            }
            else if (e.Control && e.KeyCode == Keys.V)
            {
                RaisePasteMenuClick();
            }
        }

        /// <summary>
        /// A right press on a node outside the selection selects that node alone, so the context
        /// menu that opens acts on it.
        /// </summary>
        private void EventSinkServiceOnNodeMouseDown(NNodeMouseEventArgs args)
        {
            var shape = args.Node as NRectangleShape;
            if (args.Button == MouseButtons.Right && shape != null && !nDrawingView.Selection.Nodes.Contains(shape))
            {
                nDrawingView.Selection.SingleSelect(shape);
            }
        }

        /// <summary>Pressing a node hides the hover tooltips, which would cover a drag.</summary>
        private void NodeShapeMouseDown(NNodeMouseEventArgs args)
        {
            HideTooltips();
        }

        /// <summary>While a node is dragged with the left button the tooltips stay hidden.</summary>
        private void NodeShapeMouseMove(NNodeMouseEventArgs args)
        {
            if (args.Button == MouseButtons.Left)
            {
                HideTooltips();
            }
        }

        private void HideTooltips()
        {
            if (_nodeToolTip != null)
            {
                _nodeToolTip.Hide();
            }

            if (_edgeToolTip != null)
            {
                _edgeToolTip.Hide();
            }
        }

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
