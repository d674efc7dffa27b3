/*
 * Builds one inventory row per discovered node. The schema is a fixed set of columns plus one
 * string column per custom property definition. FillTable loads all nodes, MAC addresses and IP
 * addresses in three calls. PopulateTable filters those lists per node in memory and fetches each
 * node's custom property values with a separate call. Multi-valued fields are flattened to text:
 * IP addresses are joined by "; ", and roles and MAC addresses by ", ".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ValteMex.Logging;
using ValteMex.NTM.BusinessLayer.Reports.Contracts;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using Resources = ValteMex.NTM.Strings.Resources;

namespace ValteMex.NTM.BusinessLayer.Reports.ReportDataProviders
{
    public class InventoryReportDataProvider : ReportDataProviderBase
    {
        private readonly IDiscoveredNodesDataAccessor nodesAccessor;
        private readonly ICustomPropertiesDataAccessor customPropertiesDataAccessor;
        private readonly IIpAddressesDataAccessor ipsAccessor;
        private readonly IMacDataAccessor macAccessor;

        private static Log log = new Log();

        public InventoryReportDataProvider(DataAccessorsFactoryBase factory)
        {
            nodesAccessor = factory.GetDataAccessor<IDiscoveredNodesDataAccessor>();
            customPropertiesDataAccessor = factory.GetDataAccessor<ICustomPropertiesDataAccessor>();
            macAccessor = factory.GetDataAccessor<IMacDataAccessor>();
            ipsAccessor = factory.GetDataAccessor<IIpAddressesDataAccessor>();
        }

        public InventoryReportDataProvider(IDiscoveredNodesDataAccessor nodesAccessor, ICustomPropertiesDataAccessor customPropertiesDataAccessor, IIpAddressesDataAccessor ipsAccessor, IMacDataAccessor macAccessor)
        {
            this.nodesAccessor = nodesAccessor;
            this.customPropertiesDataAccessor = customPropertiesDataAccessor;
            this.macAccessor = macAccessor;
            this.ipsAccessor = ipsAccessor;
        }

        /// <summary>
        /// Keys are the column names PopulateTable writes. Each custom property definition adds a
        /// column whose name and caption are both the definition's Item1, so Dictionary.Add throws
        /// ArgumentException if that name repeats a fixed key or another definition.
        /// </summary>
        public override Dictionary<string, Tuple<string, Type>> ProvideReportProperties()
        {
            var res = new Dictionary<string, Tuple<string, Type>>
                      {
                          {"Node Id", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_22, typeof(int))}, 
                          {"IP Address", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_26, typeof(string))}, 
                          {"IP Addresses", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_98, typeof(string))}, 
                          {"Hostname", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_31, typeof(string))}, 
                          {"Primary Role", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_32, typeof(string))}, 
                          {"Roles", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_33, typeof(string))}, 
                          {"Sysname", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_34, typeof(string))}, 
                          {"Machine Type", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_37, typeof(string))}, 
                          {"Vendor", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_38, typeof(string))}, 
                          {"Location", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_39, typeof(string))}, 
                          {"Contact", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_40, typeof(string))}, 
                          {"System Description", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_41, typeof(string))}, 
                          {"Polling Method", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_42, typeof(string))}, 
                          {"MAC Addresses", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_43, typeof(string))}, 
                      };

            foreach (var customProp in customPropertiesDataAccessor.GetAllCustomPropertyDefinitions())
            {
                res.Add(customProp.Value.Item1, new Tuple<string, Type>(customProp.Value.Item1, typeof(string)));
            }

            return res;
        }

        protected override void FillTable(DataTable dataTable)
        {
            List<DiscoveredNodeEntry> nodes = nodesAccessor.GetAllNodes();
            List<NodeMACAddress> macs = macAccessor.GetAllNodeMacAddresses();
            List<NodeIPAddress> ips = ipsAccessor.FetchAll().ToList();

            PopulateTable(dataTable, nodes, macs, ips);
        }

        internal void PopulateTable(DataTable dataTable, List<DiscoveredNodeEntry> nodes, List<NodeMACAddress> macs, List<NodeIPAddress> ips)
        {
            foreach (DiscoveredNodeEntry node in nodes)
            {
                // Roles come back sorted and localized, and the first one becomes Primary Role. A
                // node is therefore expected to have at least one role, or strRoles[0] throws
                // ArgumentOutOfRangeException.
                var strRoles = node.SortRoles()
                                .Select(r => r.GetEnumText(Resources.ResourceManager))
                                .ToList();

                // Scans the full MAC list for each node and keeps only this node's addresses.
                var nodeMacs = macs
                               .Where(m => m.NodeId == node.NodeID)
                               .Select(m => m.MAC).ToList();

                #region Get IP Addresses
                StringBuilder ipAddresses = new StringBuilder();
                foreach (var ipEntry in ips.Where(i => i.NodeId == node.NodeID && !i.IPAddress.Equals("127.0.0.1") && !i.IPAddress.Equals("::1")))
                {
                    ipAddresses.AppendFormat("{0}; ", ipEntry.IPAddress);
                }
                if (!String.IsNullOrEmpty(node.IP) && ips.All(item => !item.IPAddress.Equals(node.IP)))
                {
                    ipAddresses.Append(node.IP);
                }
                else
                {
                    // The length check keeps Remove from getting a negative start index when no
                    // address was appended.
                    if (ipAddresses.Length >= 2)
                    {
                        ipAddresses.Remove(ipAddresses.Length -2, 2);
                    }
                }
                #endregion

                DataRow dr = dataTable.NewRow();
                dr["Node Id"] = node.NodeID;
                dr["IP Address"] = node.IPAddress == null ? String.Empty : node.IP;
                dr["IP Addresses"] = ipAddresses.ToString();
                dr["Hostname"] = node.HostName;
                dr["Primary Role"] = strRoles[0];
                dr["Roles"] = GetCollectionStringRepresentation(strRoles);
                dr["Sysname"] = node.SysName;
                dr["Machine Type"] = node.MachineType;
                dr["Polling Method"] = node.SubType;
                dr["Vendor"] = node.Vendor;
                dr["Location"] = node.Location;
                dr["Contact"] = node.Contact;
                dr["System Description"] = node.SysDescription;
                // An empty MAC list is written as empty text, because
                // GetCollectionStringRepresentation would index position -1 on an empty list.
                dr["MAC Addresses"] = (nodeMacs.Count == 0) ? String.Empty : GetCollectionStringRepresentation(nodeMacs);

                // Each node's custom property values are fetched separately and written to the
                // column named after the property. A name missing from the schema makes the
                // indexer throw ArgumentException.
                foreach (CustomProperty cp in customPropertiesDataAccessor.GetCustomProperties(node.NodeID))
                {
                    dr[cp.Name] = cp.Value;
                }

                dataTable.Rows.Add(dr);
            }
        }

        /// <summary>
        /// Appends every element except the last with ", " after it, then the last element alone.
        /// For example, [a, b, c] gives "a, b, c", and a single element gives just that element. An
        /// empty list throws ArgumentOutOfRangeException at list[list.Count - 1].
        /// </summary>
        private string GetCollectionStringRepresentation<T>(List<T> list)
        {
            var collectionStringRepresentation = new StringBuilder();
            for (int i = 0; i < list.Count - 1; i++)
            {
                collectionStringRepresentation.AppendFormat("{0}, ", list[i]);
            }
            collectionStringRepresentation.Append(list[list.Count - 1]);
            return collectionStringRepresentation.ToString();
        }
    }
}
