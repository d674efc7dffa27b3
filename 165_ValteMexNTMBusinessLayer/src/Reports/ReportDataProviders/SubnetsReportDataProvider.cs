/*
 * Lists every discovered node that has an IP address, together with the IP records known for that
 * node. FormIpsCollections groups all stored IP records by node id. FillTable then walks the
 * nodes. A node with no IP is skipped. A node with no records matching its own IP gets a single
 * row. Otherwise the node gets one row per record, with interface index and CIDR where known.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.NTM.BusinessLayer.Reports.Contracts;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Strings;

namespace ValteMex.NTM.BusinessLayer.Reports.ReportDataProviders
{
    public class SubnetsReportDataProvider : ReportDataProviderBase
    {
        private readonly IDiscoveredNodesDataAccessor nodesAccessor;
        private readonly IIpAddressesDataAccessor ipAddressesAccessor;

        public SubnetsReportDataProvider(DataAccessorsFactoryBase factory)
        {
            nodesAccessor = factory.GetDataAccessor<IDiscoveredNodesDataAccessor>();
            ipAddressesAccessor = factory.GetDataAccessor<IIpAddressesDataAccessor>();
        }

        public override Dictionary<string, Tuple<string, Type>> ProvideReportProperties()
        {
            return new Dictionary<string, Tuple<string, Type>>()
            {
                { "Node Id", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_22, typeof(int)) },
                { "IP Address", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_26, typeof(string)) },
                { "Hostname", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_31, typeof(string)) },
                { "Interface Index", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_83, typeof(int)) },
                { "Subnet CIDR", new Tuple<string, Type>(Resources.LSLIBCODE_VB0_84, typeof(string)) },
            };
        }

        protected override void FillTable(DataTable dataTable)
        {
            var allIps = FormIpsCollections();
            var nodes = nodesAccessor.GetAllNodes();

            foreach (var node in nodes)
            {
                // Falls back to the single-row path when the node has no IP, has no records, or
                // none of its records equals its primary IP as text. Only in the last two cases is
                // a row written.
                if (node.IPAddress == null || !allIps.ContainsKey(node.NodeID) || allIps[node.NodeID].All(ip => !ip.IPAddress.Equals(node.IPAddress.ToString())))
                {
                    if (node.IPAddress != null)
                    {
                        // Interface Index and Subnet CIDR are left unset here, because there is no
                        // matching record to take them from.
                        var row = dataTable.NewRow();
                        row["Node Id"] = node.NodeID;
                        row["IP Address"] = node.IPAddress;
                        row["Hostname"] = node.HostName;
                        dataTable.Rows.Add(row);
                    }

                    continue;
                }

                foreach (var ip in allIps[node.NodeID])
                {
                    var row = dataTable.NewRow();
                    row["Node Id"] = node.NodeID;
                    row["IP Address"] = ip.IPAddress;
                    row["Hostname"] = node.HostName;
                    row["Interface Index"] = ip.InterfaceIndex ?? (object)DBNull.Value;
                    // Uses the record's own IP address before the slash, followed by the prefix
                    // length derived from its mask. An empty mask yields DBNull.
                    row["Subnet CIDR"] = string.IsNullOrEmpty(ip.SubnetMask)
                        ? DBNull.Value
                        : $"{ip.IPAddress}/{SubnetHelper.SubnetToCIDR(ip.SubnetMask)}";

                    dataTable.Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// Groups records by NodeId, keeping the order FetchAll returned them in. Nodes with no
        /// records are simply absent from the result.
        /// </summary>
        private Dictionary<int, List<NodeIPAddress>> FormIpsCollections()
        {
            var resultIps = new Dictionary<int, List<NodeIPAddress>>();
            var ipAddresses = ipAddressesAccessor.FetchAll();

            foreach (var ip in ipAddresses)
            {
                if (!resultIps.ContainsKey(ip.NodeId))
                {
                    resultIps.Add(ip.NodeId, new List<NodeIPAddress>());
                }

                resultIps[ip.NodeId].Add(ip);
            }

            return resultIps;
        }
    }
}
