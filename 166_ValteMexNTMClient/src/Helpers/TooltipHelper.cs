using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Nevron.Diagram;
using ValteMex.Logging;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.Orion.Topology.Common.Enums;
using ConnectionType = ValteMex.NTM.Data.Models.ConnectionType;

namespace ValteMex.NTM.Client.Helpers
{
    /// <summary>
    /// The hover tooltips of the map's links: the interface details of a link or an etherchannel
    /// and where the tooltip opens.
    /// </summary>
    public static class TooltipHelper
    {
        /// <summary>
        /// The tooltip of a drawn link: the details of the edges it stands for.
        /// </summary>
        public static Control BuidFormatedTooltip(NPathShape path, MapData mapData, Log log)
        {
            var edges = (path?.Tag as EdgeShapeTag)?.Edges;
            return edges == null ? null : BuidFormatedTooltip(edges.ToArray(), mapData, log);
        }

        /// <summary>
        /// Both ends of the first edge, each field read as the map's display options read it; null
        /// (logged) when the details cannot be read.
        /// </summary>
        public static Control BuidFormatedTooltip(EdgeData[] edges, MapData mapData, Log log, EtherchannelShapeData connection = null)
        {
            if (edges == null || edges.Length == 0 || mapData == null)
            {
                return null;
            }
            try
            {
                var edge = edges[0];
                using (var provider = new SQLiteConnectionProvider(mapData.MapPath, null, () => CredentialsCache.Instance.GetMapPassword(mapData.MapPath)))
                {
                    var factory = new DirectDataAccessorsFactory();
                    factory.Initialize(new DefaultStorage(provider));
                    Func<string, Tuple<string, string>> field = name =>
                        MapDisplayOptionsHelper.GetEdgeFieldValueByName(name, edge, factory) ?? new Tuple<string, string>(string.Empty, string.Empty);

                    string speedText, speedRangeText;
                    var color = MapDisplayOptionsHelper.GetEdgeColorBySpeed(edges.ToList(), out speedText, out speedRangeText);
                    var ipAddress = new Tuple<string, string>(edge.SourceNode?.DiscoveryResult?.IP ?? string.Empty, edge.TargetNode?.DiscoveryResult?.IP ?? string.Empty);
                    var connectionType = connection != null ? TopologyConnectionType.Etherchannel : ToTopologyConnectionType(edge.ConnectionType);
                    var interfaces = connection != null ? MapDisplayOptionsHelper.GetInterfaceShortNamesPair(edges.ToList()) : null;
                    var protocol = connection?.Channel != null ? new Tuple<string, string>(connection.Channel.ChannelType.ToString(), connection.Channel.ChannelType.ToString()) : null;

                    return new EdgeInterfaceTooltipControl(ipAddress, field("InterfaceIndex"), field("InterfaceName"), field("PortNumber"),
                        field("STPDetails"), field("VLAN"), field("Subnet"), color, speedRangeText, connectionType, protocol, interfaces);
                }
            }
            catch (Exception ex)
            {
                log.Error("Can't build the link tooltip", ex);
                return null;
            }
        }

        public static void SetToolTipStyle(CustomTooltip toolTip)
        {
            toolTip.BackColor = Color.Transparent;
        }

        /// <summary>
        /// Just below and right of the mouse pointer, moved back inside the screen that holds the
        /// owner when the tooltip would stick out.
        /// </summary>
        public static Point CalculateTooltipPosition(Size tooltipSize, Control owner)
        {
            var position = Cursor.Position;
            position.Offset(16, 16);
            var area = Screen.FromControl(owner).WorkingArea;
            if (position.X + tooltipSize.Width > area.Right)
            {
                position.X = Math.Max(area.Left, area.Right - tooltipSize.Width);
            }
            if (position.Y + tooltipSize.Height > area.Bottom)
            {
                position.Y = Math.Max(area.Top, Cursor.Position.Y - tooltipSize.Height - 4);
            }
            return position;
        }

        private static TopologyConnectionType ToTopologyConnectionType(int connectionType)
        {
            switch (connectionType)
            {
                case ConnectionType.Layer3:
                    return TopologyConnectionType.L3;
                case ConnectionType.Virtualization:
                    return TopologyConnectionType.VM;
                case ConnectionType.Custom:
                    return TopologyConnectionType.CUSTOM;
                case ConnectionType.Etherchannel:
                    return TopologyConnectionType.Etherchannel;
                default:
                    return TopologyConnectionType.L2;
            }
        }
    }
}
