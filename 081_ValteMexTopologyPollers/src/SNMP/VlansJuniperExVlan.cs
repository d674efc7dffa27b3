/*
 * Collects VLANs from two vendor-specific SNMP tables. An inventory poll without full L2 inventory
 * only walks the VLAN-id column and returns bare active VLANs. Otherwise a first table yields ids
 * and names, and a dictionary records row index to VLAN id. Unless this is an inventory poll, a
 * second table is then joined through that dictionary to set the inactive status and the interface
 * index. The VLAN id range here replaces the base rule.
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
	public class VlansJuniperExVlan : VlansPollerBase
	{
		public const string PollerType = "N.Topology_Vlans.SNMP.JuniperExVlan";

		protected override string[] VlanInventoryOIDs
		{
			get { return new[] { "1.3.6.1.4.1.2636.3.40.1.5.1.5.1.2" }; }
		}

		public VlansJuniperExVlan() : base(PollerType)
		{
		}

		protected override void DoPollInternal(List<VlanItem> resultList)
		{
			// Lightweight path: only one column is walked, and names are left empty.
			if (this.PollerSettings.InventoryPoll && !TopologyPollerBase.FullL2Inventory)
			{
				string pollingMessage = SnmpHelper.CorrectMissingDotInOID("1.3.6.1.4.1.2636.3.40.1.5.1.5.1.5");
				LogPoll(pollingMessage);

				// Filters on the value, not the index, because the value is the VLAN id; the
				// overridden range below applies.
				Func<ValteMex.Net.SNMP.COID, bool> predicate = (oid) => IsValidVlanID((int)oid.NumberValue);
				List<ValteMex.Net.SNMP.COID> vlanInventoryOids = GetSubTree(pollingMessage, predicate);

				resultList.AddRange(from oid in vlanInventoryOids
					select (int) oid.NumberValue
					into vlanIndexOid
					select new VlanItem
					{
						VlanID = vlanIndexOid,
						VlanStatus = VlanStatus.Active,
						VlanName = string.Empty
					});
			}
			else
			{
				// Maps a row's last OID index to its VLAN id so that rows of the second table,
				// which share those indexes, can be matched to VLANs.
				Dictionary<int, int> dictionary = new Dictionary<int, int>();
				string[] strArray = new[]
				{
					"1.3.6.1.4.1.2636.3.40.1.5.1.5.1.2",
					"1.3.6.1.4.1.2636.3.40.1.5.1.5.1.5"
				};
				COID[][] table = GetTable(strArray);
				// Two OIDs are requested, but three columns are required: column 2 holds the VLAN
				// id, column 1 the name, and column 0 only sets the row count. Rows without a
				// column 2 value are skipped.
				if ((table != null) && (table.Length == 3))
				{
					for (int index = 0; index < table[0].Length; index++)
					{
						if (table[2][index] != null)
						{
							resultList.Add(new VlanItem
							{
								VlanID = (int) table[2][index].NumberValue,
								VlanStatus = VlanStatus.Active,
								VlanName = (table[1][index] != null) ? table[1][index].Value : null,
								VlanTag = null,
								VlanIfIndex = null
							});
							dictionary[SnmpHelper.GetIndexFromOid(table[2][index])] = (int) table[2][index].NumberValue;
						}
					}
				}
				// Inventory polls stop here, so their VLANs stay Active and have no interface
				// index.
				if (PollerSettings.InventoryPoll)
				{
					return;
				}
				string[] strArray2 = new[]
				{
					"1.3.6.1.4.1.2636.3.40.1.5.1.6.1.7",
					"1.3.6.1.4.1.2636.3.40.1.5.1.6.1.8"
				};
				COID[][] oidArray2 = GetTable(strArray2);
				// The column layout is the same as above: the key comes from column 0, the status
				// from column 1 and the interface index from column 2.
				if ((oidArray2 != null) && (oidArray2.Length == 3))
				{
					for (int i = 0; i < oidArray2[0].Length; i++)
					{
						int vlanId;
						int key = SnmpHelper.GetIndexFromOid(oidArray2[0][i]);
						if (dictionary.ContainsKey(key))
						{
							vlanId = dictionary[key];
							// Find returns the first VLAN with this id, so if a VLAN id appears
							// twice, only the first entry is updated.
							VlanItem vlanItem = resultList.Find(delegate(VlanItem p)
							{
								return p.VlanID == vlanId;
							});
							if (vlanItem != null)
							{
								// Only the value 2 changes the status; any other value leaves the
								// VLAN Active.
								if ((oidArray2[1][i] != null) && (oidArray2[1][i].NumberValue == 2M))
								{
									vlanItem.VlanStatus = VlanStatus.Inactive;
								}
								if (oidArray2[2][i] != null)
								{
									vlanItem.VlanIfIndex = new int?((int) oidArray2[2][i].NumberValue);
								}
							}
						}
					}
				}

			}
		}

		public override bool IsValidVlanID(int vlanID)
		{
			// Accepts 1 to 4094 and, unlike the base rule, does not exclude 1002 to 1005, so 1003
			// passes here.
			return ((vlanID > 0) && (vlanID < 4095));
		}
	}
}
