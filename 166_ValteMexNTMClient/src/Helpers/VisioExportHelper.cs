/*
 * Builds a two-page Visio XML drawing from the Nevron diagram on screen. When the file name ends
 * in .vsdx, it then converts that drawing through a hidden Visio instance. Export is the only
 * public entry point. It opens a SQLite-backed data accessor factory for the map, then draws edge
 * lines, etherchannel ellipses and map end points; each path's two ends are recorded by device id
 * in one shared dictionary. ExportNodes runs afterwards and reads that dictionary to attach
 * connection points to each device, so it must come last. Every position is shifted by the
 * document bounds, converted to inches and has its y axis flipped against the page height before
 * it reaches EntityGenerator.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using Nevron.Diagram;
using Nevron.Diagram.Filters;
using Nevron.GraphicsCore;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.UserControls.MapEndPoint;
using ValteMex.NTM.Client.Visio;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Filters;
using ValteMex.NTM.Data.Models.Topology.Etherchannel;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.MapModel;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.Strings;
using ValteMex.Logging;
using Infragistics.Win.UltraWinTree;
using Point = ValteMex.NTM.Client.Visio.Point;
using Resources = ValteMex.NTM.Client.Properties.Resources;
using ConnectionType = ValteMex.NTM.Data.Models.ConnectionType;
using ValteMex.Net.ApplicationImprovementProgramLibrary;
using ValteMex.NTM.Common.Helpers;

namespace ValteMex.NTM.Client.Helpers
{
    /// <summary>
    /// Holds no state besides the logger; Export creates one EntityGenerator and one connection
    /// dictionary and hands both to every private helper.
    /// </summary>
    public static class VisioExportHelper
    {
        private static readonly ValteMex.Logging.Log Log = new ValteMex.Logging.Log();
        /// <summary>
        /// Spacing, in document units before inch conversion, between the parallel copies of a
        /// shape that carries several edges.
        /// </summary>
        private const float MulticonnectionIndent = 5f;
        /// <summary>
        /// Text that ValidateString rejects like a blank value, matched ignoring case, so "UNKNOWN"
        /// is rejected too.
        /// </summary>
        private const string UnknownString = "Unknown";

        /// <summary>
        /// Emits one Visio path per EdgeData, not per drawn shape. A shape bundling several edges
        /// yields parallel offset copies of its polyline, each with its own hover text, label,
        /// interface labels and a connection entry keyed by the new path ID.
        /// </summary>
        private static void ExportLines(List<Shape_Type> visioItems, NDrawingDocument drawingDocument, MapData mapData, Font font, EntityGenerator generator, Dictionary<ulong, Tuple<ConnectionPointHolder, ConnectionPointHolder>> connections, DirectDataAccessorsFactory factory, List<string> listEdgeFilters, bool isEvalExport)
        {
            // The filter only becomes a flag passed through to CreatePath for every line.
            var hasLinkJumpsFilter = listEdgeFilters.Contains("LinkJumps");
            var drawObjects = drawingDocument.ActiveLayer.Children(NFilters.GraphEdge);
            // Page height in inches is needed to flip every y value, since Visio measures up from
            // the page bottom while the diagram measures down.
            var inchPageSize = GetPageSizeinInches(drawingDocument);

            foreach (object drawObject in drawObjects)
            {
                var shape = drawObject as NPathShape;
                // Hidden shapes and shapes without a tag are skipped entirely, so they get no path
                // and no connection entry.
                if (shape == null || !shape.Visible || shape.Tag == null)
                    continue;

                var edges = (shape.Tag as EdgeShapeTag).Edges;
                if (edges == null || !edges.Any())
                    continue;

                // Integer division truncates toward zero, so the offsets (startIndent + 0.5) * 5
                // are: 2 edges gives -2.5 and 2.5, 3 edges gives -2.5, 2.5 and 7.5, 4 edges gives
                // -7.5, -2.5, 2.5 and 7.5.
                int startIndent = -1 * edges.Length / 2;

                foreach (EdgeData edge in edges)
                {
                    // The points are copied afresh from the shape for each edge, so the offset of
                    // one edge never adds onto the offset of the previous one.
                    var points = shape.Points.Select(pt => new NPointF(pt.X, pt.Y)).ToArray();

                    if (edges.Length > 1)
                    {
                        for (int i = 0; i < points.Count() - 1; i++)
                        {
                            // A segment wider than it is tall is treated as horizontal and shifted
                            // in Y; otherwise it is shifted in X. Each point is moved by the
                            // orientation of the segment it starts, and the final point follows
                            // the last segment.
                            if (Math.Abs(points[i].X - points[i + 1].X) > Math.Abs(points[i].Y - points[i + 1].Y))
                            {
                                points[i].Y += (startIndent + 0.5f) * MulticonnectionIndent;
                                if (i + 1 == points.Count() - 1)
                                    points[i + 1].Y += (startIndent + 0.5f) * MulticonnectionIndent;
                            }
                            else
                            {
                                points[i].X += (startIndent + 0.5f) * MulticonnectionIndent;
                                if (i + 1 == points.Count() - 1)
                                    points[i + 1].X += (startIndent + 0.5f) * MulticonnectionIndent;
                            }
                        }
                    }

                    // Same shift, inch conversion and y flip as PointToInches, applied to each
                    // offset vertex.
                    var linePoints = points.Select(pf =>
                    {
                        var convertedToGlobalAxis = new NPointF(pf.X - drawingDocument.Bounds.X, pf.Y - drawingDocument.Bounds.Y);
                        var centerPointInches = ConvertPointToInches(drawingDocument, convertedToGlobalAxis);
                        return new Point(centerPointInches.X, inchPageSize.Height - centerPointInches.Y);
                    }).ToArray();

                    string speedRangeText;
                    // Colour is picked from this single edge's speed; the out text is reused for
                    // both the hover text and the label.
                    var edgeColor = MapDisplayOptionsHelper.GetEdgeColorBySpeed(new List<EdgeData> { edge }, out _, out speedRangeText);
                    // Formats the colour as #RRGGBB, for example R=255, G=128, B=0 gives
                    // "#FF8000".
                    string colorByActualWidth = string.Format("#{0:X2}{1:X2}{2:X2}", edgeColor.R, edgeColor.G, edgeColor.B);
                    var aditionalPathInfo = CreateEdgeAditionalInfo(edge, mapData, speedRangeText, isEvalExport, factory);
                    var label = CreateLabelAditionalInfo(edge, mapData, listEdgeFilters, speedRangeText, isEvalExport, factory);
                    // STP edges are passed as "2" and every other connection type as "1".
                    var connectionType = edge.ConnectionType == ConnectionType.ConnectionType_STP ? "2" : "1";
                    var interfacesName = GetInterfacesName(edge, listEdgeFilters, isEvalExport, factory);

                    var path = generator.CreatePath(drawingDocument, font, linePoints, colorByActualWidth, aditionalPathInfo, label, isEvalExport, connectionType, hasLinkJumpsFilter);

                    // The interface labels sit 25% and 75% along the straight line from the first
                    // to the last vertex, ignoring any bends in between.
                    var firstPoint = linePoints.FirstOrDefault();
                    var lastPoint = linePoints.LastOrDefault();
                    var leftFourthPoint = generator.GetPointOnLineFromPercentage(firstPoint, lastPoint, 0.25f);
                    var rightFourthPoint = generator.GetPointOnLineFromPercentage(firstPoint, lastPoint, 0.75f);

                    // The holders remember which device ids the path starts and ends at, so that
                    // ExportNodes can later give those devices matching connection points.
                    var firstConnectionPointHolder = new ConnectionPointHolder()
                    {
                        DeviceId = shape.FromShape.Id,
                        ConnectionPoint = linePoints.First()
                    };
                    var lastConnectionPointHolder = new ConnectionPointHolder()
                    {
                        DeviceId = shape.ToShape.Id,
                        ConnectionPoint = linePoints.Last()
                    };

                    // Dictionary.Add throws if a path ID repeats, so EntityGenerator must hand out
                    // distinct IDs across lines and map end points.
                    connections.Add(path.ID, new Tuple<ConnectionPointHolder, ConnectionPointHolder>(firstConnectionPointHolder, lastConnectionPointHolder));
                    visioItems.Add(path);

                    // The first interface name (source side) goes at the 25% point and the second
                    // (target side) at the 75% point; blank or Unknown names get no label.
                    if (ValidateString(interfacesName.Item1))
                    {
                        var leftInterface = generator.CreateInterfaceLabel(drawingDocument, interfacesName.Item1, leftFourthPoint, isEvalExport, font);
                        visioItems.Add(leftInterface);
                    }

                    if (ValidateString(interfacesName.Item2))
                    {
                        var rightInterface = generator.CreateInterfaceLabel(drawingDocument, interfacesName.Item2, rightFourthPoint, isEvalExport, font);
                        visioItems.Add(rightInterface);
                    }

                    // Moves to the next parallel slot for the next edge of the same shape.
                    startIndent++;
                }
            }
        }

        /// <summary>
        /// Converts the whole document width and height from the document's measurement unit to
        /// inches.
        /// </summary>
        private static NSizeF GetPageSizeinInches(NDrawingDocument drawingDocument)
        {
            return drawingDocument.MeasurementUnitConverter.ConvertSize(drawingDocument.MeasurementUnit, NGraphicsUnit.Inch, new NSizeF(drawingDocument.Width, drawingDocument.Height));
        }

        /// <summary>
        /// Despite its name, converts any size, and is used here for shape, bitmap, label and
        /// legend sizes.
        /// </summary>
        private static NSizeF GetPageSizeinInches(NDrawingDocument drawingDocument, NSizeF size)
        {
            return drawingDocument.MeasurementUnitConverter.ConvertSize(drawingDocument.MeasurementUnit, NGraphicsUnit.Inch, size);
        }

        /// <summary>
        /// Converts only the unit; callers subtract the document bounds first so that coordinates
        /// start at the page origin.
        /// </summary>
        private static NPointF ConvertPointToInches(NDrawingDocument drawingDocument, NPointF point)
        {
            return drawingDocument.MeasurementUnitConverter.ConvertPoint(drawingDocument.MeasurementUnit, NGraphicsUnit.Inch, point);
        }

        /// <summary>
        /// True only for text that has non-whitespace content and is not Unknown in any letter
        /// case.
        /// </summary>
        private static bool ValidateString(string source)
        {
            return !string.IsNullOrWhiteSpace(source) && !source.Equals(UnknownString, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Builds the multi-line hover text for one edge. It returns empty when either endpoint id
        /// is missing from mapData.Nodes, and also when a non-wireless edge touches a node with the
        /// WirelessAP role.
        /// </summary>
        private static string CreateEdgeAditionalInfo(EdgeData edge, MapData mapData, string speedRangeText, bool isEvalExport, DirectDataAccessorsFactory factory)
        {
            var sourceForCurrentEdge = mapData.Nodes.FirstOrDefault(n => n.Id == edge.SourceNodeId);
            var targetForCurrentEdge = mapData.Nodes.FirstOrDefault(n => n.Id == edge.TargetNodeId);

            if (sourceForCurrentEdge == null || targetForCurrentEdge == null)
                return string.Empty;

            // Wired links to wireless access points get no hover text at all, while wireless edges
            // keep theirs.
            if (edge.ConnectionType != ConnectionType.ConnectionType_Wireless &&
                (sourceForCurrentEdge.DiscoveryResult.Roles.Contains(NodeRole.WirelessAP) ||
                 targetForCurrentEdge.DiscoveryResult.Roles.Contains(NodeRole.WirelessAP)))
            {
                return string.Empty;
            }

            // Masking applies only in an evaluation export; outside it, both flags stay false and
            // every value is shown.
            var sourceMasked = isEvalExport && edge.SourceNode.Masked;
            var targetMasked = isEvalExport && edge.TargetNode.Masked;

            Tuple<string, string> vlan, interfaceAdmin, interfaceAdminStatus, interfaceSpeed, stpDetails;
            // Subnet is read before the masking check, so it is fetched even when both ends are
            // hidden.
            Tuple<string, string> subnet = MapDisplayOptionsHelper.GetEdgeFieldValueByName("Subnet", edge, factory);

            // With both ends masked, no edge fields are queried, every pair becomes empty and the
            // speed text is replaced by Resources.LSGUICODE_AK0_28.
            if (sourceMasked && targetMasked)
            {
                var unknown = new Tuple<string, string>(string.Empty, string.Empty);
                vlan = unknown;
                stpDetails = unknown;
                interfaceSpeed = unknown;
                interfaceAdminStatus = unknown;
                interfaceAdmin = unknown;
                speedRangeText = Resources.LSGUICODE_AK0_28;
            }
            else
            {
                // The tuple names do not match the fields they hold: interfaceAdmin gets
                // InterfaceIndex, interfaceAdminStatus gets InterfaceName and interfaceSpeed gets
                // PortNumber.
                interfaceAdmin = MapDisplayOptionsHelper.GetEdgeFieldValueByName("InterfaceIndex", edge, factory);
                interfaceAdminStatus = MapDisplayOptionsHelper.GetEdgeFieldValueByName("InterfaceName", edge, factory);
                interfaceSpeed = MapDisplayOptionsHelper.GetEdgeFieldValueByName("PortNumber", edge, factory);
                stpDetails = MapDisplayOptionsHelper.GetEdgeFieldValueByName("STPDetails", edge, factory);
                vlan = MapDisplayOptionsHelper.GetEdgeFieldValueByName("VLAN", edge, factory);
                // Every '>' character is removed from the speed text before it is formatted into
                // the hover text.
                speedRangeText = speedRangeText.Replace(">", string.Empty);
            }

            var aditionalPathInfo = new StringBuilder();
            // The first line always names the two endpoints, with a masked side replaced through
            // GetFormattedString.
            aditionalPathInfo.Append(GetFormattedString(Resources.LSGUICODE_VK0_8,
                                     new Tuple<string, string>(edge.SourceNode.DiscoveryResult.DisplayName,
                                                               edge.TargetNode.DiscoveryResult.DisplayName),
                                     sourceMasked, targetMasked));
            // CDP and LLDP edges get the speed, interface and STP lines, and IP edges get the
            // address and either the subnet or the interface lines. Any other type keeps only the
            // endpoint line.
            switch (edge.ConnectionType)
            {
                case ConnectionType.ConnectionType_CDP:
                case ConnectionType.ConnectionType_LLDP:
                    aditionalPathInfo.Append(Environment.NewLine);
                    aditionalPathInfo.AppendLine(string.Format(Resources.LSGUICODE_VK0_9, speedRangeText));
                    aditionalPathInfo.AppendLine(GetFormattedString(Resources.LSGUICODE_VK0_10, interfaceAdmin, sourceMasked, targetMasked));
                    aditionalPathInfo.AppendLine(GetFormattedString(Resources.LSGUICODE_VK0_11, interfaceAdminStatus, sourceMasked, targetMasked));
                    aditionalPathInfo.AppendLine(GetFormattedString(Resources.LSGUICODE_VK0_12, interfaceSpeed, sourceMasked, targetMasked));
                    aditionalPathInfo.AppendLine(GetFormattedString(Resources.LSGUICODE_VK0_13, stpDetails, sourceMasked, targetMasked));
                    // A VLAN line is added only when the source-side value is present; the
                    // target-side value is not used.
                    if (vlan != null && !string.IsNullOrWhiteSpace(vlan.Item1))
                        aditionalPathInfo.AppendLine(string.Format(Resources.LSGUICODE_VK0_14, vlan.Item1));
                    break;
                case ConnectionType.ConnectionType_IPAddress:
                    // A masked side shows Resources.LSGUICODE_YP0_115 instead of the node's IP
                    // address.
                    Tuple<string, string> ips = new Tuple<string, string>(sourceMasked ? Resources.LSGUICODE_YP0_115 : edge.SourceNode.DiscoveryResult.IPAddress.ToString(),
                                                 targetMasked ? Resources.LSGUICODE_YP0_115 : edge.TargetNode.DiscoveryResult.IPAddress.ToString());
                    aditionalPathInfo.Append(Environment.NewLine);
                    aditionalPathInfo.AppendLine(Resources.LSGUICODE_YP0_76);
                    aditionalPathInfo.AppendLine(GetFormattedString(Resources.LSGUICODE_AC0_24, ips, sourceMasked, targetMasked));
                    // An empty source-side subnet switches to the interface lines. The last line
                    // is added with Append, so the text has no trailing newline in either branch.
                    if (subnet.Item1 == string.Empty)
                    {
                        aditionalPathInfo.AppendLine(GetFormattedString(Resources.LSGUICODE_VK0_10, interfaceAdmin, sourceMasked, targetMasked));
                        aditionalPathInfo.AppendLine(GetFormattedString(Resources.LSGUICODE_VK0_11, interfaceAdminStatus, sourceMasked, targetMasked));
                        aditionalPathInfo.Append(GetFormattedString(Resources.LSGUICODE_VK0_12, interfaceSpeed, sourceMasked, targetMasked));
                    }
                    else
                    {
                        aditionalPathInfo.Append(GetFormattedString(Resources.LSGUICODE_AC0_23, subnet, sourceMasked, targetMasked));
                    }
                    break;
            }

            return aditionalPathInfo.ToString();
        }

        /// <summary>
        /// Fills {0} with the source value and {1} with the target value, putting
        /// Resources.LSGUICODE_YP0_115 in place of a hidden side. A side that is hidden is never
        /// read from values.
        /// </summary>
        private static string GetFormattedString(string strToFormat, Tuple<string, string> values, bool hideSourceValue, bool hideTargetValue)
        {
            return string.Format(strToFormat, hideSourceValue ? Resources.LSGUICODE_YP0_115 : values.Item1, hideTargetValue ? Resources.LSGUICODE_YP0_115 : values.Item2);
        }

        /// <summary>
        /// False when the shape carries no node data, so a shape without node data is never hidden.
        /// </summary>
        private static bool CheckIfNodeIsEval(NRectangleShape node)
        {
            var nodeData = node.NodeData();
            return nodeData != null && nodeData.Masked;
        }

        /// <summary>
        /// Emits one Visio node per visible rectangle shape. It attaches every connection entry
        /// whose start or end device id equals the shape's Id, so it has to run after the line,
        /// etherchannel and end-point exports have filled the dictionary.
        /// </summary>
        private static void ExportNodes(List<Shape_Type> visioItems, NDrawingDocument drawingDocument, MapData mapData, Font font, EntityGenerator generator, Dictionary<ulong, Tuple<ConnectionPointHolder, ConnectionPointHolder>> connections, bool isEvalExport)
        {
            var inchPageSize = GetPageSizeinInches(drawingDocument);
            // Map end-point host shapes that are rectangles are also visited here and get the
            // connections recorded for them by ExportMapEndPoints.
            foreach (NRectangleShape device in drawingDocument.ActiveLayer.Children(NFilters.Shape2D).OfType<NRectangleShape>())
            {
                if (!device.Visible) continue;
                var locationGlobalAxis = new NPointF(device.Location.X - drawingDocument.Bounds.X, device.Location.Y - drawingDocument.Bounds.Y);
                var locationInches = ConvertPointToInches(drawingDocument, locationGlobalAxis);
                // Expects each visible rectangle to have an image fill; the bitmap becomes the
                // node picture.
                var nodePicture = (device.Style.FillStyle as NImageFillStyle).Bitmap;
                var sizeInches = GetPageSizeinInches(drawingDocument, device.Bounds.Size);

                // After the flip, the first point carries the shape's lower edge and the second
                // its upper edge. For example, on a 10 in page a shape at y=2 in with height 1 in
                // gives y=7 and y=8.
                var topLeftDevice = new Point(locationInches.X, inchPageSize.Height - (locationInches.Y + sizeInches.Height));
                var bottomRightDevice = new Point(locationInches.X + sizeInches.Width, inchPageSize.Height - locationInches.Y);

                var pictureSizeInches = GetPageSizeinInches(drawingDocument, new NSizeF(nodePicture.Size));

                // Entries ending at this device become its incoming points and entries starting
                // here become its outgoing points.
                var connectionPointHoldersIn = connections.Where(c => c.Value.Item2.DeviceId == device.Id).ToList();
                var connectionPointHoldersOut = connections.Where(c => c.Value.Item1.DeviceId == device.Id).ToList();

                string labels;

                // A masked node in an evaluation export gets Resources.LSGUICODE_YP0_115 as its
                // text and no separate name label.
                var hidden = isEvalExport && CheckIfNodeIsEval(device);
                if (hidden)
                {
                    labels = Resources.LSGUICODE_YP0_115;
                }
                else
                {
                    var nodeData = device.NodeData();
                    var labelShape = device.LabelShape();
                    if (labelShape != null && !string.IsNullOrEmpty(labelShape.Text))
                    {
                        var size = TextRenderer.MeasureText(labelShape.Text, font);
                        // The measured text width is padded by 18 before conversion so the label
                        // box has room beyond the bare text.
                        var sizeLabelInches = GetPageSizeinInches(drawingDocument, new NSizeF(size.Width + 18, size.Height));
                        var dsizeLabelInches = new Vector(sizeLabelInches.Width, sizeLabelInches.Height);
                        var collocationGlobalAxis = new NPointF(labelShape.Location.X - drawingDocument.Bounds.X, labelShape.Location.Y - drawingDocument.Bounds.Y);
                        var colocationInches = ConvertPointToInches(drawingDocument, collocationGlobalAxis);
                        var labelDeviceBottomLeftInches = new Point(colocationInches.X, inchPageSize.Height - (colocationInches.Y + sizeLabelInches.Height));

                        var visioLabel = generator.CreateTextLabel(labelShape.Text, labelDeviceBottomLeftInches, dsizeLabelInches, drawingDocument, false, nodeData.Label.TextAlignment);
                        visioItems.Add(visioLabel);
                    }

                    // The hover text is built even when the shape has no visible label.
                    labels = CreateNodeAditionalInfo(device, mapData);
                }

                var path = generator.CreateNode(nodePicture, new SizeF(pictureSizeInches.Width, pictureSizeInches.Height), topLeftDevice, bottomRightDevice, new SizeF(sizeInches.Width, sizeInches.Height), connectionPointHoldersOut, connectionPointHoldersIn, labels, hidden);
                visioItems.Add(path);
            }
        }

        /// <summary>
        /// Builds the node's hover text from its discovery result; it returns empty when the shape
        /// has no node data.
        /// </summary>
        private static string CreateNodeAditionalInfo(NRectangleShape device, MapData mapData)
        {
            var nodeData = device.NodeData();
            if (nodeData == null)
            {
                return string.Empty;
            }

            var aditionalPathInfo = new StringBuilder();
            // Free-text fields pass through ExcludeSpecialCharacters before they are formatted in.
            aditionalPathInfo.AppendLine(string.Format(Resources.LSGUICODE_AC0_14, nodeData.DiscoveryResult.DisplayName.ExcludeSpecialCharacters()));
            aditionalPathInfo.AppendLine(string.Format(Resources.LSGUICODE_AC0_15, string.Join(", ", nodeData.DiscoveryResult.Roles)));
            // With an address list, the entries are joined by a separator built from
            // Resources.LSGUICODE_AK0_37 and a newline, then combined with the main IP. Otherwise
            // only the single IPAddress is shown.
            if (nodeData.DiscoveryResult.IPAddresses.Count > 0)
            {
                var ips = string.Join(string.Format(Resources.LSGUICODE_AK0_37, Environment.NewLine), nodeData.DiscoveryResult.IPAddresses);
                ips = string.Format(Resources.LSGUICODE_YP0_110, nodeData.DiscoveryResult.IP, ips);
                aditionalPathInfo.AppendLine(string.Format(Resources.LSGUICODE_YP0_109, ips));
            }
            else
            {
                aditionalPathInfo.AppendLine(string.Format(Resources.LSGUICODE_AC0_16, nodeData.DiscoveryResult.IPAddress));
            }

            aditionalPathInfo.AppendLine(string.Format(Resources.LSGUICODE_AC0_17, nodeData.DiscoveryResult.HostName.ExcludeSpecialCharacters()));
            aditionalPathInfo.AppendLine(string.Format(Resources.LSGUICODE_AC0_18, nodeData.DiscoveryResult.SysName.ExcludeSpecialCharacters()));
            aditionalPathInfo.AppendLine(string.Format(Resources.LSGUICODE_AC0_19, nodeData.DiscoveryResult.MachineType.ExcludeSpecialCharacters()));
            aditionalPathInfo.AppendLine(string.Format(Resources.LSGUICODE_AC0_20, nodeData.DiscoveryResult.Vendor.ExcludeSpecialCharacters()));
            aditionalPathInfo.AppendLine(string.Format(Resources.LSGUICODE_AC0_21, MapDisplayOptionsHelper.GetPollingMethodLabel(nodeData.DiscoveryResult.SubType, nodeData.DiscoveryResult.SnmpVersion).ExcludeSpecialCharacters()));
            return aditionalPathInfo.ToString();
        }

        /// <summary>
        /// Writes the map to fileName as VDX, or as VSDX by converting a VDX written next to it.
        /// Page one holds all shapes, connections, the legend and, in evaluation mode, a text
        /// panel. Page two is a background page carrying the document's background image.
        /// </summary>
        public static void Export(string fileName, NDrawingDocument drawingDocument, MapData mapData, Font font, List<string> listEdgeFilters, bool isEvalExport)
        {
            var connections = new Dictionary<ulong, Tuple<ConnectionPointHolder, ConnectionPointHolder>>();
            var generator = new EntityGenerator();

            var inchPageSize = GetPageSizeinInches(drawingDocument);

            var visioItems = new List<Shape_Type>();
            var page1 = generator.CreatePage(
                new Vector(inchPageSize.Width, inchPageSize.Height),
                Resources.LSGUICODE_AC0_12
            );

            // The map database stays open only while the three exports that query edge fields
            // through the factory run; the connection provider is disposed before ExportNodes,
            // which needs no database.
            using (var connectionProvider = new SQLiteConnectionProvider(mapData.MapPath, null, () => CredentialsCache.Instance.GetMapPassword(mapData.MapPath)))
            {
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(new DefaultStorage(connectionProvider));

                ExportLines(visioItems, drawingDocument, mapData, font, generator, connections, factory, listEdgeFilters, isEvalExport);
                ExportEtherchannels(visioItems, drawingDocument, mapData, font, generator, connections, factory, listEdgeFilters, isEvalExport);
                ExportMapEndPoints(visioItems, drawingDocument, mapData, font, generator, connections, factory, isEvalExport);
            }
            // Must follow the three exports above, because it reads the connection entries they
            // added.
            ExportNodes(visioItems, drawingDocument, mapData, font, generator, connections, isEvalExport);

            // Legend offsets are given in document units (16 by 16 and 160 by 20) and converted to
            // inches like everything else.
            var legendPositionY = GetPageSizeinInches(drawingDocument, new NSizeF(16, 16));
            var legendRelPosX = GetPageSizeinInches(drawingDocument, new NSizeF(160, 20));

            var legend = generator.AddLegend(legendRelPosX, legendPositionY, inchPageSize);

            var visioImages = new List<Shape_Type>();
            var page2 = generator.CreatePage(
                new Vector(inchPageSize.Width, inchPageSize.Height),
                Resources.LSGUICODE_AC0_13
            );

            // Marks page two as a background page and makes page one use it, so the background
            // image shows behind the map.
            page2.Background = ISOBoolean.Item1;
            page2.BackgroundSpecified = true;
            page1.BackPage = page2.ID;
            page1.BackPageSpecified = true;

            var imageFill = (drawingDocument.BackgroundStyle.FillStyle as NImageFillStyle);
            if (imageFill != null)
            {
                var backgroundImage = imageFill.Bitmap;
                Shape_Type image;
                Point topLeft, bottomRight;

                // A centered background keeps the image's own size, converted like a point from
                // document units, centered on the page.
                if (imageFill.TextureMappingStyle.MapLayout == MapLayout.Centered)
                {
                    var sizeInches = ConvertPointToInches(drawingDocument, new NPointF(backgroundImage.Width, backgroundImage.Height));
                    topLeft = new Point((inchPageSize.Width / 2) - (sizeInches.X / 2),
                        (inchPageSize.Height / 2) - (sizeInches.Y / 2));
                    bottomRight = new Point((inchPageSize.Width / 2) + (sizeInches.X / 2),
                        (inchPageSize.Height / 2) + (sizeInches.Y / 2));
                }
                else
                {
                    // Otherwise the image is fitted inside the page while keeping its aspect
                    // ratio. For example, an 11 by 8.5 in page (ratio 1.29) with a 2000 by 1000
                    // image (ratio 2) is width-bound: the image is 5.5 in tall, spanning y 1.5 to
                    // 7.
                    var imageRatio = backgroundImage.Width / (float)backgroundImage.Height;
                    if ((inchPageSize.Width / inchPageSize.Height) < imageRatio)
                    {
                        topLeft = new Point(0, (inchPageSize.Height / 2) - (inchPageSize.Width / imageRatio / 2));
                        bottomRight = new Point(inchPageSize.Width, (inchPageSize.Height / 2) + (inchPageSize.Width / imageRatio / 2));
                    }
                    else
                    {
                        topLeft = new Point((inchPageSize.Width / 2) - (inchPageSize.Height * imageRatio / 2), 0);
                        bottomRight = new Point((inchPageSize.Width / 2) + (inchPageSize.Height * imageRatio / 2), inchPageSize.Height);
                    }
                }
                image = generator.CreateImage(topLeft, bottomRight, backgroundImage);
                visioImages.Add(image);
            }

            // Turns the accumulated start and end holders into Visio connections between paths and
            // nodes.
            var connectionsVisio = generator.CreateConnections(connections);

            var shapes1 = new Shapes_Type() { Shape = visioItems.ToArray() };

            // Shapes, connections and legend are appended after whatever CreatePage already placed
            // on the page.
            page1.Items = page1.Items.Append(shapes1).Append(connectionsVisio).Append(legend).ToArray();

            // The evaluation panel is sized from its text measured in 9.94 pt Arial.
            if (isEvalExport)
            {
                var evalFont = new Font("Arial", 9.94f);
                var sizeInches = TextRenderer.MeasureText(Resources.LSGUICODE_YP0_113, evalFont);
                var evalLabelPosition = ConvertPointToInches(drawingDocument, new NPointF(sizeInches.Width, sizeInches.Height));
                var evalLabel = generator.AddEvalPanel(Resources.LSGUICODE_YP0_113, evalLabelPosition, inchPageSize);
                page1.Items = page1.Items.Append(evalLabel).ToArray();
            }

            var shapes2 = new Shapes_Type() { Shape = visioImages.ToArray() };
            page2.Items = page2.Items.Append(shapes2).ToArray();

            // For a .vsdx target, the XML is first written to the same path with a .vdx extension,
            // for example map.vsdx gives map.vdx; both files remain afterwards.
            bool isVsdx = fileName.EndsWith(".vsdx", StringComparison.OrdinalIgnoreCase);
            string vdxPath = isVsdx ? Path.ChangeExtension(fileName, ".vdx") : fileName;

            var document = new VisioDocument_Type();
            document.Pages = new[] { page1, page2 };
            document.DocumentProperties = new object[] { new Creator_Type { Value = "NTM" } };

            // Evaluation exports also set ProtectBkgnds, alongside the read-only file attribute
            // applied below.
            if (isEvalExport)
            {
                document.DocumentSettings = new DocumentSettings_Type
                {
                    Items = new object[] {
                        new ProtectBkgnds_Type { Value = ISOBoolean.Item1 }
                    }
                };
            }

            // Serialization errors are not caught here, so they propagate and skip the usage
            // statistic at the end.
            SaveAsVdx(vdxPath, document);

            if (isVsdx)
            {
                // Conversion failures are caught here and not rethrown: the VDX stays as the
                // result, is made read-only when needed, and the user gets a warning.
                try
                {
                    ConvertVdxToVsdx(vdxPath, fileName);
                    SetReadOnlyIfNeeded(vdxPath, isEvalExport);
                    SetReadOnlyIfNeeded(fileName, isEvalExport);
                    ShowSuccessMessage(vdxPath, fileName);
                }
                catch (Exception ex)
                {
                    Log.Error("Conversion failed: " + ex.Message, ex);
                    SetReadOnlyIfNeeded(vdxPath, isEvalExport);

                    MessageBox.Show(
                        "VSDX conversion failed. File saved as VDX:\n" + vdxPath +
                        "\n\nError: " + ex.Message,
                        "Visio Export",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
            }
            else
            {
                SetReadOnlyIfNeeded(vdxPath, isEvalExport);
            }

            // Recorded after both successful and fallback exports.
            StatStorage.Write("NTM", StatStorage.CommonAppEvents.VisioExportDone, "Visio export");
        }

        /// <summary>
        /// StreamWriter overwrites any existing file; the document is written through XmlSerializer
        /// for VisioDocument_Type.
        /// </summary>
        private static void SaveAsVdx(string fileName, VisioDocument_Type document)
        {
            using (var streamWriter = new System.IO.StreamWriter(fileName))
            {
                var xmlSerializer = new XmlSerializer(typeof(VisioDocument_Type));
                xmlSerializer.Serialize(streamWriter, document);
                streamWriter.Flush();
                streamWriter.BaseStream.Flush();
            }
        }

        /// <summary>
        /// Replaces all attributes of an existing file with ReadOnly, and only in evaluation
        /// exports; a missing file is ignored.
        /// </summary>
        private static void SetReadOnlyIfNeeded(string filePath, bool setReadOnly)
        {
            if (setReadOnly && System.IO.File.Exists(filePath))
            {
                System.IO.File.SetAttributes(filePath, System.IO.FileAttributes.ReadOnly);
            }
        }

        /// <summary>
        /// Logs both paths and offers to open the VSDX; if starting it fails, that failure is
        /// logged and shown, not thrown.
        /// </summary>
        private static void ShowSuccessMessage(string vdxPath, string vsdxPath)
        {
            Log.Info("Export successful: VDX=" + vdxPath + ", VSDX=" + vsdxPath);

            if (MessageBox.Show(
                "Network map exported successfully:\n\nVDX: " + vdxPath + "\nVSDX: " + vsdxPath + "\n\nOpen VSDX file now?",
                "Export Successful",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Information) == DialogResult.Yes)
            {
                try
                {
                    System.Diagnostics.Process.Start(vsdxPath);
                }
                catch (Exception ex)
                {
                    Log.Error("Failed to open file: " + ex.Message);
                    MessageBox.Show(
                        "Cannot open file automatically:\n" + vsdxPath,
                        "Cannot Open File",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Drives Visio through late-bound COM to open the VDX and save it at the VSDX path. Every
        /// failure, including a missing input file or a missing Visio installation, is logged and
        /// rethrown as InvalidOperationException with the original as inner exception.
        /// </summary>
        private static void ConvertVdxToVsdx(string vdxFilePath, string vsdxFilePath)
        {
            dynamic visioApp = null;
            dynamic visioDocument = null;

            try
            {
                if (!File.Exists(vdxFilePath))
                {
                    throw new FileNotFoundException("VDX file not found: " + vdxFilePath);
                }

                // A null type means no COM class is registered under the Visio.Application ProgID.
                var visioType = Type.GetTypeFromProgID("Visio.Application");
                if (visioType == null)
                {
                    throw new InvalidOperationException("Microsoft Visio is not installed.");
                }

                visioApp = Activator.CreateInstance(visioType);
                // The Visio window stays hidden while it converts.
                visioApp.Visible = false;

                visioDocument = visioApp.Documents.Open(vdxFilePath);
                visioDocument.SaveAs(vsdxFilePath);
                visioDocument.Close();

                // The output file is checked after SaveAs, so a save that reports no error but
                // writes nothing still counts as a failure.
                if (!File.Exists(vsdxFilePath))
                {
                    throw new InvalidOperationException("VSDX file was not created.");
                }

                Log.Info("Conversion successful: " + vdxFilePath + " -> " + vsdxFilePath);
            }
            catch (Exception ex)
            {
                Log.Error("Conversion failed: " + ex.Message, ex);
                throw new InvalidOperationException("Failed to convert VDX to VSDX: " + ex.Message, ex);
            }
            finally
            {
                // Each release and Quit sits in its own empty catch, so one failing cleanup step
                // does not skip the rest or hide the original exception.
                if (visioDocument != null)
                {
                    try { System.Runtime.InteropServices.Marshal.ReleaseComObject(visioDocument); }
                    catch { }
                }

                if (visioApp != null)
                {
                    try { visioApp.Quit(); }
                    catch { }

                    try { System.Runtime.InteropServices.Marshal.ReleaseComObject(visioApp); }
                    catch { }
                }

                // Forces collection and finalizers so the runtime drops its remaining COM
                // references to Visio.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// For each rectangle that has an end-point connector, it emits a dark grey connector path.
        /// It also emits a node made from a screenshot of the host control, with the tree contents
        /// as hover text, and a small triangle node marking the arrow end.
        /// </summary>
        private static void ExportMapEndPoints(List<Shape_Type> visioItems, NDrawingDocument drawingDocument, MapData mapData, Font font, EntityGenerator generator, Dictionary<ulong, Tuple<ConnectionPointHolder, ConnectionPointHolder>> connections, DirectDataAccessorsFactory factory, bool isEvalExport)
        {
            var drawObjects = drawingDocument.ActiveLayer.Children(NFilters.Shape2D).OfType<NRectangleShape>();
            var inchPageSize = GetPageSizeinInches(drawingDocument);

            foreach (var device in drawObjects.Where(node => node.MapEndPointConnector() != null))
            {
                var mapEndPointConnector = device.MapEndPointConnector();
                var devicePanel = device.MapEndPoint();
                var hostShape = devicePanel.GetControlInNevronWrapper;

                // Connector vertices get the same shift, inch conversion and y flip as edge
                // vertices.
                var points = mapEndPointConnector.Points.ToList()
                    .Select(pt => new NPointF(pt.X, pt.Y)).Select(pf =>
                {
                    var convertedToGlobalAxis = new NPointF(pf.X - drawingDocument.Bounds.X, pf.Y - drawingDocument.Bounds.Y);
                    var centerPointInches = ConvertPointToInches(drawingDocument, convertedToGlobalAxis);
                    return new Point(centerPointInches.X, inchPageSize.Height - centerPointInches.Y);
                }).ToArray();

                // DarkGray formats as "#A9A9A9"; connector paths carry no hover text or label and
                // use connection type "1".
                var nodeColor = System.Drawing.Color.DarkGray;

                var colorByActualWidth = string.Format("#{0:X2}{1:X2}{2:X2}", nodeColor.R, nodeColor.G, nodeColor.B);
                var path = generator.CreatePath(drawingDocument, font, points, colorByActualWidth, string.Empty, string.Empty, isEvalExport, "1", false);
                visioItems.Add(path);

                // The path runs from the connector's FromShape to the host shape, and this entry
                // lets ExportNodes attach it to the source device.
                var firstConnectionPointHolder = new ConnectionPointHolder()
                {
                    DeviceId = mapEndPointConnector.FromShape.Id,
                    ConnectionPoint = points.First()
                };
                var lastConnectionPointHolder = new ConnectionPointHolder()
                {
                    DeviceId = hostShape.Id,
                    ConnectionPoint = points.Last()
                };

                connections.Add(path.ID, new Tuple<ConnectionPointHolder, ConnectionPointHolder>(firstConnectionPointHolder, lastConnectionPointHolder));

                var tooltipStringBuilder = new StringBuilder();
                // Each top-level tree node contributes its text and a colon, then the host name of
                // each child node followed by "; ", for example "Group: hostA; hostB; ". Child
                // tags must be NodeData.
                foreach (UltraTreeNode ultraTreeNode in devicePanel.ultraTree.Nodes)
                {
                    tooltipStringBuilder.Append(ultraTreeNode.Text);
                    tooltipStringBuilder.Append(": ");
                    foreach (UltraTreeNode node in ultraTreeNode.Nodes)
                    {
                        tooltipStringBuilder.Append((node.Tag as NodeData).DiscoveryResult.HostName);
                        tooltipStringBuilder.Append("; ");
                    }
                }

                var tooltip = tooltipStringBuilder.ToString();

                var deviceLocationGlobalAxis = new NPointF(hostShape.Location.X - drawingDocument.Bounds.X, hostShape.Location.Y - drawingDocument.Bounds.Y);
                var locationInches = ConvertPointToInches(drawingDocument, deviceLocationGlobalAxis);
                // The host control is captured as a bitmap, since it has no image fill to reuse.
                var deviceBitmap = ExportHelper.TakeCroppedScreenShot(hostShape);

                var sizeInches = GetPageSizeinInches(drawingDocument, hostShape.Bounds.Size);

                var topLeftDevice = new Point(locationInches.X, inchPageSize.Height - (locationInches.Y + sizeInches.Height));
                var bottomRightDevice = new Point(locationInches.X + sizeInches.Width, inchPageSize.Height - locationInches.Y);

                var pictureSizeInches = GetPageSizeinInches(drawingDocument, new NSizeF(deviceBitmap.Size));

                // Passes empty connection lists, so this node has no connection points of its own.
                var endDevice = generator.CreateNode(deviceBitmap, new SizeF(pictureSizeInches.Width, pictureSizeInches.Height), topLeftDevice, bottomRightDevice, new SizeF(sizeInches.Width, sizeInches.Height),
                    new List<KeyValuePair<ulong, Tuple<ConnectionPointHolder, ConnectionPointHolder>>>(), new List<KeyValuePair<ulong, Tuple<ConnectionPointHolder, ConnectionPointHolder>>>(), tooltip, false);


                visioItems.Add(endDevice);

                var arow = mapEndPointConnector.EndPlug.InwardPort.Shape as NPolygonShape;
                deviceLocationGlobalAxis = new NPointF(arow.Location.X - drawingDocument.Bounds.X, arow.Location.Y - drawingDocument.Bounds.Y);

                // The arrow's Tag holds its rotation in degrees: 0 maps to TriangleUp, 90 to
                // TriangleRight (moved 3 units right), 180 to TriangleDown and 270 to TriangleLeft
                // (moved 3 units left).
                switch ((int)arow.Tag)
                {
                    case 0:
                        deviceBitmap = Resources.TriangleUp;
                        break;
                    case 90:
                        deviceLocationGlobalAxis = new NPointF(arow.Location.X + 3 - drawingDocument.Bounds.X, arow.Location.Y - drawingDocument.Bounds.Y);
                        deviceBitmap = Resources.TriangleRight;
                        break;
                    case 180:
                        deviceBitmap = Resources.TriangleDown;
                        break;
                    case 270:
                        deviceLocationGlobalAxis = new NPointF(arow.Location.X - 3 - drawingDocument.Bounds.X, arow.Location.Y - drawingDocument.Bounds.Y);
                        deviceBitmap = Resources.TriangleLeft;
                        break;
                    default:
                        // Any other rotation gets a 1 by 1 pixel bitmap.
                        deviceBitmap = new Bitmap(1, 1);
                        break;
                }

                locationInches = ConvertPointToInches(drawingDocument, deviceLocationGlobalAxis);
                sizeInches = GetPageSizeinInches(drawingDocument, arow.Bounds.Size);

                topLeftDevice = new Point(locationInches.X, inchPageSize.Height - (locationInches.Y + sizeInches.Height));
                bottomRightDevice = new Point(locationInches.X + sizeInches.Width, inchPageSize.Height - locationInches.Y);

                pictureSizeInches = GetPageSizeinInches(drawingDocument, new NSizeF(deviceBitmap.Size));

                var endForLine = generator.CreateNode(deviceBitmap, new SizeF(pictureSizeInches.Width, pictureSizeInches.Height), topLeftDevice, bottomRightDevice, new SizeF(sizeInches.Width, sizeInches.Height),
                    new List<KeyValuePair<ulong, Tuple<ConnectionPointHolder, ConnectionPointHolder>>>(), new List<KeyValuePair<ulong, Tuple<ConnectionPointHolder, ConnectionPointHolder>>>(), string.Empty, false);

                visioItems.Add(endForLine);
            }
        }

        /// <summary>
        /// Runs only when the Layer2 filter is active. For each ellipse tagged with etherchannel
        /// data, it emits a rotated ellipse coloured by the speed of all member edges, plus up to
        /// two interface labels. It adds no connection entries.
        /// </summary>
        private static void ExportEtherchannels(List<Shape_Type> visioItems, NDrawingDocument drawingDocument, MapData mapData, Font font, EntityGenerator generator, Dictionary<ulong, Tuple<ConnectionPointHolder, ConnectionPointHolder>> connections, DirectDataAccessorsFactory factory, List<string> listEdgeFilters, bool isEvalExport)
        {
            if (!listEdgeFilters.Contains("Layer2"))
            {
                return;
            }

            var inchPageSize = GetPageSizeinInches(drawingDocument);
            var drawObjects = drawingDocument.ActiveLayer.Children(NFilters.Shape2D).OfType<NEllipseShape>();

            foreach (var shape in drawObjects)
            {
                var shapeTag = shape.Tag as EtherchannelShapeData;
                if (shapeTag != null && shapeTag.Links.Any())
                {
                    // Channel details are taken from the first member link; the other links only
                    // contribute to the colour.
                    var tagInsideOfLink = shapeTag.Links.First().Tag as EdgeShapeTag;
                    var channelEntry = tagInsideOfLink.Etherchannel.Channel;

                    string speedRangeText;
                    // All edges of all member links are pooled to pick one colour for the whole
                    // channel.
                    var edgeColor = MapDisplayOptionsHelper.GetEdgeColorBySpeed(shapeTag.Links.SelectMany(x => (x.Tag as EdgeShapeTag).Edges).ToList(), out _, out speedRangeText);
                    string colorByActualWidth = string.Format("#{0:X2}{1:X2}{2:X2}", edgeColor.R, edgeColor.G, edgeColor.B);

                    var locationInches = PointToInches(shape.Center, drawingDocument, inchPageSize);
                    var sizeInches = ConvertPointToInches(drawingDocument, new NPointF(shape.ModelWidth, shape.ModelHeight));
                    var size = new SizeF(sizeInches.X, sizeInches.Y);

                    // GetAngle returns a value between -π and π, so angle lies between π and 3π.
                    // An end point straight to the right gives 2π, one below gives 3π/2 (diagram y
                    // grows downward) and one above gives 5π/2.
                    var angle = 2 * (float)Math.PI - GetAngle(shape.Center, shape.EndPoint);
                    var path = generator.CreateEllipse(locationInches, size, angle, colorByActualWidth);

                    visioItems.Add(path);

                    // The edge carries only the channel's endpoint ids and nodes. Nodes are
                    // matched on DiscoveryResult.NodeID, so GetInterfacesName can look up
                    // interface names for the channel as a whole.
                    EdgeData fakeEdge = new EdgeData
                    {
                        SourceInterfaceId = channelEntry.SourceInterfaceId,
                        SourceNodeId = channelEntry.SourceNodeId,
                        SourceNode = mapData.Nodes.FirstOrDefault(x => x.DiscoveryResult.NodeID == channelEntry.SourceNodeId),
                        TargetInterfaceId = channelEntry.TargetInterfaceId,
                        TargetNodeId = channelEntry.TargetNodeId,
                        TargetNode = mapData.Nodes.FirstOrDefault(x => x.DiscoveryResult.NodeID == channelEntry.TargetNodeId)
                    };

                    // Returns an empty pair when the InterfaceName filter is off or the export is
                    // an evaluation. In those cases both sides then fall back to
                    // Resources.LSGUICODE_AK0_28.
                    Tuple<string, string> etherchannelInterfaces = GetInterfacesName(fakeEdge, listEdgeFilters, isEvalExport, factory);

                    // In case some etherchannel missed interface name filter values
                    if (string.IsNullOrEmpty(etherchannelInterfaces.Item1) || string.IsNullOrEmpty(etherchannelInterfaces.Item2))
                    {
                        etherchannelInterfaces = new Tuple<string, string>(
                            string.IsNullOrEmpty(etherchannelInterfaces.Item1) ? Resources.LSGUICODE_AK0_28 : etherchannelInterfaces.Item1,
                            string.IsNullOrEmpty(etherchannelInterfaces.Item2) ? Resources.LSGUICODE_AK0_28 : etherchannelInterfaces.Item2);
                    }

                    // Sine and cosine are taken before the flip below, so label positions follow
                    // the original angle while only the text angle and label order change.
                    float s = (float)Math.Sin(angle);
                    float c = (float)Math.Cos(angle);

                    // Only angles between π and 1.5π are flipped, that is, end points down and to
                    // the left. The text is turned by π and the two names swap so each stays on
                    // its side.
                    if (angle > Math.PI && angle < Math.PI * 1.5)
                    {
                        angle -= (float)Math.PI;
                        etherchannelInterfaces = new Tuple<string, string>(etherchannelInterfaces.Item2, etherchannelInterfaces.Item1);
                    }

                    // The first name always uses the channel shape's first label offset and the
                    // second name its second offset, after any swap.
                    if (ValidateString(etherchannelInterfaces.Item1))
                    {
                        CreateEtherLabel(visioItems, drawingDocument,
                            font, generator, isEvalExport, tagInsideOfLink.Etherchannel.Shape.Labels.GetChildAt(0) as NLogicalLineLabel,
                            shape, c, s, locationInches, etherchannelInterfaces.Item1, angle, inchPageSize);
                    }

                    if (ValidateString(etherchannelInterfaces.Item2))
                    {
                        CreateEtherLabel(visioItems, drawingDocument,
                            font, generator, isEvalExport, tagInsideOfLink.Etherchannel.Shape.Labels.GetChildAt(1) as NLogicalLineLabel,
                            shape, c, s, locationInches, etherchannelInterfaces.Item2, angle, inchPageSize);
                    }
                }
            }
        }

        /// <summary>
        /// Places one etherchannel interface label: it rotates the label's text offset by the
        /// ellipse angle, then converts the result into page inches.
        /// </summary>
        private static void CreateEtherLabel(List<Shape_Type> visioItems, NDrawingDocument drawingDocument,
            Font font, EntityGenerator generator, bool isEvalExport, NLogicalLineLabel lineLabel,
            NEllipseShape ellipse, float c, float s, Point center, string labelText, float angle, NSizeF inchPageSize)
        {
            var tp = lineLabel.Style.TextStyle.Offset;
            var textOffset = new NPointF(tp.X.Value, tp.Y.Value);

            // Rotates the offset with the sine and cosine from the caller and negates the y part
            // for the diagram's downward axis. For example, offset (10, 0) at angle 2π moves the
            // point 10 units along X only.
            var position = new NPointF(ellipse.Center.X + textOffset.X * c - textOffset.Y * s,
                ellipse.Center.Y - textOffset.X * s - textOffset.Y * c);

            // The combined point is then shifted by the document bounds, converted to inches and
            // flipped against the page height.
            var deviceLocationGlobalAxis = new NPointF((float)center.X + position.X, (float)center.Y + position.Y);

            var convertedToGlobalAxis1 = new NPointF(deviceLocationGlobalAxis.X - drawingDocument.Bounds.X, deviceLocationGlobalAxis.Y - drawingDocument.Bounds.Y);
            var centerPointInches1 = ConvertPointToInches(drawingDocument, convertedToGlobalAxis1);

            var labelDeviceBottomLeftInches = new Point(centerPointInches1.X, inchPageSize.Height - centerPointInches1.Y);

            var visioLabel = generator.CreateEtherchannelLabel(drawingDocument, labelText, labelDeviceBottomLeftInches, isEvalExport, font, angle);

            visioItems.Add(visioLabel);
        }

        /// <summary>
        /// Returns the direction from the first point to the second in radians: positive when the
        /// second point lies below (larger Y), otherwise zero or negative.
        /// </summary>
        private static float GetAngle(NPointF nPointF1, NPointF nPointF2)
        {
            double dx = nPointF2.X - nPointF1.X;
            double dy = nPointF2.Y - nPointF1.Y;
            double length = Math.Sqrt(dx * dx + dy * dy);

            // Coincident points give a zero vector, which makes the result -acos(0) = -π/2.
            var vector = length != 0 ? new PointF((float)(dx / length), (float)(dy / length)) : new PointF(0.0f, 0.0f);

            // Acos of the normalized X gives 0 to π, and the sign of Y chooses the half-plane.
            return (float)(vector.Y > 0 ? Math.Acos(vector.X) : -Math.Acos(vector.X));
        }

        /// <summary>
        /// Shared conversion: shift by the document bounds, convert to inches, then flip y so it
        /// grows up from the page bottom.
        /// </summary>
        private static Point PointToInches(NPointF pf, NDrawingDocument drawingDocument, NSizeF inchPageSize)
        {
            var convertedToGlobalAxis = new NPointF(pf.X - drawingDocument.Bounds.X, pf.Y - drawingDocument.Bounds.Y);
            var centerPointInches = ConvertPointToInches(drawingDocument, convertedToGlobalAxis);
            return new Point(centerPointInches.X, inchPageSize.Height - centerPointInches.Y);
        }

        /// <summary>
        /// Yields (source, target) interface names only when the InterfaceName filter is active and
        /// the export is not an evaluation; otherwise both names are empty.
        /// </summary>
        private static Tuple<string, string> GetInterfacesName(EdgeData edge, List<string> listEdgeFilters, bool isEvalExport, DirectDataAccessorsFactory factory)
        {
            var leftRightName = new Tuple<string, string>(string.Empty, string.Empty);
            if (listEdgeFilters.Contains("InterfaceName"))
            {
                leftRightName = isEvalExport ? new Tuple<string, string>(string.Empty, string.Empty) : MapDisplayOptionsHelper.GetEdgeFieldValueByName("InterfaceName", edge, factory);
            }

            return leftRightName;
        }

        /// <summary>
        /// Builds the short text shown on an edge line, as opposed to its hover text. It uses the
        /// same early exits for unknown endpoints and wired links to access points as
        /// CreateEdgeAditionalInfo.
        /// </summary>
        private static string CreateLabelAditionalInfo(EdgeData edge, MapData mapData, List<string> listEdgeFilters, string speedRangeText, bool isEvalExport, DirectDataAccessorsFactory factory)
        {
            var sourceForCurrentEdge = mapData.Nodes.FirstOrDefault(n => n.Id == edge.SourceNodeId);
            var targetForCurrentEdge = mapData.Nodes.FirstOrDefault(n => n.Id == edge.TargetNodeId);

            if (sourceForCurrentEdge == null || targetForCurrentEdge == null)
                return string.Empty;

            if (edge.ConnectionType != ConnectionType.ConnectionType_Wireless &&
                (sourceForCurrentEdge.DiscoveryResult.Roles.Contains(NodeRole.WirelessAP) ||
                 targetForCurrentEdge.DiscoveryResult.Roles.Contains(NodeRole.WirelessAP)))
            {
                return string.Empty;
            }

            var sourceMasked = isEvalExport && edge.SourceNode.Masked;
            var targetMasked = isEvalExport && edge.TargetNode.Masked;

            Tuple<string, string> vlan;
            // Both ends masked: no VLAN lookup, and the speed text becomes
            // Resources.LSGUICODE_AK0_28 before ValidateString checks it.
            if (sourceMasked && targetMasked)
            {
                vlan = new Tuple<string, string>(string.Empty, string.Empty);
                speedRangeText = Resources.LSGUICODE_AK0_28;
            }
            else
            {
                vlan = MapDisplayOptionsHelper.GetEdgeFieldValueByName("VLAN", edge, factory);
                speedRangeText = speedRangeText.Replace(">", string.Empty);
            }

            var aditionalPathInfo = new StringBuilder();
            switch (edge.ConnectionType)
            {
                case ConnectionType.ConnectionType_CDP:
                case ConnectionType.ConnectionType_LLDP:
                    // Matches any filter containing LinkSpeedText as a substring, so
                    // LinkSpeed_LinkSpeedText enables it too.
                    if ((listEdgeFilters.Any(x => x.Contains("LinkSpeedText"))) && ValidateString(speedRangeText))
                        aditionalPathInfo.AppendLine(speedRangeText);

                    if (listEdgeFilters.Contains("VLAN") && vlan != null && ValidateString(vlan.Item1))
                    {
                        aditionalPathInfo.AppendLine(Resources.LSGUICODE_PH0_14);
                        aditionalPathInfo.AppendLine(vlan.Item1);
                    }
                    break;

                case ConnectionType.ConnectionType_IPAddress:
                    // IP edges show only "L3", and only when both the Layer3 and
                    // LinkSpeed_LinkSpeedText filters are present; other connection types get an
                    // empty label.
                    if (listEdgeFilters.Contains("Layer3") && listEdgeFilters.Contains("LinkSpeed_LinkSpeedText"))
                    {
                        aditionalPathInfo.AppendLine("L3");
                    }
                    break;
            }

            return aditionalPathInfo.ToString();
        }
    }
}
