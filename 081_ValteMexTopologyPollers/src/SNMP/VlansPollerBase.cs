/*
 * Provides the shared poll and inventory flow for the VLAN pollers. DoPoll stores the settings in
 * PollerSettings, clears the reused list, lets the subclass fill it through DoPollInternal, and
 * then filters and trims the list into a NodeVlansResult. DoInventory reports support by checking
 * that a GET-NEXT on each inventory OID lands inside that OID's subtree. Subclasses supply the
 * OIDs and the filling logic, and they can override the VLAN id rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Common.Models.Enums;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Topology.Pollers.Settings;
using ValteMex.Net.SNMP;

namespace ValteMex.Topology.Pollers.SNMP
{
	public abstract class VlansPollerBase : TopologyPollerBase
	{
		private string pollerType;
		/// <summary>
		/// This list is reused for the life of the instance and is cleared at the start of each
		/// poll.
		/// </summary>
		private readonly List<VlanItem> _vlans;

		protected abstract string[] VlanInventoryOIDs { get; }
		/// <summary>
		/// Runs after PollerSettings is set; implementations append to the list and do not clear
		/// it.
		/// </summary>
		protected abstract void DoPollInternal(List<VlanItem> resultList);

		/// <summary>
		/// Reassigned at the start of each DoPoll; subclasses read CollectAll and InventoryPoll
		/// from it.
		/// </summary>
		protected VlanPollerSettings PollerSettings { get; private set; }

		public override PollerDescription Description
		{
			get { return new PollerDescription { PollerType = pollerType, ResultType = typeof(NodeVlansResult).Name }; }
		}

		// Settings used by Inventory
		protected TopologyInventorySettings InventorySettings { get; set; }


		protected VlansPollerBase(string pollerType)
		{
			// An empty string is rejected the same way as null, with ArgumentNullException.
			if (String.IsNullOrEmpty(pollerType))
				throw new ArgumentNullException("pollerType");
			this.pollerType = pollerType;
			_vlans = new List<VlanItem>();
		}

		protected override PollerResultBase CreateResultInstance()
		{
			return new NodeVlansResult();
		}

		protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
		{
			// With null input the defaults apply: CollectAll is true and InventoryPoll is false.
			PollerSettings = pollerSettings == null
								 ? new VlanPollerSettings()
								 : pollerSettings.ValidatePollerSettings<VlanPollerSettings>();

			// The outcome starts as Fail and becomes Success only if at least one valid VLAN
			// remains.
			var result = new NodeVlansResult
			{
				Outcome = ResultState.Fail
			};
			Globals.MaxReplies = 5;
			_vlans.Clear();
			DoPollInternal(_vlans);

			// Keeps only VLANs that pass IsValidVlanID; when CollectAll is false, only the first
			// of them is kept. For example, ids 1, 1003, 20 with CollectAll false give [1].
			result.Vlans = (from item in _vlans.Where(p => IsValidVlanID(p.VlanID))
							select item)
							.Take(PollerSettings.CollectAll
								  ? _vlans.Count
								  : 1)
							.ToArray();
			if (result.Vlans.Length != 0)
			{
				result.Outcome = ResultState.Success;
			}
			else
			{
				result.Error = new ResultError(4000, "No VLAN IDs were collected from device");
			}
			return result;
		}

		protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
		{
			InventorySettings = inventorySettings.ValidateInventorySettings<TopologyInventorySettings>();
			try
			{
				// Issues one GET-NEXT per inventory OID; the device is supported only if one reply
				// returns per OID and each reply's OID starts with its own OID, in the same order.
				List<COID> resultList = GetNextOids(VlanInventoryOIDs.Select(SnmpHelper.CorrectMissingDotInOID).ToList());
				if ((resultList.Count != VlanInventoryOIDs.Length) ||
					resultList
						.Where((oid, i) => !oid.OID.StartsWith(VlanInventoryOIDs[i]))
						.Any())
				{
					return InventoryPollerResult.NotSupportedResult;
				}
				return InventoryPollerResult.SupportedResult;
			}
			catch (SnmpResponseException ex)
			{
				// Error number 31002 counts as unsupported; every other SNMP error is rethrown.
				if (ex.ErrorNumber == 31002)
				{
					return InventoryPollerResult.NotSupportedResult;
				}
				throw;
			}
		}

		public virtual bool IsValidVlanID(int vlanID)
		{
			// Accepts positive ids except 1002 to 1005, so 1001 and 1006 pass and 1003 fails.
			return ((vlanID > 0) && ((1002 > vlanID) || (vlanID > 1005)));
		}
	}
}
