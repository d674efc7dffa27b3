/*
 * Inventory step that runs NtmCompositeRoutingInventory, built from string pairs given at
 * construction, against an endpoint's own IP address. It appends the resulting poller types to the
 * endpoint's DiscoveredNodePollers feature, creating it when absent. ShouldExecute limits it to
 * endpoints with an SNMP context. Exceptions in the poll are logged and recorded as a Failed
 * outcome. Unlike the ports and VLAN steps, the result is used without a null check. A result that
 * is not an NtmRouterInventoryResult therefore throws inside the try block and is reported as
 * Failed.
 */
using ValteMex.Logging;
using ValteMex.NTM.Pollers.Roles.Router;
using ValteMex.Orion.Core.DiscoveryPlugin.Features;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.Enums;
using ValteMex.Orion.Discovery.Contract.Inventory;
using ValteMex.Orion.Discovery.Contract.Protocols;
using ValteMex.Orion.Pollers.Framework;
using System;
using System.Collections.Generic;

namespace ValteMex.NTM.Discovery.PluginAdapters
{
    public class NtmRouterInventoryStep : InventoryStep
    {
        #region Log

        private static readonly Log Log = new Log();

        #endregion

        /// <summary>
        /// The list is held by reference and handed to a new composite inventory on every Execute.
        /// </summary>
        private List<Tuple<string, string>> inventoryPairs;

        /// <summary>
        /// A null or empty list throws ArgumentException, whose message is the parameter name.
        /// </summary>
        public NtmRouterInventoryStep(List<Tuple<string, string>> inventoryPairs)
        {
            if (inventoryPairs == null || inventoryPairs.Count == 0)
            {
                throw new ArgumentException(nameof(inventoryPairs));
            }
            this.inventoryPairs = inventoryPairs;
        }

        protected override void Execute(ActivityContext activityContext, DiscoveredEndpoint endpoint)
        {
            if (activityContext == null)
            {
                throw new ArgumentNullException(nameof(activityContext));
            }

            if (endpoint == null)
            {
                throw new ArgumentNullException(nameof(endpoint));
            }

            Log.DebugFormat("Checking NTMrouter inventory on {0}", endpoint.IPAddress);

            var context = endpoint.GetFirstProtocolOfType<DiscoveredSnmpContext>();

            try
            {
                // A new composite inventory is built for each endpoint from the same pairs.
                var NtmrouterInventory = new NtmCompositeRoutingInventory(inventoryPairs);
                // No inventory settings are passed; the poll relies on the SNMP context's
                // settings, aimed at this endpoint's IP address.
                var result = NtmrouterInventory.DoInventory(
                    context.GlobalSettings,
                    context.Settings.CloneWithDifferentIp(endpoint.IPAddress),
                    null,
                    context.Credentials) as NtmRouterInventoryResult;

                var nodePollersFeature = endpoint.GetFirstFeatureOfType<DiscoveredNodePollers>();

                if (nodePollersFeature == null)
                {
                    nodePollersFeature = new DiscoveredNodePollers();
                    endpoint.Features.Add(nodePollersFeature);
                }

                // Poller types are added to whatever this feature already holds, including types
                // from other steps.
                nodePollersFeature.PollerTypes.AddRange(result.PollerTypes);

                endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.Success));
            }

            catch (Exception exception)
            {
                // The full exception goes to the log, and only its message goes into the Failed
                // result.
                Log.ErrorFormat("Device {0} - error during discovery: {1}", endpoint.IPAddress.ToString(), exception);
                endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.Failed, exception.Message));
            }
        }

        /// <summary>
        /// The step targets the endpoint itself.
        /// </summary>
        protected override DiscoveredElement GetTargetElement(DiscoveredEndpoint endpoint)
        {
            return endpoint;
        }

        //Step will be added when endpoint does have snmp feature
        public override bool ShouldExecute(DiscoveredEndpoint endpoint)
        {
            // True only when the endpoint has an SNMP context, which Execute relies on.
            var snmpContext = endpoint.GetFirstProtocolOfType<DiscoveredSnmpContext>();
            return snmpContext != null;
        }
    }
}
