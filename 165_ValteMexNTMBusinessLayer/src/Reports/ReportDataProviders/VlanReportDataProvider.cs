/*
 * Builds a VLAN report with one row per port mapped to a VLAN on a node. FillTable first loads all
 * VLAN entries, plus port-map entries and nodes, both fetched with a join on NodeVlansMap. It then
 * walks every VLAN item in ascending VLAN id order, keeping only NtmVlanItem instances whose node
 * is in the loaded node list. For each port-map entry of that node and VLAN it writes a row. Each
 * row gets an interface name from a per-row lookup and a VLAN IP address from the node's
 * addresses, which are fetched once per VLAN item and searched by GetVlanIpAddress.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.NTM.BusinessLayer.Reports.Contracts;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Strings;

namespace ValteMex.NTM.BusinessLayer.Reports.ReportDataProviders
{
    internal class VlanReportDataProvider : ReportDataProviderBase
	{
		private readonly IDiscoveredNodesDataAccessor nodesAccessor;

		private readonly IDiscoveredInterfacesDataAccessor ifsAccessor;

		private readonly IPortToInterfaceMapDataAccessor portMapAccessor;

		private readonly IVlanDataAccessor vlanAccessor;

        /// <summary>
        /// Supplies the node IP addresses that GetVlanIpAddress searches for the VLAN's own
        /// interface address.
        /// </summary>
        private readonly IIpAddressesDataAccessor _ipAddressesDataAccessor;

		public VlanReportDataProvider(DataAccessorsFactoryBase factory)
		{
			this.nodesAccessor = factory.GetDataAccessor<IDiscoveredNodesDataAccessor>();
			this.ifsAccessor = factory.GetDataAccessor<IDiscoveredInterfacesDataAccessor>();
			this.portMapAccessor = factory.GetDataAccessor<IPortToInterfaceMapDataAccessor>();
			this.vlanAccessor = factory.GetDataAccessor<IVlanDataAccessor>();
            _ipAddressesDataAccessor = factory.GetDataAccessor<IIpAddressesDataAccessor>();
		}

		public override Dictionary<string, Tuple<string, Type>> ProvideReportProperties()
		{
            return new Dictionary<string, Tuple<string, Type>>
			{
                {"Node Id", new Tuple<string, Type>(global::ValteMex.NTM.Strings.Resources.LSLIBCODE_VB0_22, typeof(int))},
                {"VLAN Id", new Tuple<string, Type>(global::ValteMex.NTM.Strings.Resources.LSLIBCODE_VB0_54, typeof(int))},
                {"VLAN Name", new Tuple<string, Type>(global::ValteMex.NTM.Strings.Resources.LSLIBCODE_MG0_10, typeof(string))},
                {"Node Name", new Tuple<string, Type>(global::ValteMex.NTM.Strings.Resources.LSLIBCODE_VB0_63, typeof(string))},
                {"System Name", new Tuple<string, Type>(global::ValteMex.NTM.Strings.Resources.LSLIBCODE_MG0_3, typeof(string))},
                {"IP Address", new Tuple<string, Type>(global::ValteMex.NTM.Strings.Resources.LSLIBCODE_VB0_26, typeof(string))},
                {"Interface Name", new Tuple<string, Type>(global::ValteMex.NTM.Strings.Resources.LSLIBCODE_VB0_77, typeof(string))},
                {"Interface Index", new Tuple<string, Type>(global::ValteMex.NTM.Strings.Resources.LSLIBCODE_VB0_78, typeof(int))},
                {"Ports", new Tuple<string, Type>(global::ValteMex.NTM.Strings.Resources.LSLIBCODE_MG0_12, typeof(string))},
                {"VLAN Status", new Tuple<string, Type>(global::ValteMex.NTM.Strings.Resources.LSLIBCODE_MG0_11, typeof(string))},
                {"VLAN Ip Address", new Tuple<string, Type>(global::ValteMex.NTM.Strings.Resources.LSGUICODE_MyD_01, typeof(string))}
            };
		}

	    /// <summary>
	    /// Returns the address of the first entry that has the same node id and an interface index
	    /// equal to the VLAN's VlanIfIndex, or an empty string when none matches. For example, with
	    /// VlanIfIndex 5 and addresses on interfaces 3 and 5, the address on interface 5 is
	    /// returned.
	    /// </summary>
	    private string GetVlanIpAddress(int nodeId, ValteMex.Topology.Pollers.Results.VlanItem vlanItem, List<Data.Models.Topology.NodeIPAddress> nodeIpAddresses)
	    {
	        var result = nodeIpAddresses.FirstOrDefault(interfaceAddress => interfaceAddress.NodeId == nodeId && interfaceAddress.InterfaceIndex == vlanItem.VlanIfIndex);
	        return result != null ? result.IPAddress : string.Empty;
	    }

		protected override void FillTable(DataTable dataTable)
		{
			var entries = this.vlanAccessor.GetAllVlanEntries();
			// The join clause refers to the table by the same alias passed as the first argument,
			// so the two "pmtbl" values must stay equal. The clause links NodeVlansMap on the
			// aliased table's NodeId.
			var allByNodeIdsUsingJoin = this.portMapAccessor.FetchAllByNodeIdsUsingJoin("pmtbl", string.Format("NodeVlansMap nvlm ON nvlm.NodeID = {0}.NodeId", "pmtbl"));
			// Same aliasing rule as the port-map query, here with "ndtbl" for the node table.
			var nodesByIdUsingJoinClause = this.nodesAccessor.GetNodesByIdUsingJoinClause("ndtbl", string.Format("NodeVlansMap nvlm ON nvlm.NodeID = {0}.NodeId", "ndtbl"));
			// Flattens the VLAN items from every entry into one sequence sorted by VLAN id, so
			// rows for the same VLAN id across nodes come out together.
			foreach (var vlan in entries.SelectMany(i => i.Vlans).OrderBy(i => i.VlanID))
			{
                // Only NtmVlanItem carries the NodeId needed to find the node; other item types
                // are skipped.
                var ntmItem = vlan as NtmVlanItem;
                if (ntmItem == null)
                {
                    continue;
                }
                // Searches the preloaded node list rather than querying again; a VLAN whose node
                // is missing from that list produces no rows.
                var discoveredNodeEntry = nodesByIdUsingJoinClause.FirstOrDefault((i) => i.NodeID == ntmItem.NodeId);
                if (discoveredNodeEntry == null)
                {
                    continue;
                }
                var nodeArray = new[] { discoveredNodeEntry.NodeID };
                // Queried once per VLAN item, so a node with several VLANs has its addresses
                // fetched once for each of them.
                var nodeIpAddresses = _ipAddressesDataAccessor.FetchAllByNodeIds(nodeArray);
			    // Rows come only from port-map entries matching both this node and this VLAN id; a
			    // VLAN with no mapped ports produces no row.
			    foreach (var portInterfaceMapEntry in allByNodeIdsUsingJoin.Where((p) => p.NodeId == discoveredNodeEntry.NodeID && p.VlanID == ntmItem.VlanID))
			    {
			        var dataRow = dataTable.NewRow();
			        dataRow["Node Id"] = discoveredNodeEntry.NodeID;
			        dataRow["VLAN Id"] = ntmItem.VlanID;
			        dataRow["VLAN Name"] = ntmItem.VlanName;
			        dataRow["Node Name"] = discoveredNodeEntry.DisplayName;
			        dataRow["System Name"] = discoveredNodeEntry.SysName;
			        dataRow["IP Address"] = discoveredNodeEntry.IPAddress;
			        // Written with ToString rather than a localized resource lookup.
			        dataRow["VLAN Status"] = ntmItem.VlanStatus.ToString();
			        dataRow["Ports"] = portInterfaceMapEntry.PortID;
			        dataRow["Interface Index"] = portInterfaceMapEntry.IfIndex;
			        // One accessor call per row, keyed by the node and the port's interface index;
			        // a missing interface leaves the name empty.
			        var storedDiscoveredInterface = this.ifsAccessor.GetSpecificChildInterfaceForNode(discoveredNodeEntry.NodeID, portInterfaceMapEntry.IfIndex);
			        dataRow["Interface Name"] = storedDiscoveredInterface == null ? string.Empty : storedDiscoveredInterface.InterfaceName;
			        // The VLAN IP address is the address on the VLAN's own interface index, not on
			        // the port's IfIndex written above.
			        dataRow["VLAN Ip Address"] = GetVlanIpAddress(discoveredNodeEntry.NodeID, ntmItem, nodeIpAddresses);
			        dataTable.Rows.Add(dataRow);
			    }
			}
		}
	}
}
