/*
 * Turns stored ARP cache entries into report rows, one row per entry. FillTable loads every entry,
 * and ParseArpColelction groups the entries by node ID and then by interface index. PopulateTable
 * then walks those groups, so each node is looked up once and each interface once per
 * node-and-index pair. FormTable is overridden to name the table "ARP" and to hide only the column
 * named exactly "Node Id".
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValteMex.NTM.BusinessLayer.Reports.Contracts;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using Resources = ValteMex.NTM.Strings.Resources;

namespace ValteMex.NTM.BusinessLayer.Reports.ReportDataProviders
{
    internal class ArpReportDataProvider : ReportDataProviderBase
    {
        private readonly IArpCacheDataAccessor arpAccessor;
        private readonly IDiscoveredNodesDataAccessor nodesAccessor;
        private readonly IDiscoveredInterfacesDataAccessor ifsAccessor;

        public ArpReportDataProvider(DataAccessorsFactoryBase factory)
        {
            arpAccessor = factory.GetDataAccessor<IArpCacheDataAccessor>();
            nodesAccessor = factory.GetDataAccessor<IDiscoveredNodesDataAccessor>();
            ifsAccessor = factory.GetDataAccessor<IDiscoveredInterfacesDataAccessor>();
        }

        /// <summary>
        /// Takes the three accessors directly instead of resolving them from a
        /// DataAccessorsFactoryBase, as the other constructor does.
        /// </summary>
        public ArpReportDataProvider(IArpCacheDataAccessor arpAccessor, IDiscoveredNodesDataAccessor nodesAccessor, IDiscoveredInterfacesDataAccessor ifsAccessor)
        {
            this.arpAccessor = arpAccessor;
            this.nodesAccessor = nodesAccessor;
            this.ifsAccessor = ifsAccessor;
        }

        /// <summary>
        /// The keys are the column names PopulateTable writes to. Renaming one without changing the
        /// matching dr[...] assignment makes the DataRow indexer throw ArgumentException.
        /// </summary>
        public override Dictionary<string, Tuple<string, Type>> ProvideReportProperties()
        {
            return new Dictionary<string, Tuple<string, Type>>
                   {
                       {"Node Id", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_22, typeof(int))},
                       {"Source Hostname", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_23, typeof(string))},
                       {"Source Interface Index", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_24, typeof(int))},
                       {"Source Interface Name", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_25, typeof(string))},
                       {"IP Address", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_26, typeof(string))},
                       {"MAC Address", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_27, typeof(string))},
                       {"Media Type", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_28, typeof(string))}
                   };
        }

        protected override void FillTable(DataTable dataTable)
        {
            Dictionary<int, Dictionary<int, List<Layer3Entry>>> arp = FormArpColelction();

            PopulateTable(dataTable, arp);
        }

        /// <summary>
        /// Expects arp in the shape ParseArpColelction returns: node ID, then interface index, then
        /// the entries seen on that interface. An empty dictionary adds no rows.
        /// </summary>
        internal void PopulateTable(DataTable dataTable, Dictionary<int, Dictionary<int, List<Layer3Entry>>> arp)
        {
            foreach (KeyValuePair<int, Dictionary<int, List<Layer3Entry>>> node in arp)
            {
                DiscoveredNodeEntry sourceNode = nodesAccessor.GetNodeById(node.Key);

                foreach (KeyValuePair<int, List<Layer3Entry>> entry in arp[node.Key])
                {
                    // Looked up once per interface group and reused for every ARP entry in that
                    // group.
                    StoredDiscoveredInterface specificInterface = ifsAccessor.GetSpecificChildInterfaceForNode(sourceNode.NodeID, entry.Key);
                    foreach (Layer3Entry ip in arp[node.Key][entry.Key])
                    {
                        DataRow dr = dataTable.NewRow();
                        dr["Node Id"] = sourceNode.NodeID;
                        dr["Source Hostname"] = sourceNode.HostName;
                        dr["Source Interface Index"] = entry.Key;
                        // When the node has no matching interface, Source Interface Name stays
                        // DBNull, which the column allows.
                        if (specificInterface != null)
                        {
                            dr["Source Interface Name"] = specificInterface.InterfaceName;
                        }
                        dr["IP Address"] = ip.IpAddress;
                        dr["MAC Address"] = ip.MacAddress;
                        // The numeric type is written as invariant-culture text and parsed back as
                        // a MediaType. Enum.Parse accepts numeric text, and it throws
                        // ArgumentException on text it cannot parse.
                        dr["Media Type"] = (MediaType)Enum.Parse(typeof(MediaType), ip.Type.ToString(System.Globalization.CultureInfo.InvariantCulture));

                        dataTable.Rows.Add(dr);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the base schema builder with the same columns, captions and types, but names
        /// the table "ARP".
        /// </summary>
        internal override DataTable FormTable()
        {
            Dictionary<string, Tuple<string, Type>> cols = ProvideReportProperties();

            var dataTable = new DataTable("ARP");
            foreach (KeyValuePair<string, Tuple<string, Type>> item in cols)
            {
                var column = new DataColumn
                             {
                                 AllowDBNull = true,
                                 ColumnName = item.Key,
                                 DataType = item.Value.Item2,
                                 Caption = item.Value.Item1
                             };
                // Uses Equals rather than Contains, so only the exact "Node Id" column is hidden.
                // With this map, that is the same single column the base version would hide.
                column.ExtendedProperties.Add("Visible", !item.Key.Equals("Node Id"));
                dataTable.Columns.Add(column);
            }

            return dataTable;
        }

        /// <summary>
        /// Reads the whole ARP cache in one call and hands it to ParseArpColelction.
        /// </summary>
        private Dictionary<int, Dictionary<int, List<Layer3Entry>>> FormArpColelction()
        {
            List<Layer3Entry> arp = arpAccessor.GetAllNodeL3Entries();
            return ParseArpColelction(arp);
        }

        /// <summary>
        /// Groups entries in input order and creates inner dictionaries and lists the first time a
        /// key is seen. Example: entries (node 5, if 2), (5, 2), (5, 7), (9, 2) give {5: {2:
        /// [first, second], 7: [third]}, 9: {2: [fourth]}}, which PopulateTable turns into four
        /// rows.
        /// </summary>
        internal Dictionary<int, Dictionary<int, List<Layer3Entry>>> ParseArpColelction(List<Layer3Entry> arp)
        {
            var res = new Dictionary<int, Dictionary<int, List<Layer3Entry>>>();
            foreach (Layer3Entry entry in arp)
            {
                if (!res.ContainsKey(entry.NodeId))
                {
                    res.Add(entry.NodeId, new Dictionary<int, List<Layer3Entry>>());
                }

                if (!res[entry.NodeId].ContainsKey(entry.InterfaceIndex))
                {
                    res[entry.NodeId].Add(entry.InterfaceIndex, new List<Layer3Entry>());
                }
                res[entry.NodeId][entry.InterfaceIndex].Add(entry);
            }
            return res;
        }

    }
}
