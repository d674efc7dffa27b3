/*
 * Runs up to four layer 3 sub-pollers, each created by name through PollerFactory from the
 * validated settings, and gathers their output into one Layer3TopologyResults. The address-table
 * result is stored on its own. The route, forward and CIDR results are merged into a single route
 * result whose RoutingData arrays are joined. Each step that yields a result overwrites Outcome
 * and Error, so the last such step decides them. Inventory reports support only when
 * Layer3TopologyInventory succeeds with at least one poller type.
 */
using System.Linq;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Topology.Pollers.Settings;

namespace ValteMex.Topology.Pollers.SNMP
{
	public class Layer3Topology : TopologyPollerBase
	{
		public const string PollerType = "N.Topology.SNMP.Layer3Wrapper";

		public override PollerDescription Description => new PollerDescription {PollerType = PollerType, ResultType = typeof(Layer3TopologyResults).Name};

		protected Layer3TopologyPollerSettings PollerSettings { get; set; }

		protected TopologyInventorySettings InventorySettings { get; set; }

		protected override PollerResultBase CreateResultInstance()
		{
			return new Layer3TopologyResults();
		}

		protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
		{
			PollerSettings = SettingsHelper.ValidatePollerSettings<Layer3TopologyPollerSettings>(pollerSettings);

			// Starts as Failed. If every poller type name is empty, or no sub-poller returns the
			// expected type, the caller gets a failure with no error set.
			var layer3Results = new Layer3TopologyResults {Outcome = ResultState.Failed};

			// for IpNetToPhysicalLayer3 and IpNetToMediaLayer3 poller
			if (!string.IsNullOrEmpty(PollerSettings.Layer3PollerType))
			{
				var layer3Poller = PollerFactory.GetInstance().CreatePoller(PollerSettings.Layer3PollerType);
				// The as cast gives null when the sub-poller returns another result type. In that
				// case Layer3Result stays null and the outcome is not touched.
				layer3Results.Layer3Result = layer3Poller.DoPoll(Globals, Settings, null, Credentials) as NodeLayer3Result;

				if (layer3Results.Layer3Result != null)
				{
					layer3Results.Outcome = layer3Results.Layer3Result.Outcome;
					layer3Results.Error = layer3Results.Layer3Result.Error;
				}
			}

			// for IpRouteLayer3 poller
			if (!string.IsNullOrEmpty(PollerSettings.Layer3IpRoutePollerType))
			{
				var layer3RoutePoller = PollerFactory.GetInstance().CreatePoller(PollerSettings.Layer3IpRoutePollerType);
				layer3Results.Layer3RouteResult = layer3RoutePoller.DoPoll(Globals, Settings, null, Credentials) as RouterPollerResult;

				if (layer3Results.Layer3RouteResult != null)
				{
					layer3Results.Outcome = layer3Results.Layer3RouteResult.Outcome;
					layer3Results.Error = layer3Results.Layer3RouteResult.Error;
				}
			}

			// for IpForwardLayer3 poller
			if (!string.IsNullOrEmpty(PollerSettings.Layer3IpForwardPollerType))
			{
				var layer3ForwardPoller = PollerFactory.GetInstance().CreatePoller(PollerSettings.Layer3IpForwardPollerType);
				var layer3ForwardResult = layer3ForwardPoller.DoPoll(Globals, Settings, null, Credentials) as RouterPollerResult;

				if (layer3ForwardResult != null)
				{
					// The first route-like result found is adopted as is. Later steps merge into
					// that same object, so the adopted forward result is itself changed by the
					// CIDR step.
					if (layer3Results.Layer3RouteResult == null)
					{
						layer3Results.Layer3RouteResult = layer3ForwardResult;
					}
					else
					{
						// When both sides have rows they are appended with the existing rows
						// first, so 3 route rows plus 2 forward rows give 5. When only the forward
						// side has rows, they replace the empty or null array. Otherwise the
						// existing data stays.
						if (layer3ForwardResult.RoutingData != null &&
							layer3Results.Layer3RouteResult.RoutingData != null &&
							layer3Results.Layer3RouteResult.RoutingData.Length > 0 &&
							layer3ForwardResult.RoutingData.Length > 0)
						{
							layer3Results.Layer3RouteResult.RoutingData =
								layer3Results.Layer3RouteResult.RoutingData.Concat(layer3ForwardResult.RoutingData).ToArray();
						}
						else
						{
							if (layer3ForwardResult.RoutingData != null && layer3ForwardResult.RoutingData.Length > 0)
								layer3Results.Layer3RouteResult.RoutingData = layer3ForwardResult.RoutingData;
						}
					}
					// Outcome and Error come from the kept route result, not from the forward
					// result just polled. After a merge, the forward poller's own outcome is not
					// reported.
					layer3Results.Outcome = layer3Results.Layer3RouteResult.Outcome;
					layer3Results.Error = layer3Results.Layer3RouteResult.Error;
				}
			}

			// for IpCidrLayer3 poller
			if (!string.IsNullOrEmpty(PollerSettings.Layer3IpCidrPollerType))
			{
				var layer3CidrRoutePoller = PollerFactory.GetInstance().CreatePoller(PollerSettings.Layer3IpCidrPollerType);
				var layer3CidrResult = layer3CidrRoutePoller.DoPoll(Globals, Settings, null, Credentials) as RouterPollerResult;

				if (layer3CidrResult != null)
				{
					// Uses the same adopt-or-merge rule as the forward step, so CIDR rows end up
					// after any route and forward rows.
					if (layer3Results.Layer3RouteResult == null)
					{
						layer3Results.Layer3RouteResult = layer3CidrResult;
					}
					else
					{
						if (layer3CidrResult.RoutingData != null &&
							layer3Results.Layer3RouteResult.RoutingData != null &&
							layer3Results.Layer3RouteResult.RoutingData.Length > 0 &&
							layer3CidrResult.RoutingData.Length > 0)
						{
							layer3Results.Layer3RouteResult.RoutingData =
								layer3Results.Layer3RouteResult.RoutingData.Concat(layer3CidrResult.RoutingData).ToArray();
						}
						else
						{
							if (layer3CidrResult.RoutingData != null && layer3CidrResult.RoutingData.Length > 0)
								layer3Results.Layer3RouteResult.RoutingData = layer3CidrResult.RoutingData;
						}
					}
					layer3Results.Outcome = layer3Results.Layer3RouteResult.Outcome;
					layer3Results.Error = layer3Results.Layer3RouteResult.Error;
				}
			}

			return layer3Results;
		}

		protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
		{
			InventorySettings = SettingsHelper.ValidateInventorySettings<TopologyInventorySettings>(inventorySettings);

			// Stays unsupported and Failed when the nested inventory returns something other than
			// an InventoryPollersResult.
			var result = new InventoryPollerResult {IsSupported = false, Outcome = ResultState.Failed};

			var layer3Inventory = new Layer3TopologyInventory();
			var inventoryResult = layer3Inventory.DoInventory(Globals, Settings, InventorySettings, Credentials) as InventoryPollersResult;
			if (inventoryResult != null)
			{
				result.Outcome = inventoryResult.Outcome;
				// A successful nested inventory with an empty PollerTypes list still counts as
				// unsupported. This happens, for example, when every sub-inventory failed with an
				// ignored error code.
				result.IsSupported = inventoryResult.Outcome == ResultState.Success && inventoryResult.PollerTypes.Count > 0;
				result.Error = inventoryResult.Error;
			}

			return result;
		}
	}
}
