/*
 * Builds the known-connections report. FillTable loads every topology connection, plus the
 * port-to-interface map entries and discovered nodes for the nodes those connections reference.
 * GetInvolvedInterfaces loads each referenced node's interfaces once into a lookup by node id,
 * then by interface id. FillTable then writes one row per connection: addresses and hostnames come
 * from the nodes, interface names, indexes and speeds from the lookup, and source port and VLAN
 * from the map entries. ProvideReportProperties declares the column names, captions and types that
 * those row writes rely on.
 */
using ValteMex.NTM.BusinessLayer.Reports.Contracts;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Strings;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ValteMex.NTM.BusinessLayer.Reports.ReportDataProviders
{
    internal class KnownConnectionsReportDataProvider : ReportDataProviderBase
    {
        private readonly IConnectionsDataAccessor connectionsDataAccessor;
        private readonly IPortToInterfaceMapDataAccessor portToInterfaceMapDataAccessor;
        private readonly IDiscoveredInterfacesDataAccessor interfacesDataAccessor;
        private readonly IDiscoveredNodesDataAccessor nodesDataAccessor;

        /// <summary>
        /// Resolves all four accessors from the factory. The other constructor takes them directly,
        /// so tests or callers can pass their own implementations.
        /// </summary>
        public KnownConnectionsReportDataProvider(DataAccessorsFactoryBase factory)
        {
            nodesDataAccessor = factory.GetDataAccessor<IDiscoveredNodesDataAccessor>();
            interfacesDataAccessor = factory.GetDataAccessor<IDiscoveredInterfacesDataAccessor>();
            portToInterfaceMapDataAccessor = factory.GetDataAccessor<IPortToInterfaceMapDataAccessor>();
            connectionsDataAccessor = factory.GetDataAccessor<IConnectionsDataAccessor>();
        }

        public KnownConnectionsReportDataProvider(
            IDiscoveredNodesDataAccessor nodesDataAccessor,
            IDiscoveredInterfacesDataAccessor interfacesDataAccessor,
            IPortToInterfaceMapDataAccessor portToInterfaceMapDataAccessor,
            IConnectionsDataAccessor connectionsDataAccessor)
        {
            this.nodesDataAccessor = nodesDataAccessor;
            this.interfacesDataAccessor = interfacesDataAccessor;
            this.portToInterfaceMapDataAccessor = portToInterfaceMapDataAccessor;
            this.connectionsDataAccessor = connectionsDataAccessor;
        }

        /// <summary>
        /// Each key is the column name FillTable writes to, and each value pairs a localized
        /// caption with the column's data type. Renaming a key here without changing FillTable
        /// would make the row indexers fail on the unknown column.
        /// </summary>
        public override Dictionary<string, Tuple<string, Type>> ProvideReportProperties()
        {
            return new Dictionary<string, Tuple<string, Type>>()
            {
                { "Source Node Id", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_22, typeof(int)) },
                { "Target Node Id", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_22, typeof(int)) },
                { "Source IP", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_44, typeof(string)) },
                { "Source Hostname", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_45, typeof(string)) },
                { "Target IP", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_46, typeof(string)) },
                { "Target Hostname", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_47, typeof(string)) },
                { "Source Interface Name", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_25, typeof(string)) },
                { "Source Interface Index", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_24, typeof(int)) },
                { "Source Port", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_50, typeof(int)) },
                { "Target Interface Name", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_51, typeof(string)) },
                { "Target Interface Index", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_52, typeof(int)) },
                { "Target Port", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_53, typeof(int)) },
                { "VLAN Id", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_54, typeof(int)) },
                { "Subnet", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_55, typeof(string)) },
                { "Connection Speed", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_56, typeof(string)) },
                { "Target MAC Address", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_57, typeof(string)) },
                { "Layer", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_58, typeof(I18nKeyValue<string>)) }
            };
        }

        protected override void FillTable(DataTable dataTable)
        {
            // Returns every topology row, unfiltered. Each returned connection becomes exactly one
            // report row.
            List<ValteMex.NTM.Data.Models.Topology.TopologyDataEntry> connections = connectionsDataAccessor.GetAllTopologyData();
            // The join text restricts map entries to nodes that appear as source or mapped node in
            // TopologyData. The alias passed first must match the alias used inside the join
            // clause, here "npim".
            List<ValteMex.NTM.Data.Models.Topology.PortInterfaceMapEntry> ports = portToInterfaceMapDataAccessor.FetchAllByNodeIdsUsingJoin("npim", $"TopologyData td ON {"npim"}.NodeID = td.SourceNodeId OR {"npim"}.NodeID = td.MappedNodeId");
            // Same join restriction as the ports query, keyed by NodeID. Every SourceNodeID and
            // MappedNodeID of a connection must be present here, because the row code reads this
            // dictionary with the indexer and a missing id throws KeyNotFoundException.
            Dictionary<int, ValteMex.NTM.Data.Models.Discovery.DiscoveredNodeEntry> nodes = nodesDataAccessor.GetNodesByIdUsingJoinClause("dnodes", $"TopologyData td ON {"dnodes"}.NodeID = td.SourceNodeId OR {"dnodes"}.NodeID = td.MappedNodeId").ToDictionary(node => node.NodeID, node => node);

            // Built once before the loop, so each node's interfaces are fetched a single time no
            // matter how many connections use that node.
            var interfaces = GetInvolvedInterfaces(connections);

            foreach (var connection in connections)
            {
                DataRow row = dataTable.NewRow();
                row["Source IP"] = nodes[connection.SourceNodeID].IPAddress;
                // SysName is preferred. HostName is used only when SysName is null or empty.
                row["Source Hostname"] = string.IsNullOrEmpty(nodes[connection.SourceNodeID].SysName)
                    ? nodes[connection.SourceNodeID].HostName
                    : nodes[connection.SourceNodeID].SysName;
                row["Source Node Id"] = connection.SourceNodeID;
                row["Target IP"] = nodes[connection.MappedNodeID].IPAddress;
                row["Target Hostname"] = string.IsNullOrEmpty(nodes[connection.MappedNodeID].SysName)
                    ? nodes[connection.MappedNodeID].HostName
                    : nodes[connection.MappedNodeID].SysName;
                row["Target Node Id"] = connection.MappedNodeID;

                // The stored integer is cast to the enum. Each known type becomes a key/value pair
                // of an invariant key and a localized text.
                switch ((NtmTopologyConnectionType)connection.ConnectionType)
                {
                    case NtmTopologyConnectionType.Layer2:
                        row["Layer"] = new I18nKeyValue<string>("Layer 2", Resources.LSLIBCODE_VB0_59);
                        break;
                    case NtmTopologyConnectionType.Layer3:
                        row["Layer"] = new I18nKeyValue<string>("Layer 3", Resources.LSLIBCODE_VB0_60);
                        break;
                    case NtmTopologyConnectionType.Virtualization:
                        row["Layer"] = new I18nKeyValue<string>("Virtualization", Resources.LSLIBCODE_VB0_61);
                        break;
                    case NtmTopologyConnectionType.SegmentMembership:
                        row["Layer"] = new I18nKeyValue<string>("Network segment membership", Resources.LSLIBCODE_VB0_101);
                        break;
                    case NtmTopologyConnectionType.CustomConnection:
                        row["Layer"] = new I18nKeyValue<string>("Manual connection", Resources.LSLIBCODE_MD0_0);
                        break;
                    // An unrecognised connection type throws and stops the whole fill, so no
                    // partial table is returned by this method.
                    default:
                        throw new System.ArgumentException("invalid connection type");
                }

                // These stay 0 when the connection has no source interface, and that 0 feeds the
                // speed calculation below.
                decimal sourceInterfaceSpeed = 0;
                decimal sourceInterfaceHighSpeed = 0;
                // A null or 0 interface id means no interface is recorded. The interface columns
                // are then left unset on the new row, and the id is used as the second-level key
                // into the interfaces lookup.
                if (connection.SourceInterfaceID != null && connection.SourceInterfaceID != 0)
                {
                    row["Source Interface Name"] =
                        interfaces[connection.SourceNodeID][(int)connection.SourceInterfaceID].InterfaceName;
                    row["Source Interface Index"] =
                        interfaces[connection.SourceNodeID][(int)connection.SourceInterfaceID].InterfaceIndex;
                    // The map entry is matched by node id and by the interface's SNMP-style index
                    // (InterfaceIndex against IfIndex), not by the discovered interface id. If
                    // several entries match, the first one in fetch order is used.
                    var portForSourceInterface =
                        ports.FirstOrDefault(p =>
                            p.NodeId == connection.SourceNodeID && p.IfIndex ==
                            interfaces[connection.SourceNodeID][(int)connection.SourceInterfaceID].InterfaceIndex);
                    // When no map entry matches, both port and VLAN are written as 0 rather than
                    // left empty. A matching entry with no VLAN also yields 0 through
                    // GetValueOrDefault.
                    row["Source Port"] = portForSourceInterface == null ? 0 : portForSourceInterface.PortID;
                    row["VLAN Id"] = portForSourceInterface == null ? 0 : portForSourceInterface.VlanID.GetValueOrDefault();
                    sourceInterfaceSpeed =
                        interfaces[connection.SourceNodeID][(int)connection.SourceInterfaceID].InterfaceSpeed;
                    sourceInterfaceHighSpeed =
                        interfaces[connection.SourceNodeID][(int)connection.SourceInterfaceID].InterfaceHighSpeed;
                }

                decimal mappedInterfaceSpeed = 0;
                decimal mappedInterfaceHighSpeed = 0;
                if (connection.MappedInterfaceID != null && connection.MappedInterfaceID != 0)
                {
                    row["Target Interface Name"] =
                        interfaces[connection.MappedNodeID][(int)connection.MappedInterfaceID].InterfaceName;
                    row["Target Interface Index"] =
                        interfaces[connection.MappedNodeID][(int)connection.MappedInterfaceID].InterfaceIndex;
                    // The target port comes from the connection record itself, unlike the source
                    // port, which is looked up in the map entries.
                    row["Target Port"] = connection.PortId;
                    mappedInterfaceSpeed =
                        interfaces[connection.MappedNodeID][(int)connection.MappedInterfaceID].InterfaceSpeed;
                    mappedInterfaceHighSpeed =
                        interfaces[connection.MappedNodeID][(int)connection.MappedInterfaceID].InterfaceHighSpeed;
                }

                // Written as subnet address, slash, and the prefix length that SubnetHelper
                // derives from the mask, or null when the connection has no base subnet.
                row["Subnet"] = connection.BaseSubnet == null
                    ? null
                    : $"{connection.BaseSubnet.SubnetIP}/{SubnetHelper.SubnetToCIDR(connection.BaseSubnet.SubnetMask)}";
                row["Target MAC Address"] = connection.MappedMacAddress;
                const string format = "F";
                // Each side uses HighSpeed when it is non-zero. Otherwise it uses Speed scaled by
                // one millionth, and the smaller side is reported. For example, source HighSpeed 0
                // with Speed 100000000 gives 100, target HighSpeed 1000 gives 1000, so 100 is
                // shown with the "F" fixed-point format. If either side has no interface, both its
                // values are 0, so the result is 0.
                row["Connection Speed"] =
                    string.Format(
                        Resources.LSLIBCODE_VB0_62,
                        Math.Min(
                                sourceInterfaceHighSpeed == 0
                                    ? sourceInterfaceSpeed * 0.000001m
                                    : sourceInterfaceHighSpeed,
                                mappedInterfaceHighSpeed == 0
                                    ? mappedInterfaceSpeed * 0.000001m
                                    : mappedInterfaceHighSpeed)
                            .ToString(format), format);

                dataTable.Rows.Add(row);
            }
        }

        /// <summary>
        /// Returns node id, then discovered interface id, then interface. The ContainsKey checks
        /// mean a node appearing in many connections, or as both source and mapped node of one
        /// connection, is queried only once.
        /// </summary>
        private Dictionary<int, Dictionary<int, ValteMex.NTM.Data.Models.Discovery.StoredDiscoveredInterface>> GetInvolvedInterfaces(IEnumerable<ValteMex.NTM.Data.Models.Topology.TopologyDataEntry> connections)
        {
            var resultData =
                new Dictionary<int, Dictionary<int, ValteMex.NTM.Data.Models.Discovery.StoredDiscoveredInterface>>();
            foreach (var connection in connections)
            {
                if (!resultData.ContainsKey(connection.SourceNodeID))
                {
                    resultData.Add(connection.SourceNodeID,
                        new Dictionary<int, ValteMex.NTM.Data.Models.Discovery.StoredDiscoveredInterface>());
                    foreach (var interf in interfacesDataAccessor.GetChildInterfacesForNode(connection.SourceNodeID))
                    {
                        // Dictionary.Add throws if the accessor returns two interfaces with the
                        // same DiscoveredInterfaceId for one node.
                        resultData[connection.SourceNodeID].Add(interf.DiscoveredInterfaceId, interf);
                    }
                }

                if (!resultData.ContainsKey(connection.MappedNodeID))
                {
                    resultData.Add(connection.MappedNodeID,
                        new Dictionary<int, ValteMex.NTM.Data.Models.Discovery.StoredDiscoveredInterface>());
                    foreach (var interf in interfacesDataAccessor.GetChildInterfacesForNode(connection.MappedNodeID))
                    {
                        resultData[connection.MappedNodeID].Add(interf.DiscoveredInterfaceId, interf);
                    }
                }
            }

            return resultData;
        }
    }
}
