/*
 * Builds a spanning-tree switch-port report. ProvideReportProperties declares each column key with
 * a localized caption and a type. FillTable reads every stored STP entry, keeps those whose node
 * has the Switch or Router role, and writes one row per port item. VLAN and interface details come
 * from the node's port-to-interface map; when no map entry or interface is found, those cells fall
 * back to zero or an empty string.
 */
using ValteMex.NTM.BusinessLayer.Reports.Contracts;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Strings;
using System;
using System.Collections.Generic;
using System.Data;

namespace ValteMex.NTM.BusinessLayer.Reports.ReportDataProviders
{
	internal class SwitchPortsReportDataProvider : ReportDataProviderBase
	{
		private readonly IStpDataAccessor stpAccessor;

		private readonly IDiscoveredNodesDataAccessor nodesAccessor;

		private readonly IPortToInterfaceMapDataAccessor portToInterfaceAccessor;

		private readonly IDiscoveredInterfacesDataAccessor interfaceAccessor;

		public SwitchPortsReportDataProvider(DataAccessorsFactoryBase factory)
		{
			this.stpAccessor = factory.GetDataAccessor<IStpDataAccessor>();
			this.nodesAccessor = factory.GetDataAccessor<IDiscoveredNodesDataAccessor>();
			this.portToInterfaceAccessor = factory.GetDataAccessor<IPortToInterfaceMapDataAccessor>();
			this.interfaceAccessor = factory.GetDataAccessor<IDiscoveredInterfacesDataAccessor>();
		}

		/// <summary>
		/// The keys must match the column names written in FillTable; each value pairs a localized
		/// caption with the column's data type.
		/// </summary>
		public override Dictionary<string, Tuple<string, Type>> ProvideReportProperties()
		{
			return new Dictionary<string, Tuple<string, Type>>
			{
				{"Node Id", new Tuple<string, Type>(global::ValteMex.NTM.Strings.Resources.LSLIBCODE_VB0_22, typeof(int))},
				{"IP Address", new Tuple<string, Type>(global::ValteMex.NTM.Strings.Resources.LSLIBCODE_VB0_26, typeof(string))},
				{"Hostname", new Tuple<string, Type>(global::ValteMex.NTM.Strings.Resources.LSLIBCODE_VB0_31, typeof(string))},
				{"Port", new Tuple<string, Type>(global::ValteMex.NTM.Strings.Resources.LSLIBCODE_VB0_88, typeof(int))},
				{"Spanning Tree Enabled", new Tuple<string, Type>(global::ValteMex.NTM.Strings.Resources.LSLIBCODE_VB0_74, typeof(string))},
				{"Spanning Tree State", new Tuple<string, Type>(global::ValteMex.NTM.Strings.Resources.LSLIBCODE_VB0_75, typeof(string))},
				{"VLAN Id", new Tuple<string, Type>(global::ValteMex.NTM.Strings.Resources.LSLIBCODE_VB0_54, typeof(int))},
				{"Interface Name", new Tuple<string, Type>(global::ValteMex.NTM.Strings.Resources.LSLIBCODE_VB0_77, typeof(string))},
				{"Interface Index", new Tuple<string, Type>(global::ValteMex.NTM.Strings.Resources.LSLIBCODE_VB0_78, typeof(string))}
			};
		}

		protected override void FillTable(DataTable data)
		{
			foreach (var stpEntry in this.stpAccessor.GetAllStroredStpEntries())
			{
				var node = this.nodesAccessor.GetNodeById(stpEntry.NodeID);
				// An STP entry whose node has neither role adds no rows at all.
				if (node.Roles.Contains(Common.Enums.NodeRole.Switch) || node.Roles.Contains(Common.Enums.NodeRole.Router))
				{
					// Fetched once per STP entry and reused for each of its port items.
					var portMap = this.portToInterfaceAccessor.FetchAllByNodeIds(new[]
					{
						node.NodeID
					});
					foreach (var portItem in stpEntry.PortItems)
					{
						var newRow = data.NewRow();
						newRow["Node Id"] = node.NodeID;
						newRow["IP Address"] = node.IPAddress;
						newRow["Hostname"] = node.HostName;
						newRow["Port"] = portItem.Port;
						newRow["Spanning Tree Enabled"] = portItem.PortEnable;
						// The numeric port state is cast to the PortState enum and shown as
						// localized text looked up through the resource manager.
						newRow["Spanning Tree State"] = Common.Helpers.I18nHelper.GetEnumText((Common.Enums.PortState)portItem.PortState, Resources.ResourceManager);
						// Picks the first map entry whose PortID equals the STP port number. When
						// it is null, no interface lookup is made and the interface cells get
						// their defaults.
						var portInterfaceMapEntry = global::System.Linq.Enumerable.FirstOrDefault<NTM.Data.Models.Topology.PortInterfaceMapEntry>(portMap, (p) => p.PortID == portItem.Port);
						Data.Models.Discovery.StoredDiscoveredInterface storedDiscoveredInterface = null;
						if (portInterfaceMapEntry != null)
						{
							storedDiscoveredInterface = this.interfaceAccessor.GetSpecificChildInterfaceForNode(node.NodeID, portInterfaceMapEntry.IfIndex);
						}
						// VLAN 0 is written both when the port has no map entry and when the
						// entry's VlanID is null; for example, an entry with VlanID null gives 0.
						newRow["VLAN Id"] = ((portInterfaceMapEntry == null) ? 0 : (portInterfaceMapEntry.VlanID ?? 0));
						newRow["Interface Name"] = ((storedDiscoveredInterface == null) ? string.Empty : storedDiscoveredInterface.InterfaceName);
						newRow["Interface Index"] = ((storedDiscoveredInterface == null) ? 0 : storedDiscoveredInterface.InterfaceIndex);
						data.Rows.Add(newRow);
					}
				}
			}
		}
	}
}
