/*
 * Runs four sub-inventories in a fixed order, one for address tables and three for routing tables,
 * and lists every poller type they found in one InventoryPollersResult. Each sub-inventory that
 * succeeds adds its poller types. Each one that fails keeps its error, unless the code is 31002 or
 * 0. The combined result fails only when an error was kept and all four results exist with no
 * poller types; otherwise it succeeds, even with an empty list. The public constructor wires the
 * concrete inventories, and the internal one accepts any IInventory implementations.
 */
using System.Collections.Generic;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Pollers.Settings;

namespace ValteMex.Topology.Pollers.SNMP
{
	public class Layer3TopologyInventory : SnmpInventoryBase
	{
		private readonly IInventory layer3Inventory;
		private readonly IInventory layer3IpRouteInventory;
		private readonly IInventory layer3IpForwardInventory;
		private readonly IInventory layer3IpCidrInventory;

		public TopologyInventorySettings InventorySettings { get; set; }

		public Layer3TopologyInventory()
			: this(layer3Inventory: new Layer3SnmpInventory(),
				   layer3IpRouteInventory: new Layer3IpRouteSnmpInventory(),
				   layer3IpForwardInventory: new Layer3IpForwardSnmpInventory(),
				   layer3IpCidrInventory: new Layer3IpCidrSnmpInventory())
		{
		}

		/// <summary>
		/// Stores the four inventories without null checks, so each must be non-null before
		/// DoInventory calls it.
		/// </summary>
		internal Layer3TopologyInventory(IInventory layer3Inventory,
									   IInventory layer3IpRouteInventory,
									   IInventory layer3IpForwardInventory,
									   IInventory layer3IpCidrInventory)
		{
			this.layer3Inventory = layer3Inventory;
			this.layer3IpRouteInventory = layer3IpRouteInventory;
			this.layer3IpForwardInventory = layer3IpForwardInventory;
			this.layer3IpCidrInventory = layer3IpCidrInventory;
		}
		protected override InventoryResultBase CreateResultInstance()
		{
			return new InventoryPollersResult();
		}

		protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
		{
			InventorySettings = SettingsHelper.ValidateInventorySettings<TopologyInventorySettings>(inventorySettings);

			var results = new InventoryPollersResult {Outcome = ResultState.Failed};

			// Holds the last error worth reporting. Each later sub-inventory that fails with a
			// reportable code overwrites the one before it.
			ResultError discoveryError = null;
			var layer3Result = layer3Inventory.DoInventory(Globals, Settings, InventorySettings, Credentials) as InventoryPollersResult;
			
			if (layer3Result != null)
			{
				// Only a successful result adds poller types. A failure with code 31002 or 0, or
				// with no error object, is skipped without a trace.
				if (layer3Result.Outcome == ResultState.Success)
					results.PollerTypes.AddRange(layer3Result.PollerTypes);
				else if (layer3Result.Error != null
					&& layer3Result.Error.ErrorCode != 31002u
					&& layer3Result.Error.ErrorCode != 0u)
					discoveryError = layer3Result.Error;
			}

			var layer3RouteResult = layer3IpRouteInventory.DoInventory(Globals, Settings, InventorySettings, Credentials) as InventoryPollersResult;
			if (layer3RouteResult != null)
			{
				if(layer3RouteResult.Outcome == ResultState.Success)
					results.PollerTypes.AddRange(layer3RouteResult.PollerTypes);
				else if (layer3RouteResult.Error != null
					&& layer3RouteResult.Error.ErrorCode != 31002u
					&& layer3RouteResult.Error.ErrorCode != 0u)
					discoveryError = layer3RouteResult.Error;
			}

			var layer3ForwardRouteResult = layer3IpForwardInventory.DoInventory(Globals, Settings, InventorySettings, Credentials) as InventoryPollersResult;
			if (layer3ForwardRouteResult != null)
			{
				if (layer3ForwardRouteResult.Outcome == ResultState.Success)
					results.PollerTypes.AddRange(layer3ForwardRouteResult.PollerTypes);
				else if (layer3ForwardRouteResult.Error != null
						 && layer3ForwardRouteResult.Error.ErrorCode != 31002u
						 && layer3ForwardRouteResult.Error.ErrorCode != 0u)
					discoveryError = layer3ForwardRouteResult.Error;
			}

			var layer3CidrRouteResult = layer3IpCidrInventory.DoInventory(Globals, Settings, InventorySettings, Credentials) as InventoryPollersResult;
			if (layer3CidrRouteResult != null)
			{
				if (layer3CidrRouteResult.Outcome == ResultState.Success)
					results.PollerTypes.AddRange(layer3CidrRouteResult.PollerTypes);
				else if (layer3CidrRouteResult.Error != null
						 && layer3CidrRouteResult.Error.ErrorCode != 31002u
						 && layer3CidrRouteResult.Error.ErrorCode != 0u)
					discoveryError = layer3CidrRouteResult.Error;
			}

			// fail only when an error occurred and no inventory detected any poller
			if (discoveryError != null
				&& layer3Result != null
				&& layer3Result.PollerTypes.Count == 0
				&& layer3RouteResult != null
				&& layer3RouteResult.PollerTypes.Count == 0
				&& layer3ForwardRouteResult != null
				&& layer3ForwardRouteResult.PollerTypes.Count == 0
				&& layer3CidrRouteResult != null
				&& layer3CidrRouteResult.PollerTypes.Count == 0
				)
			{
				// Example: the route inventory fails with code 5 and the other three succeed with
				// empty lists. All counts are then zero, so this branch returns Failed with that
				// error. If any one result were null, the condition would not hold and the method
				// would report success.
				results.Outcome = ResultState.Failed;
				results.Error = discoveryError;
				return results;
			}

			// Reached when no reportable error was kept, or when at least one result holds a
			// poller type, so Success may carry an empty list.
			results.Outcome = ResultState.Success;
			return results;
		}
	}
}
