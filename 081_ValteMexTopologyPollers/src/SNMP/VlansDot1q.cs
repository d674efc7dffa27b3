/*
 * Collects VLANs by walking two SNMP subtrees, one that yields VLAN ids and one that yields names,
 * and joining them on the last OID index. When CollectAll is false, both walks are filtered: index
 * rows must carry a valid VLAN id, and name rows must match a kept index row. VlanInventoryOIDs
 * lists the same two columns, and the base class probes them to decide whether the device supports
 * this poller.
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
	public class VlansDot1q : VlansPollerBase
	{
		public const string PollerType = "N.Topology_Vlans.SNMP.Dot1q";

		protected override string[] VlanInventoryOIDs
		{
			get { return new[] { "1.3.6.1.2.1.17.7.1.4.2.1.3", "1.3.6.1.2.1.17.7.1.4.3.1.1" }; }
		}

		public VlansDot1q() : base(PollerType)
		{
		}

		protected override void DoPollInternal(List<VlanItem> resultList)
		{
			string snmpOidPrefix = SnmpHelper.CorrectMissingDotInOID("1.3.6.1.2.1.17.7.1.4.2.1.3");
			LogPoll(snmpOidPrefix);

			// A null predicate lets GetSubTree return every row; otherwise a row is kept if either
			// its value or its last OID index is a valid VLAN id.
			Func<COID, bool> predicate = null;
			if (!PollerSettings.CollectAll)
			{
				predicate = (oid) => IsValidVlanID(int.Parse(oid.Value)) || IsValidVlanID(SnmpHelper.GetIndexFromOid(oid));
			}

			List<COID> vlanIndexOids = GetSubTree(snmpOidPrefix, predicate);

			snmpOidPrefix = SnmpHelper.CorrectMissingDotInOID("1.3.6.1.2.1.17.7.1.4.3.1.1");
			LogPoll(snmpOidPrefix);

			// Captures vlanIndexOids, so the name walk must run after the index walk has finished.
			predicate = PollerSettings.CollectAll ? null : ((COID oid) => vlanIndexOids.Exists((o =>
				SnmpHelper.GetIndexFromOid(o) == SnmpHelper.GetIndexFromOid(oid))));
			List<COID> vlanNameOids = GetSubTree(snmpOidPrefix, predicate);

			IEnumerable<KeyValuePair<int, int>> keyValuePairs;
			// If any index exceeds 4095, the index cannot be the VLAN id, so rows are grouped by
			// value: each value becomes the VLAN id, and the index of the group's first element
			// after ordering becomes the key for the name lookup. Otherwise each distinct index
			// serves as both, so indexes 1, 10, 10 give the pairs (1,1) and (10,10).
			if (vlanIndexOids.Any(oid => SnmpHelper.GetIndexFromOid(oid) > 4095))
			{
				keyValuePairs = vlanIndexOids.GroupBy(item => item.NumberValue)
				.Select(g => new KeyValuePair<int, int>((int) g.Key,
						SnmpHelper.GetIndexFromOid(g.OrderBy(i => i).First())));
			}
			else
			{
				keyValuePairs =
					vlanIndexOids.Select(SnmpHelper.GetIndexFromOid).Distinct()
						.Select(index => new KeyValuePair<int, int>(index, index));
			}

			// ToDictionary throws ArgumentException if two name rows share the same last index.
			Dictionary<int, string> names = vlanNameOids.ToDictionary(SnmpHelper.GetIndexFromOid, p => p.Value);

			foreach (KeyValuePair<int, int> vlanItem in keyValuePairs)
			{
				VlanItem item = new VlanItem { VlanID = vlanItem.Key, VlanStatus = VlanStatus.Active };

				int index = vlanItem.Value;
				// A VLAN with no matching name row keeps VlanName unset.
				if (names.ContainsKey(index))
				{
					item.VlanName = names[index];
				}
				resultList.Add(item);
			}
		}
	}
}
