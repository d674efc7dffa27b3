/*
 * Produces one report row for each port item of every stored spanning-tree entry. For each entry,
 * the node and its port-to-interface map are fetched once. For each port, the bridge, designated
 * bridge and designated root identifiers are split into priority and MAC, the port state becomes
 * localized text, and the VLAN and interface come from the port map. A missing map entry or
 * interface falls back to 0 or empty text. An identifier that is null or not 16 characters leaves
 * its two columns DBNull. The schema comes from the base FormTable, which hides the "Node Id"
 * column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using ValteMex.NTM.BusinessLayer.Reports.Contracts;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using Resources = ValteMex.NTM.Strings.Resources;

namespace ValteMex.NTM.BusinessLayer.Reports.ReportDataProviders
{
    internal class StpReportDataProvider : ReportDataProviderBase
    {
        private readonly IStpDataAccessor stpAccessor;
        private readonly IDiscoveredNodesDataAccessor nodesAccessor;
        private readonly IPortToInterfaceMapDataAccessor portToInterfaceAccessor;
        private readonly IDiscoveredInterfacesDataAccessor interfaceAccessor;

        public StpReportDataProvider(DataAccessorsFactoryBase factory)
        {
            stpAccessor = factory.GetDataAccessor<IStpDataAccessor>();
            nodesAccessor = factory.GetDataAccessor<IDiscoveredNodesDataAccessor>();
            portToInterfaceAccessor = factory.GetDataAccessor<IPortToInterfaceMapDataAccessor>();
            interfaceAccessor = factory.GetDataAccessor<IDiscoveredInterfacesDataAccessor>();
        }

        /// <summary>
        /// Keys must match the names FillTable assigns to; a mismatch makes the DataRow indexer
        /// throw ArgumentException.
        /// </summary>
        public override Dictionary<string, Tuple<string, Type>> ProvideReportProperties()
        {
            return new Dictionary<string, Tuple<string, Type>>
                   {
                       {"Node Id", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_22, typeof(int))},
                       {"IP Address", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_26, typeof(string))},
                       {"Hostname", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_31, typeof(string))},

                       {"Bridge Priority", new Tuple<string, Type>(Resources.LSLIBCODE_YP0_1, typeof(int))},
                       {"Bridge MAC Address", new Tuple<string, Type>(Resources.LSLIBCODE_YP0_2, typeof(string))},
                       {"Port", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_70, typeof(int))},
                       {"Designated Bridge Priority", new Tuple<string, Type>(Resources.LSLIBCODE_YP0_3, typeof(int))},
                       {"Designated Bridge MAC Address", new Tuple<string, Type>(Resources.LSLIBCODE_YP0_4, typeof(string))},
                       {"Designated Port", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_72, typeof(string))},
                       {"Designated Root Priority", new Tuple<string, Type>(Resources.LSLIBCODE_YP0_5, typeof(int))},
                       {"Designated Root MAC Address", new Tuple<string, Type>(Resources.LSLIBCODE_YP0_6, typeof(string))},
                       {"Spanning Tree Enabled", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_74, typeof(string))},
                       {"Spanning Tree State", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_75, typeof(string))},

                       {"VLAN Id", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_54, typeof(int))},
                       {"Interface Name", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_77, typeof(string))},
                       {"Interface Index", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_78, typeof(string))}
                   };
        }

        /// <summary>
        /// Rows follow the order GetAllStroredStpEntries returns, and an entry with no port items
        /// adds no rows.
        /// </summary>
        protected override void FillTable(DataTable data)
        {
            var stpEntries = stpAccessor.GetAllStroredStpEntries();

            foreach (var stpEntry in stpEntries)
            {
                DiscoveredNodeEntry sourceNode = nodesAccessor.GetNodeById(stpEntry.NodeID);
                // The node's port map is fetched once per STP entry and searched again for each of
                // its ports.
                List<PortInterfaceMapEntry> portsToIfsMap = portToInterfaceAccessor.FetchAllByNodeIds(new[] { sourceNode.NodeID });
                foreach (var portItem in stpEntry.PortItems)
                {
                    DataRow dataRow = data.NewRow();
                    dataRow["Node Id"] = sourceNode.NodeID;
                    dataRow["IP Address"] = sourceNode.IPAddress;
                    dataRow["Hostname"] = sourceNode.HostName;

                    //Bridge ID
                    var bridgeIds = SplitBridgeId(stpEntry.BridgeID);
                    // The entry's own bridge ID is the same for every port, so each port row
                    // repeats the same priority and MAC.
                    if (bridgeIds != null)
                    {
                        dataRow["Bridge Priority"] = bridgeIds.Item1;
                        dataRow["Bridge MAC Address"] = bridgeIds.Item2;
                    }

                    //Port ID
                    dataRow["Port"] = portItem.Port;

                    //Port Designated Bridge Id
                    var portDesignatedBridgeIds = SplitBridgeId(portItem.PortDesignatedBridge);
                    // A null or wrongly sized designated bridge ID leaves both designated bridge
                    // columns DBNull for this row.
                    if (portDesignatedBridgeIds != null)
                    {
                        dataRow["Designated Bridge Priority"] = portDesignatedBridgeIds.Item1;
                        dataRow["Designated Bridge MAC Address"] = portDesignatedBridgeIds.Item2;
                    }

                    //Port Designated Root Bridge Id
                    var designatedRootIds = SplitBridgeId(portItem.PortDesignatedRoot);
                    if (designatedRootIds != null)
                    {
                        dataRow["Designated Root Priority"] = designatedRootIds.Item1;
                        dataRow["Designated Root MAC Address"] = designatedRootIds.Item2;
                    }

                    dataRow["Designated Port"] = portItem.PortDesignatedPort;
                    dataRow["Spanning Tree Enabled"] = portItem.PortEnable;
                    // The stored number is cast to the PortState enum and written as that value's
                    // text from the resource manager.
                    dataRow["Spanning Tree State"] = ((PortState)portItem.PortState).GetEnumText(Resources.ResourceManager);

                    //VLAN and interface data
                    PortInterfaceMapEntry portInterfaceMap = portsToIfsMap.FirstOrDefault(p => p.PortID == portItem.Port);
                    // The interface is looked up only when the port has a map entry. If several
                    // entries share the PortID, the first one is used.
                    StoredDiscoveredInterface storedDiscoveredInterface = null;
                    if (portInterfaceMap != null)
                    {
                        storedDiscoveredInterface = interfaceAccessor.GetSpecificChildInterfaceForNode(sourceNode.NodeID, portInterfaceMap.IfIndex);
                    }

                    // VlanID is nullable. Both a missing map entry and a null VlanID give 0, so 0
                    // does not tell the two cases apart.
                    dataRow["VLAN Id"] = portInterfaceMap == null ? 0 : portInterfaceMap.VlanID.GetValueOrDefault();
                    // Without a stored interface, the name is empty text and the index is 0,
                    // rather than DBNull.
                    dataRow["Interface Name"] = storedDiscoveredInterface == null ? String.Empty : storedDiscoveredInterface.InterfaceName;
                    dataRow["Interface Index"] = storedDiscoveredInterface == null ? 0 : storedDiscoveredInterface.InterfaceIndex;

                    data.Rows.Add(dataRow);
                }
            }
        }

        /// <summary>
        /// Accepts only a 16-character string: the first 4 characters are read as a hexadecimal
        /// priority, and the remaining 12 are returned as the MAC text. Example: "8000001122334455"
        /// gives priority 0x8000 = 32768 and MAC "001122334455". Null or any other length returns
        /// null.
        /// </summary>
        private Tuple<int, string> SplitBridgeId(string bridgeId)
        {
            if (bridgeId != null && bridgeId.Length == 16)
            {
                int prior;
                // If the first four characters are not hex digits, TryParse sets prior to 0, and
                // the tuple is still returned with priority 0.
                Int32.TryParse(bridgeId.Substring(0, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out prior);
                return new Tuple<int, string>(prior, bridgeId.Substring(4));
            }
            return null;
        }
    }
}
