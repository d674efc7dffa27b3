/*
 * Builds the text labels and colours that a network map draws for nodes and for the links between
 * them. Node labels are assembled from a list of display field names, each value fetched from the
 * node's discovery result or custom properties and cut to a configured length. Link colour and
 * speed text come from the interface speeds at both ends of each link, matched against a fixed
 * table of speed buckets that is read once in the static constructor. Per-link captions such as
 * interface names, ports, VLANs and spanning-tree states are returned as source/target pairs;
 * ports, VLANs and spanning-tree states are looked up through data accessors from the supplied
 * factory.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.Client.Properties;

namespace ValteMex.NTM.Client.NevronForm
{
    /// <summary>
    /// Stateless apart from the read-only tables filled once by the static constructor, so every
    /// member can be called from any map view without setup.
    /// </summary>
    public static class MapDisplayOptionsHelper
    {
        /// <summary>
        /// One speed bucket: a speed matches when From &lt; speed &lt;= To, and SpeedTitle ties the
        /// bucket to a "LinkSpeed_" display field name.
        /// </summary>
        private class EdgeDisplayData
        {
            public double From { get; set; }
            public double To { get; set; }
            public Color EdgeColor { get; set; }
            public string SpeedTitle { get; set; }
            public string SpeedRange { get; set; }
        }

        private const string EdgeCannotBeEmpty = "edge can't be empty";
        /// <summary>
        /// Bucket table searched with FirstOrDefault; the ranges are adjacent and do not overlap,
        /// so every finite speed falls in exactly one bucket, with 0 and below landing in the
        /// "LinkSpeedUnknown" one.
        /// </summary>
        private static readonly List<EdgeDisplayData> EdgeDisplayDataCollection;
        /// <summary>
        /// Colour returned when no link speed field is selected or the speed lands in a bucket
        /// whose field is not enabled.
        /// </summary>
        public static readonly Color DefaultEdgeColor = Color.FromArgb(223, 220, 216);

        /// <summary>
        /// Rewrite rules read from the client config group for interface names and handed to
        /// ReplaceInterfaceName before an interface label is shortened.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string>> Regexes;
        private static readonly int NtmMapNodeNameLength;
        private static readonly int InterfaceLabelLength;

        /// <summary>
        /// Every bucket title with the "LinkSpeed_" prefix, plus "LinkSpeed_LinkSpeedText", which
        /// passes the prefix check but matches no bucket; passing this list enables all buckets at
        /// once.
        /// </summary>
        public static readonly List<string> LinkSpeedDisplayFields = new List<string>
        {
            "LinkSpeed_LinkSpeed1", "LinkSpeed_LinkSpeed10", "LinkSpeed_LinkSpeed100",
            "LinkSpeed_LinkSpeed1000", "LinkSpeed_LinkSpeed1GB", "LinkSpeed_LinkSpeed10GB",
            "LinkSpeed_LinkSpeedUnknown", "LinkSpeed_LinkSpeedText"
        };

        /// <summary>
        /// Runs once before the first member is used; a config value that int.Parse rejects would
        /// fail here and make the whole type unusable.
        /// </summary>
        static MapDisplayOptionsHelper()
        {
            // 22 and 8 are passed as the fallback lengths for node labels and interface labels.
            NtmMapNodeNameLength = ConfigReader.ReadConfiguration("NTMMapNodeNameLength", int.Parse, 22);
            InterfaceLabelLength = ConfigReader.ReadConfiguration("InterfaceLabelLength", int.Parse, 8);

            EdgeDisplayDataCollection = new List<EdgeDisplayData>
            {
                new EdgeDisplayData {From = double.MinValue, To = 0, EdgeColor = Color.FromArgb(183, 183, 183), SpeedRange = Resources.LSGUICODE_AK0_28, SpeedTitle = "LinkSpeedUnknown"},
                new EdgeDisplayData {From = 0, To = 1.5, EdgeColor = Color.FromArgb(168, 112, 0), SpeedRange = Resources.LSGUICODE_AK0_52, SpeedTitle = "LinkSpeed1"},
                new EdgeDisplayData {From = 1.5, To = 10, EdgeColor = Color.FromArgb(102, 204, 102), SpeedRange = Resources.LSGUICODE_AK0_53, SpeedTitle = "LinkSpeed10"},
                new EdgeDisplayData {From = 10, To = 100, EdgeColor = Color.FromArgb(73, 210, 242), SpeedRange = Resources.LSGUICODE_AK0_54, SpeedTitle = "LinkSpeed100"},
                new EdgeDisplayData {From = 100, To = 1000, EdgeColor = Color.FromArgb(241, 73, 231), SpeedRange = Resources.LSGUICODE_AK0_55, SpeedTitle = "LinkSpeed1000"},
                new EdgeDisplayData {From = 1000, To = 10000, EdgeColor = Color.FromArgb(87, 58, 145), SpeedRange = Resources.LSGUICODE_AK0_56, SpeedTitle = "LinkSpeed1GB"},
                new EdgeDisplayData {From = 10000, To = double.MaxValue, EdgeColor = Color.FromArgb(255, 130, 19), SpeedRange = Resources.LSGUICODE_YP0_111, SpeedTitle = "LinkSpeed10GB"}
            };

            // The trailing null is passed through as ReadValuesFromConfig's last argument, and the
            // result is kept for every later interface-name rewrite.
            Regexes = ConfigReader.ReadValuesFromConfig(ConfigsLocationHolder.ClientConfigFilePath, ConfigConstants.GroupNameRegexesForIfName, ConfigReader.GetValuesCollectionFromClientConfig, null);
        }

        /// <summary>
        /// Builds one line per display field, each ending in " \n"; the try/catch means any
        /// failure, including the null-node exception just below, gives the AK0_28 resource text
        /// rather than an exception.
        /// </summary>
        public static string GetNodeLabelByDisplayOptions(List<string> displayFields, NodeData node)
        {
            try
            {
                if (node == null) throw new ArgumentNullException("node", EdgeCannotBeEmpty);
                // No fields gives an empty label, but only after the node has passed the null
                // check.
                if ((displayFields == null) || (displayFields.Count == 0)) return string.Empty;

                var nodeLabel = new StringBuilder();
                // A masked node shows only the VB0_42 resource line, whatever fields were asked
                // for.
                if (!node.Masked)
                {
                    foreach (var fieldName in displayFields)
                    {
                        // The bare "CustomProperties" entry is skipped; only names that extend it,
                        // such as "CustomProperties_CP_Rack", produce a line.
                        if (fieldName.Equals("CustomProperties")) continue;

                        string value = fieldName.Contains("CustomProperties")
                            ? GetCustomPropertyLabel(fieldName, node)
                            : GetNodeFieldValueByName(fieldName, node);

                        // Fields with no value still get a line, filled with AK0_28, so the number
                        // of lines always matches the number of fields kept.
                        if (string.IsNullOrEmpty(value)) value = Resources.LSGUICODE_AK0_28;

                        // This check ignores case, while GetNodeFieldValueByName matches names
                        // exactly, so "nodename" passes here yet still gets the YP0_85 text from
                        // the default case.
                        if (fieldName.Equals("NodeName", StringComparison.OrdinalIgnoreCase) || fieldName.Equals("Hostname", StringComparison.OrdinalIgnoreCase))
                        {
                            // VMware host names are appended in full; every other value is cut to
                            // NtmMapNodeNameLength by ValidateLabel with isEdge false.
                            if (node.DiscoveryResult.Roles.Contains(ValteMex.NTM.Common.Enums.NodeRole.VmWareHost))
                            {
                                nodeLabel.Append(string.Format("{0} \n", value));
                                continue;
                            }
                        }

                        nodeLabel.Append(string.Format("{0} \n", ValidateLabel(value, false)));
                    }
                }
                else
                {
                    nodeLabel.AppendLine(Resources.LSGUICODE_VB0_42);
                }
                return nodeLabel.ToString();
            }
            catch
            {
                return Resources.LSGUICODE_AK0_28;
            }
        }

        /// <summary>
        /// Strips every "CustomProperties_CP_" occurrence from the key, so
        /// "CustomProperties_CP_Rack" looks up the property named "Rack"; a missing property still
        /// yields the formatted key with an empty value.
        /// </summary>
        public static string GetCustomPropertyLabel(string key, NodeData node)
        {
            if (node == null) throw new ArgumentNullException("node", EdgeCannotBeEmpty);

            key = key.Replace("CustomProperties_CP_", string.Empty);
            // Takes the first property whose name matches exactly and with case; later duplicates
            // are ignored.
            var property = node.DiscoveryResult.CustomProperties.FirstOrDefault(i => i.Name == key);
            return string.Format(Resources.LSGUICODE_AK0_40, key, property == null ? string.Empty : property.Value);
        }

        /// <summary>
        /// Exact, case-sensitive match on the field name; unknown names return the YP0_85 resource
        /// text, never null, though the discovery fields themselves may be null or empty.
        /// </summary>
        public static string GetNodeFieldValueByName(string fieldName, NodeData node)
        {
            if (node == null) throw new ArgumentNullException("node", EdgeCannotBeEmpty);
            switch (fieldName)
            {
                case "NodeName": return node.DiscoveryResult.DisplayName;
                // Only the IP address gets a fallback here; the other fields pass through as
                // stored.
                case "IPAddress": return node.DiscoveryResult.IPAddress != null ? node.DiscoveryResult.IPAddress.ToString() : Resources.LSGUICODE_AK0_28;
                case "Hostname": return node.DiscoveryResult.HostName;
                case "SystemName": return node.DiscoveryResult.SysName;
                case "MachineType": return node.DiscoveryResult.MachineType;
                case "Vendor": return node.DiscoveryResult.Vendor;
                case "SystemDescription": return node.DiscoveryResult.SysDescription;
                case "SystemLocation": return node.DiscoveryResult.Location;
                case "Contact": return node.DiscoveryResult.Contact;
                case "PollingMethod": return GetPollingMethodLabel(node.DiscoveryResult.SubType, node.DiscoveryResult.SnmpVersion);
                default: return Resources.LSGUICODE_YP0_85;
            }
        }

        /// <summary>
        /// Labels longer than the limit keep their first characters and are passed through the
        /// AK0_30 format; with the default edge limit of 8, "GigabitEthernet0/1" becomes "GigabitE"
        /// inside that format, while labels at or under the limit come back unchanged.
        /// </summary>
        public static string ValidateLabel(string label, bool isEdge = true)
        {
            if (string.IsNullOrEmpty(label)) return string.Empty;
            // isEdge picks the limit: node labels use NtmMapNodeNameLength, interface labels use
            // InterfaceLabelLength.
            var length = !isEdge ? NtmMapNodeNameLength : InterfaceLabelLength;
            if (label.Length > length) return string.Format(Resources.LSGUICODE_AK0_30, label.Substring(0, length));
            return label;
        }

        /// <summary>
        /// SNMP versions map to fixed text and SNMPVersion.None falls back to the sub-type's enum
        /// name; any other version value leaves the empty string.
        /// </summary>
        public static string GetPollingMethodLabel(ValteMex.Orion.Core.Models.DiscoveredObjects.DiscoveredNodeSubType subType, ValteMex.Orion.Core.Models.Credentials.SNMPVersion snmpVersion)

        {
            var text = string.Empty;
            switch (snmpVersion)
            {
                case ValteMex.Orion.Core.Models.Credentials.SNMPVersion.SNMP1:
                    text = "SNMPv1";
                    break;
                case ValteMex.Orion.Core.Models.Credentials.SNMPVersion.SNMP2c:
                    text = "SNMPv2";
                    break;
                case ValteMex.Orion.Core.Models.Credentials.SNMPVersion.SNMP3:
                    text = "SNMPv3";
                    break;
                case ValteMex.Orion.Core.Models.Credentials.SNMPVersion.None:
                    text = subType.ToString();
                    break;
            }
            return text;
        }

        /// <summary>
        /// Each result is a (source, target) pair of captions for the two ends of the edge; an
        /// unknown field name returns null, so callers must check before use.
        /// </summary>
        public static Tuple<string, string> GetEdgeFieldValueByName(string fieldName, EdgeData edge, DirectDataAccessorsFactory factory)
        {
            if (edge == null) throw new ArgumentNullException("edge", EdgeCannotBeEmpty);
            switch (fieldName)
            {
                case "InterfaceIndex": return GetInterfaceIndexesPair(edge);
                case "InterfaceName": return GetInterfaceNamesPair(edge);
                case "PortNumber": return GetPortsPair(edge, factory);
                case "STPDetails": return GetSTPPair(edge, factory);
                case "VLAN": return GetVLANPair(edge, factory);
                case "Subnet": return GetSubnetPair(edge);
                default: return null;
            }
        }

        private static Tuple<string, string> GetSubnetPair(EdgeData edge)
        {
            // A link with no subnet gets two empty captions rather than AK0_28.
            if (edge.BaseSubnet == null) return new Tuple<string, string>(string.Empty, string.Empty);
            // The same subnet text goes on both ends, built from the subnet IP and the mask passed
            // through SubnetToCIDR.
            var subnetData = string.Format("{0}/{1}", edge.BaseSubnet.SubnetIP, edge.BaseSubnet.SubnetMask.SubnetToCIDR());
            return new Tuple<string, string>(subnetData, subnetData);
        }

        /// <summary>
        /// Uses LinkSpeedDisplayFields, so every speed bucket is enabled and only an unmatched
        /// speed falls back to defaults.
        /// </summary>
        public static Color GetEdgeColorBySpeed(List<EdgeData> edges, out string speedText, out string speedRangeText)
        {
            return GetEdgeColorBySpeed(LinkSpeedDisplayFields, edges, out speedText, out speedRangeText);
        }

        /// <summary>
        /// Colours by the slowest enabled link in the group, via GetRealEdgeSpeed.
        /// </summary>
        public static Color GetEdgeColorBySpeed(List<string> displayFields, List<EdgeData> edges, out string speedText, out string speedRangeText)
        {
            return GetEdgeColorBySpeed(displayFields, edges, out speedText, out speedRangeText, (field, edgeList) => GetRealEdgeSpeed(field, edgeList));
        }

        /// <summary>
        /// Colours by the total speed of the links in the group, via GetRealEdgeSumSpeed.
        /// </summary>
        public static Color GetEdgeColorBySumSpeed(List<string> displayFields, List<EdgeData> edges, out string speedText, out string speedRangeText)
        {
            return GetEdgeColorBySpeed(displayFields, edges, out speedText, out speedRangeText, (field, edgeList) => GetRealEdgeSumSpeed(field, edgeList));
        }

        /// <summary>
        /// Shared path for both public variants: calcSpeedFunc turns the edges into one speed,
        /// which is then formatted as text and matched to an enabled bucket for colour and range
        /// text.
        /// </summary>
        private static Color GetEdgeColorBySpeed(List<string> displayFields, List<EdgeData> edges, out string speedText, out string speedRangeText,
            Func<List<string>, List<EdgeData>, double> calcSpeedFunc)
        {
            var edgeColor = DefaultEdgeColor;
            speedText = string.Empty;
            speedRangeText = string.Empty;
            // The out values are set before this throw and before the early return, so callers
            // always get empty strings and the default colour when no speed field is selected.
            if (edges == null) throw new ArgumentNullException("edges", EdgeCannotBeEmpty);
            if ((displayFields == null) || !displayFields.Any(i => i.Contains("LinkSpeed_"))) return edgeColor;

            var interfaceSpeed = calcSpeedFunc(displayFields, edges);

            // Speeds under 1000 use the AC0_9 format as they are; larger ones are scaled by 0.001
            // into YP0_112, so 10000 is shown as 10 and 1100 as 1.1; zero gives AK0_28.
            if (!interfaceSpeed.Equals(0))
                speedText = interfaceSpeed < 1000
                    ? string.Format(Resources.LSGUICODE_AC0_9, interfaceSpeed.ToString(CultureInfo.InvariantCulture))
                    : string.Format(Resources.LSGUICODE_YP0_112, (interfaceSpeed * 0.001).ToString(CultureInfo.InvariantCulture));
            else
                speedText = Resources.LSGUICODE_AK0_28;
            // The bucket must both contain the speed and have its "LinkSpeed_" field in
            // displayFields; a sum of 1100 matches the 1000 to 10000 bucket only if
            // "LinkSpeed_LinkSpeed1GB" is selected, and otherwise gets the default colour and
            // AK0_28 range text.
            var edgeDesign = EdgeDisplayDataCollection.FirstOrDefault(x => displayFields.Contains("LinkSpeed_" + x.SpeedTitle) &&
                                                                           x.From < interfaceSpeed && interfaceSpeed <= x.To);

            edgeColor = edgeDesign != null ? edgeDesign.EdgeColor : DefaultEdgeColor;
            speedRangeText = edgeDesign != null ? edgeDesign.SpeedRange : Resources.LSGUICODE_AK0_28;

            return edgeColor;
        }

        /// <summary>
        /// Adds up, per edge, the slower of its two ends; a missing interface counts as 0, so that
        /// edge adds nothing. Two edges at 100 and 1000 give 1100.
        /// </summary>
        private static double GetRealEdgeSumSpeed(List<string> displayFields, List<EdgeData> edges)
        {
            double intefacesSumSpeed = 0;

            foreach (var edge in edges)
            {
                // The node's interface list is only searched when the edge names an interface id,
                // so an edge without ids never touches that list.
                var targetInterface = edge.TargetInterfaceId == null ? null
                    : edge.TargetNode.Interfaces.FirstOrDefault(i => i.Id == edge.TargetInterfaceId);
                var sourceInterface = edge.SourceInterfaceId == null ? null
                    : edge.SourceNode.Interfaces.FirstOrDefault(i => i.Id == edge.SourceInterfaceId);

                double source = sourceInterface != null ? GetLinkSpeed(sourceInterface) : 0;
                double target = targetInterface != null ? GetLinkSpeed(targetInterface) : 0;

                // The slower end limits the link; if either end is 0 the edge speed is 0.
                var interfaceSpeed = target < source ? target : source;

                intefacesSumSpeed += interfaceSpeed;
            }
            return intefacesSumSpeed;
        }

        /// <summary>
        /// Returns the lowest per-edge speed among edges whose bucket is enabled in displayFields,
        /// or 0 when none qualify. Edges at 100 and 1000 give 100, or 1000 if
        /// "LinkSpeed_LinkSpeed100" is not selected.
        /// </summary>
        private static double GetRealEdgeSpeed(List<string> displayFields, List<EdgeData> edges)
        {
            double smallestSpeed = double.MaxValue;

            foreach (var edge in edges)
            {
                var targetInterface = edge.TargetInterfaceId == null ? null
                    : edge.TargetNode.Interfaces.FirstOrDefault(i => i.Id == edge.TargetInterfaceId);
                var sourceInterface = edge.SourceInterfaceId == null ? null
                    : edge.SourceNode.Interfaces.FirstOrDefault(i => i.Id == edge.SourceInterfaceId);

                double source = sourceInterface != null ? GetLinkSpeed(sourceInterface) : 0;
                double target = targetInterface != null ? GetLinkSpeed(targetInterface) : 0;

                var interfaceSpeed = target < source ? target : source;

                // Edges are bucketed here without regard to displayFields, so each edge is judged
                // by its own bucket before the minimum is taken.
                var edgeDesign = EdgeDisplayDataCollection.FirstOrDefault(x => x.From < interfaceSpeed && interfaceSpeed <= x.To);
                // An edge with a missing interface has speed 0 and falls in the "LinkSpeedUnknown"
                // bucket, so it only counts when that field is selected.
                var speedTitle = edgeDesign != null ? edgeDesign.SpeedTitle : "LinkSpeedUnknown";
                if (displayFields.Any(x => x.Replace("LinkSpeed_", string.Empty) == speedTitle) && interfaceSpeed < smallestSpeed)
                    smallestSpeed = interfaceSpeed;
            }
            // double.MaxValue means no edge qualified; it becomes 0, which the caller shows as
            // AK0_28.
            if (smallestSpeed.Equals(double.MaxValue))
                smallestSpeed = 0;
            return smallestSpeed;
        }

        /// <summary>
        /// Looks up each interface by id on its own node, rewrites and shortens its name, and uses
        /// AK0_28 for an id that matches no interface; both nodes must be non-null.
        /// </summary>
        public static Tuple<string, string> GetInterfaceShortNamesPair(int sourceInterfaceId, int targetInterfaceId, NodeData sourceNode, NodeData targetNode)
        {
            var sourceInterface = sourceNode.Interfaces.FirstOrDefault(i => i.Id == sourceInterfaceId);
            var targetInterface = targetNode.Interfaces.FirstOrDefault(i => i.Id == targetInterfaceId);
            var sourceLinkName = sourceInterface != null
                ? ValidateLabel(GetInterfaceShortName(sourceInterface.DiscoveredInterface).ReplaceInterfaceName(Regexes))
                : Resources.LSGUICODE_AK0_28;
            var targetLinkName = targetInterface != null
                ? ValidateLabel(GetInterfaceShortName(targetInterface.DiscoveredInterface).ReplaceInterfaceName(Regexes))
                : Resources.LSGUICODE_AK0_28;
            return new Tuple<string, string>(sourceLinkName, targetLinkName);
        }

        /// <summary>
        /// One (source, target) name pair per edge, in edge order, built the same way as
        /// GetInterfaceNamesPair; a single null edge makes the whole result an empty list.
        /// </summary>
        public static List<Tuple<string, string>> GetInterfaceShortNamesPair(List<EdgeData> edges)
        {
            if (edges.Contains(null)) return new List<Tuple<string, string>>();
            return edges.Select(edge => new
            {
                edge,
                sourceInterface = edge.SourceInterfaceId == null ? null
                    : edge.SourceNode.Interfaces.FirstOrDefault(i => i.Id == edge.SourceInterfaceId),
            })
            .Select(a => new
            {
                a.edge,
                a.sourceInterface,
                targetInterface = a.edge.TargetInterfaceId == null ? null
                    : a.edge.TargetNode.Interfaces.FirstOrDefault(i => i.Id == a.edge.TargetInterfaceId)
            })
            .Select(a => new
            {
                a.edge,
                a.sourceInterface,
                a.targetInterface,
                sourceInterfaceName = a.sourceInterface != null ? ValidateLabel(GetInterfaceShortName(a.sourceInterface.DiscoveredInterface).ReplaceInterfaceName(Regexes)) : Resources.LSGUICODE_AK0_28,
            })
            .Select(a => new
            {
                a.edge,
                a.sourceInterface,
                a.targetInterface,
                a.sourceInterfaceName,
                targetInterfaceName = a.targetInterface != null ? ValidateLabel(GetInterfaceShortName(a.targetInterface.DiscoveredInterface).ReplaceInterfaceName(Regexes)) : Resources.LSGUICODE_AK0_28,
            })
            .Select(a => new Tuple<string, string>(a.sourceInterfaceName, a.targetInterfaceName))
            .ToList();
        }

        /// <summary>
        /// Prefers the trimmed IfName and uses the trimmed InterfaceName only when IfName is blank
        /// or whitespace.
        /// </summary>
        private static string GetInterfaceShortName(StoredDiscoveredInterface storedDiscoveredInterface)
        {
            if (!string.IsNullOrEmpty(storedDiscoveredInterface.IfName.Trim()))
                return storedDiscoveredInterface.IfName.Trim();

            return storedDiscoveredInterface.InterfaceName.Trim();
        }

        /// <summary>
        /// Prefers InterfaceHighSpeed; only when it is zero is InterfaceSpeed used, scaled by
        /// 0.000001 to the same unit, so 100000000 becomes 100. Both zero gives 0, which lands in
        /// the unknown bucket.
        /// </summary>
        private static double GetLinkSpeed(InterfaceData sourceInterface)
        {
            if (sourceInterface == null)
                return 0;
            decimal speed = new decimal();

            var hIgh = sourceInterface.DiscoveredInterface.InterfaceHighSpeed;
            var normalSpeed = sourceInterface.DiscoveredInterface.InterfaceSpeed;

            if (hIgh != decimal.Zero)
                speed = hIgh;

            if (speed == decimal.Zero && normalSpeed != decimal.Zero)
                speed = normalSpeed * 0.000001m;

            return (double)speed;
        }

        /// <summary>
        /// Interface indexes are formatted with the invariant culture; an end with no matching
        /// interface shows AK0_28.
        /// </summary>
        private static Tuple<string, string> GetInterfaceIndexesPair(EdgeData edge)
        {
            var sourceInterface = edge.SourceInterfaceId == null ? null
                    : edge.SourceNode.Interfaces.FirstOrDefault(i => i.Id == edge.SourceInterfaceId);
            var targetInterface = edge.TargetInterfaceId == null ? null
                    : edge.TargetNode.Interfaces.FirstOrDefault(i => i.Id == edge.TargetInterfaceId);
            var sourceIfIndex = sourceInterface != null ? sourceInterface.DiscoveredInterface.InterfaceIndex.ToString(CultureInfo.InvariantCulture) : Resources.LSGUICODE_AK0_28;
            var targetIfIndex = targetInterface != null ? targetInterface.DiscoveredInterface.InterfaceIndex.ToString(CultureInfo.InvariantCulture) : Resources.LSGUICODE_AK0_28;
            return new Tuple<string, string>(sourceIfIndex, targetIfIndex);
        }

        private static Tuple<string, string> GetInterfaceNamesPair(EdgeData edge)
        {
            var sourceInterface = edge.SourceInterfaceId == null ? null
                    : edge.SourceNode.Interfaces.FirstOrDefault(i => i.Id == edge.SourceInterfaceId);
            var targetInterface = edge.TargetInterfaceId == null ? null
                    : edge.TargetNode.Interfaces.FirstOrDefault(i => i.Id == edge.TargetInterfaceId);
            var sourceInterfaceName = sourceInterface != null
                    ? ValidateLabel(GetInterfaceShortName(sourceInterface.DiscoveredInterface).ReplaceInterfaceName(Regexes))
                    : Resources.LSGUICODE_AK0_28;
            var targetInterfaceName = targetInterface != null
                ? ValidateLabel(GetInterfaceShortName(targetInterface.DiscoveredInterface).ReplaceInterfaceName(Regexes))
                : Resources.LSGUICODE_AK0_28;
            return new Tuple<string, string>(sourceInterfaceName, targetInterfaceName);
        }

        /// <summary>
        /// The source port comes straight from the edge's PortId; the target port is looked up in
        /// the port-to-interface map.
        /// </summary>
        private static Tuple<string, string> GetPortsPair(EdgeData edge, DirectDataAccessorsFactory factory)
        {
            var portNumberSource = !edge.PortId.HasValue ? Resources.LSGUICODE_AK0_28 : edge.PortId.Value.ToString(CultureInfo.InvariantCulture);
            var portNumberTarget = GetTargetPort(edge, factory);
            return new Tuple<string, string>(portNumberSource, portNumberTarget);
        }

        /// <summary>
        /// Target VLANs are listed one AK0_37 piece per map entry in fetch order, with null ids
        /// giving empty pieces, while source VLANs drop null ids and are compressed into ranges by
        /// AggregateVlanIds.
        /// </summary>
        private static Tuple<string, string> GetVLANPair(EdgeData edge, DirectDataAccessorsFactory factory)
        {
            var sourceVlanIds = string.Empty;
            var targetVlans = new StringBuilder();

            var targetInterfaceMapDataAccessor = factory.GetDataAccessor<IPortToInterfaceMapDataAccessor>();
            var targetNode = edge.TargetNode.DiscoveryResult;
            var targetInterface = edge.TargetInterfaceId == null ? null
                    : edge.TargetNode.Interfaces.FirstOrDefault(i => i.Id == edge.TargetInterfaceId);
            if (targetInterface != null)
                foreach (var t in targetInterfaceMapDataAccessor.FetchAllByNodeAndInterface(targetNode.NodeID, targetInterface.DiscoveredInterface.InterfaceIndex))
                    targetVlans.AppendFormat(Resources.LSGUICODE_AK0_37, t.VlanID == null ? string.Empty : t.VlanID.Value.ToString(CultureInfo.InvariantCulture));

            // The joined target text loses its final two characters; with no entries it becomes
            // AK0_28 instead.
            var targetVlanIds = string.IsNullOrEmpty(targetVlans.ToString())
                    ? Resources.LSGUICODE_AK0_28
                    : targetVlans.ToString().Remove(targetVlans.ToString().Length - 2);

            var sourceNode = edge.SourceNode.DiscoveryResult;
            var sourceInterface = edge.SourceInterfaceId == null ? null
                    : edge.SourceNode.Interfaces.FirstOrDefault(i => i.Id == edge.SourceInterfaceId);
            if (sourceInterface != null)
                sourceVlanIds = AggregateVlanIds(targetInterfaceMapDataAccessor.FetchAllByNodeAndInterface(sourceNode.NodeID, sourceInterface.DiscoveredInterface.InterfaceIndex)
                                .Where(x => x.VlanID != null).Select(x => x.VlanID.Value).ToList());
            return new Tuple<string, string>(string.IsNullOrEmpty(sourceVlanIds) ? Resources.LSGUICODE_AK0_28 : sourceVlanIds, targetVlanIds);
        }

        /// <summary>
        /// Sorts the caller's list in place, then joins runs of consecutive ids: three or more
        /// become "a - b" and a run of two is listed as two ids. For 3,1,2,7,9,10 the result is "1
        /// - 3, 7, 9, 10". Null or empty input gives an empty string, and duplicates stay repeated,
        /// so 5,5,6 gives "5, 5, 6".
        /// </summary>
        public static string AggregateVlanIds(List<Int32> vlanIds)
        {
            var csv = string.Empty;
            if ((vlanIds != null) && (vlanIds.Count > 0))
            {
                vlanIds.Sort();
                var throughput = new System.Text.StringBuilder();
                var start = vlanIds[0];
                // The loop runs to i == Count so the last run is written; the inner while moves i
                // past each consecutive step before the run is closed.
                for (var i = 1; i <= vlanIds.Count; i++)
                {
                    while (i < vlanIds.Count && vlanIds[i] - vlanIds[i - 1] == 1)
                    {
                        i++;
                    }
                    // A run of one id writes just that id, a run of two writes both ids, and a
                    // longer run writes its first and last ids joined by " - ", each followed by
                    // ", ".
                    var vlanRange = start == vlanIds[i - 1] ? 
                        $"{start}, " : 
                        vlanIds[i - 1] - start == 1 ? $"{start}, {vlanIds[i - 1] }, " 
                        : $"{start} - {vlanIds[i - 1]}, ";
                    throughput.Append(vlanRange);
                    if (i < vlanIds.Count)
                        start = vlanIds[i];
                }
                // Drops the trailing ", " left by the last run.
                csv = throughput.ToString().Remove(throughput.Length - 2);
            }
            return csv;
        }

        /// <summary>
        /// For each end, takes the stored spanning-tree entries of that node, keeps the port items
        /// whose Port appears in the node's port-to-interface map for that interface, and appends
        /// each port state's text via AK0_36. An end with no interface, no entries or no matching
        /// ports shows AK0_28. Returns (source, target).
        /// </summary>
        private static Tuple<string, string> GetSTPPair(EdgeData edge, DirectDataAccessorsFactory factory)
        {
            var stpDataAccessor = factory.GetDataAccessor<IStpDataAccessor>();
            var targetInterfaceMapDataAccessor = factory.GetDataAccessor<IPortToInterfaceMapDataAccessor>();
            var stpTargetName = new StringBuilder();
            var stpSourceName = new StringBuilder();
            var targetNode = edge.TargetNode.DiscoveryResult;
            var targetInterface = edge.TargetInterfaceId == null ? null
                    : edge.TargetNode.Interfaces.FirstOrDefault(i => i.Id == edge.TargetInterfaceId);
            if (targetInterface != null)
            {
                var spanningTreeEntry = stpDataAccessor.GetStroredStpEntriesForNode(targetNode.NodeID);
                if (spanningTreeEntry != null)
                {
                    var stpPortToInterfaceMap_target = targetInterfaceMapDataAccessor.FetchAllByNodeAndInterface(targetNode.NodeID, targetInterface.DiscoveredInterface.InterfaceIndex);
                    // Ports are matched by the PortID values of the map entries for this
                    // interface, so one interface can list several port states.
                    foreach (var stpPortItem in spanningTreeEntry.PortItems.Where(i => stpPortToInterfaceMap_target.Any(p => p.PortID == i.Port)))
                        stpTargetName.AppendFormat(Resources.LSGUICODE_AK0_36, ((ValteMex.NTM.Common.Enums.PortState)stpPortItem.PortState).GetEnumText(Resources.ResourceManager));
                }
            }
            var target = string.IsNullOrEmpty(stpTargetName.ToString()) ? Resources.LSGUICODE_AK0_28 : stpTargetName.ToString();

            var sourceNode = edge.SourceNode.DiscoveryResult;
            var sourceInterface = edge.SourceInterfaceId == null ? null
                    : edge.SourceNode.Interfaces.FirstOrDefault(i => i.Id == edge.SourceInterfaceId);
            if (sourceInterface != null)
            {
                var spanningTreeEntry = stpDataAccessor.GetStroredStpEntriesForNode(sourceNode.NodeID);
                if (spanningTreeEntry != null)
                {
                    var stpPortToInterfaceMap_source = targetInterfaceMapDataAccessor.FetchAllByNodeAndInterface(sourceNode.NodeID, sourceInterface.DiscoveredInterface.InterfaceIndex);
                    foreach (var stpPortItem in spanningTreeEntry.PortItems.Where(i => stpPortToInterfaceMap_source.Any(p => p.PortID == i.Port)))
                        stpSourceName.AppendFormat(Resources.LSGUICODE_AK0_36, ((ValteMex.NTM.Common.Enums.PortState)stpPortItem.PortState).GetEnumText(Resources.ResourceManager));
                }
            }

            return new Tuple<string, string>(string.IsNullOrEmpty(stpSourceName.ToString()) ? Resources.LSGUICODE_AK0_28 : stpSourceName.ToString(), target);
        }

        /// <summary>
        /// Uses only the first map entry for the target interface; with no interface or no entries
        /// the port shows AK0_28.
        /// </summary>
        private static string GetTargetPort(EdgeData edge, DirectDataAccessorsFactory factory)
        {
            var targetNode = edge.TargetNode.DiscoveryResult;
            var targetInterface = edge.TargetInterfaceId == null ? null
                    : edge.TargetNode.Interfaces.FirstOrDefault(i => i.Id == edge.TargetInterfaceId);
            var targetPort = new List<PortInterfaceMapEntry>();
            if (targetInterface != null)
                targetPort = factory.GetDataAccessor<IPortToInterfaceMapDataAccessor>().FetchAllByNodeAndInterface(targetNode.NodeID, targetInterface.DiscoveredInterface.InterfaceIndex);
            return targetPort.Count > 0 ? targetPort.First().PortID.ToString(CultureInfo.InvariantCulture) : Resources.LSGUICODE_AK0_28;
        }
    }
}
