/*
 * Inventory step that runs NtmPortsSnmpInventory against an endpoint's own IP address. It appends
 * the reported poller types to the endpoint's DiscoveredNodePollers feature, creating that feature
 * if absent. ShouldExecute limits the step to endpoints with an SNMP context. Any exception during
 * the poll is logged and recorded as a Failed outcome instead of propagating.
 */
using ValteMex.Logging;
using ValteMex.NTM.Pollers.Topology.SNMP;
using ValteMex.Orion.Core.DiscoveryPlugin.Features;
using ValteMex.Orion.Core.Pollers.Topology.Settings;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.Enums;
using ValteMex.Orion.Discovery.Contract.Inventory;
using ValteMex.Orion.Discovery.Contract.Protocols;
using ValteMex.Orion.Pollers.Framework;
using System;

namespace ValteMex.NTM.Discovery.PluginAdapters
{
    public class NtmPortsInventoryStep : InventoryStep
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

            Log.DebugFormat("Checking NTM Ports inventory on {0}", endpoint.IPAddress);

            // The context is first used inside the try block, so a missing SNMP context ends up as
            // a Failed result rather than an uncaught exception.
            var context = endpoint.GetFirstProtocolOfType<DiscoveredSnmpContext>();
            var settings = new VlanIDsInventorySettings();

            try
            {
                var ntmPortsSnmpInventory = new NtmPortsSnmpInventory();
                // CloneWithDifferentIp aims the SNMP settings at this endpoint's IP address. A
                // result of any type other than InventoryPollersResult becomes null.
                var result = ntmPortsSnmpInventory.DoInventory(
                    context.GlobalSettings,
                    context.Settings.CloneWithDifferentIp(endpoint.IPAddress),
                    settings,
                    context.Credentials) as InventoryPollersResult;
                
				// The feature is created even when the result is null, so the endpoint can end
				// with an empty DiscoveredNodePollers and still get a Success outcome. Other NTM
				// inventory steps add to this same feature.
				var nodePollersFeature = endpoint.GetFirstFeatureOfType<DiscoveredNodePollers>();

                if (nodePollersFeature == null)
                {
                    nodePollersFeature = new DiscoveredNodePollers();
                    endpoint.Features.Add(nodePollersFeature);
                }

                if (result != null)
                {
                    nodePollersFeature.PollerTypes.AddRange(result.PollerTypes);
                }

                endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.Success));
            }
            catch (Exception exception)
            {
                // The log gets the full exception, while the activity result keeps only its
                // message.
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
