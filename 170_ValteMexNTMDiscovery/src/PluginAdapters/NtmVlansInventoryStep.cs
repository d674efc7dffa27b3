/*
 * Inventory step that runs NtmVlanSnmpInventory with default SnmpInventorySettings against an
 * endpoint's own IP address. It appends any poller types it reports to the endpoint's
 * DiscoveredNodePollers feature, which the ports and router steps also fill. ShouldExecute limits
 * the step to endpoints with an SNMP context. Exceptions during the poll are caught, logged and
 * turned into a Failed result.
 */
using ValteMex.Logging;
using ValteMex.NTM.Pollers.Topology.SNMP;
using ValteMex.Orion.Core.DiscoveryPlugin.Features;
using ValteMex.Orion.Core.Pollers;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.Enums;
using ValteMex.Orion.Discovery.Contract.Inventory;
using ValteMex.Orion.Discovery.Contract.Protocols;
using ValteMex.Orion.Pollers.Framework;
using System;

namespace ValteMex.NTM.Discovery.PluginAdapters
{
    public class NtmVlansInventoryStep : InventoryStep
    {
        #region Log
        private static readonly Log Log = new Log();
        #endregion

        /// <summary>
        /// The step targets the endpoint itself.
        /// </summary>
        protected override DiscoveredElement GetTargetElement(DiscoveredEndpoint endpoint)
        {
            return endpoint;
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

            Log.DebugFormat("Checking NTM VLAN inventory on {0}", endpoint.IPAddress);

            // The context is first used inside the try block, so a missing SNMP context surfaces
            // as a Failed result.
            var context = endpoint.GetFirstProtocolOfType<DiscoveredSnmpContext>();
            var settings = new SnmpInventorySettings();

            try
            {
                var ntmVlanSnmpInventory = new NtmVlanSnmpInventory();
                // CloneWithDifferentIp aims the SNMP settings at this endpoint's IP address. A
                // non-InventoryPollersResult return becomes null.
                var result = ntmVlanSnmpInventory.DoInventory(
                    context.GlobalSettings,
                    context.Settings.CloneWithDifferentIp(endpoint.IPAddress),
                    settings,
                    context.Credentials) as InventoryPollersResult;

                // The feature is created before the null check, so a null result still leaves an
                // empty feature and a Success outcome.
                var nodePollersFeature = endpoint.GetFirstFeatureOfType<DiscoveredNodePollers>();

                if (nodePollersFeature == null)
                {
                    nodePollersFeature = new DiscoveredNodePollers();
                    endpoint.Features.Add(nodePollersFeature);
                }

                if (result != null)
                {
                    // Types are added to any already present from other steps.
                    nodePollersFeature.PollerTypes.AddRange(result.PollerTypes);
                }

                endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.Success));
            }
            catch (Exception exception)
            {
                // The log gets the full exception, while the result keeps only its message.
                Log.ErrorFormat("Device {0} - error during discovery: {1}", endpoint.IPAddress.ToString(), exception);
                endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.Failed, exception.Message));
            }
        }

        public override bool ShouldExecute(DiscoveredEndpoint endpoint)
        {
            // Step will be added when endpoint does have snmp feature
            var snmpContext = endpoint.GetFirstProtocolOfType<DiscoveredSnmpContext>();
            // True only when the endpoint has an SNMP context.
            return snmpContext != null;
        }
    }
}
