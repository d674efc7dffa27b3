/*
 * Inventory step that polls an endpoint over SNMP for etherchannel data and records the resulting
 * poller types on the endpoint's DiscoveredNodePollers feature. ShouldExecute limits it to
 * endpoints that have an SNMP context. Execute reports its outcome to the endpoint as an activity
 * result.
 */
using System;
using ValteMex.Logging;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.Enums;
using ValteMex.Orion.Discovery.Contract.Inventory;
using ValteMex.Orion.Discovery.Contract.Protocols;
using ValteMex.NTM.Pollers.Topology.SNMP.Etherchannel;
using ValteMex.Orion.Core.DiscoveryPlugin.Features;
using ValteMex.Orion.Core.Pollers;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.Discovery.PluginAdapters
{
    public class EtherchannelInventoryStep : InventoryStep
    {
        private static readonly Log Log = new Log();
        protected override DiscoveredElement GetTargetElement(DiscoveredEndpoint endpoint)
        {
            return endpoint;
        }

        protected override void Execute(ActivityContext activityContext, DiscoveredEndpoint endpoint)
        {
            // Null arguments throw before the try block, so they are not turned into an Error
            // result.
            if (activityContext == null)
            {
                throw new ArgumentNullException("activityContext");
            }

            if (endpoint == null)
            {
                throw new ArgumentNullException("endpoint");
            }

            Log.DebugFormat("Checking etherchannel inventory on {0}", endpoint.IPAddress);

            try
            {
                var snmpContext = endpoint.GetFirstProtocolOfType<DiscoveredSnmpContext>();
                var etherchannelInventory = new EtherchannelInventory();
                // The SNMP settings are cloned with the endpoint's own address. The as cast yields
                // null for any other result type, which then adds no pollers.
                InventoryPollersResult pollersInventoryResult = etherchannelInventory.DoInventory(snmpContext.GlobalSettings, snmpContext.Settings.CloneWithDifferentIp(endpoint.IPAddress),
                                                                                                  new SnmpInventorySettings(), snmpContext.Credentials) as InventoryPollersResult;

                var nodeFeature = endpoint.GetFirstFeatureOfType<DiscoveredNodePollers>();

                // The feature is created and attached even when the inventory finds nothing, so
                // the endpoint has it afterwards whatever the poll returns.
                if (nodeFeature == null)
                {
                    nodeFeature = new DiscoveredNodePollers();
                    endpoint.Features.Add(nodeFeature);
                }

                if (pollersInventoryResult != null)
                {
                    nodeFeature.PollerTypes.AddRange(pollersInventoryResult.PollerTypes);
                }

                endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.Discovered));
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing SNMP context, is logged and recorded as an Error
                // outcome with the exception message instead of being thrown.
                Log.ErrorFormat("Device {0} - error during discovery: {1}", endpoint.IPAddress.ToString(), ex);
                endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.Error, ex.Message));
            }
        }

        public override bool ShouldExecute(DiscoveredEndpoint endpoint)
        {
            return endpoint.GetFirstProtocolOfType<DiscoveredSnmpContext>() != null;
        }
    }
}
