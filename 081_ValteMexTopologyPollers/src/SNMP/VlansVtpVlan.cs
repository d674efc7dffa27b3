/*
 * Collects VLANs from one SNMP table. An inventory poll walks only the name column, taking each
 * row's last OID index as its VLAN id. A full poll reads the status, name, tag and interface-index
 * columns in a single table request. Status codes are translated into VlanStatus, and an interface
 * index that is not positive is dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Common.Models.Enums;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Net.SNMP;

namespace ValteMex.Topology.Pollers.SNMP
{
	public class VlansVtpVlan : VlansPollerBase
	{
		public const string PollerType = "N.Topology_Vlans.SNMP.VtpVlan";

		protected override string[] VlanInventoryOIDs
		{
			get { return new[] { "1.3.6.1.4.1.9.9.46.1.3.1" }; }
		}

		public VlansVtpVlan() : base(PollerType)
		{
		}

		protected override void DoPollInternal(List<VlanItem> resultList)
		{
			// The inventory path leaves VlanStatus at its default value.
			if (PollerSettings.InventoryPoll)
			{
				Func<COID, bool> predicate = (s) =>
				{
					return IsValidVlanID(SnmpHelper.GetIndexFromOid(s));
				};

				// if not all then exclude ivalid ones
				if (PollerSettings.CollectAll)
				{
					predicate = null;
				}
				List<COID> vlanIndexOids = GetSubTree(SnmpHelper.CorrectMissingDotInOID("1.3.6.1.4.1.9.9.46.1.3.1.1.4"), predicate);

				resultList.AddRange(
					vlanIndexOids.Select(p => new VlanItem
					{
						VlanID = SnmpHelper.GetIndexFromOid(p),
						VlanName = p.Value
					})
				);
			}
			else
			{
				string[] oids = new[]
				{
					"1.3.6.1.4.1.9.9.46.1.3.1.1.2",
					"1.3.6.1.4.1.9.9.46.1.3.1.1.4",
					"1.3.6.1.4.1.9.9.46.1.3.1.1.6",
					"1.3.6.1.4.1.9.9.46.1.3.1.1.18",
				};
				COID[][] table = GetTable(oids);
				// Column 0's OID supplies the VLAN id as its last arc, and columns 1 to 4 follow
				// the requested OIDs in order.
				if (null != table && 5 == table.Length) // Table needs to have exactly 5 columns to be decent
				{
					for (var index = 0; index < table[0].Length; index++)
					{
						String[] oid = table[0][index].OID.Split('.');
						int vlanId = int.Parse(oid[oid.Length - 1]);
						// The value is parsed from text; a comparison with null is false, so both
						// a missing value and 0 or less end up as a null VlanIfIndex.
						int? ifIndex = (null != table[4][index]) ? int.Parse(table[4][index].Value) : null;
						var resultItem = new VlanItem
						{
							VlanID = vlanId,
							VlanStatus = (null != table[1][index]) ? TranslateCiscoVlanState((int)table[1][index].NumberValue) : default(VlanStatus),
							VlanName = (null != table[2][index]) ? table[2][index].Value : null,
							VlanTag = (null != table[3][index]) ? table[3][index].Value : null,
							VlanIfIndex = (ifIndex > 0) ? ifIndex : null
						};
						resultList.Add(resultItem);
					}
				}
			}
		}

		/// <summary>
		/// Maps 1 to Active, 2 to Unsupported and 3 or 4 to Disconnected; any other code becomes
		/// the enum's zero value.
		/// </summary>
		private static VlanStatus TranslateCiscoVlanState(int ciscoStatus)
		{
			switch (ciscoStatus)
			{
				case 1:
					return VlanStatus.Active;
				case 2:
					return VlanStatus.Unsupported;
				case 3:
				case 4:
					return VlanStatus.Disconnected;
				default:
					return 0;
			}
		}
	}
}
