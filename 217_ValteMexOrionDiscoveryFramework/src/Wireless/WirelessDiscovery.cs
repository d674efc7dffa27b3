using System;
using System.Collections.Generic;
using ValteMex.Orion.Core.DiscoveryPlugin.Features;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.Enums;
using ValteMex.Orion.Discovery.Contract.Inventory;
using ValteMex.Orion.Discovery.Contract.Protocols;
using ValteMex.Orion.Pollers.Framework.SNMP;

namespace ValteMex.Wireless.DiscoveryPlugin
{
    /// <summary>
    /// The wireless inventory steps: an access point answers the IEEE 802.11 MIB.
    /// </summary>
    public class InventoryActivities : List<InventoryStep>
    {
        public InventoryActivities()
        {
            Add(new WirelessAPSnmpInventoryStep());
        }
    }

    /// <summary>
    /// Records the wireless access point poller on a node whose agent has dot11StationID rows.
    /// </summary>
    public class WirelessAPSnmpInventoryStep : InventoryStep
    {
        internal const string Dot11StationID = "1.2.840.10036.1.1.1.1";
        internal const string PollerType = "N.WirelessAP.SNMP.Dot11";

        protected override DiscoveredElement GetTargetElement(DiscoveredEndpoint endpoint)
        {
            return endpoint;
        }

        protected override void Execute(ActivityContext activityContext, DiscoveredEndpoint endpoint)
        {
            var snmp = endpoint.GetFirstProtocolOfType<DiscoveredSnmpContext>();
            var rows = SnmpHelper.GetSubTree(Dot11StationID, snmp.GlobalSettings, snmp.Settings, (SnmpCredentials)snmp.Credentials, coid => true);
            if (rows.Count == 0)
            {
                endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.NotDiscovered));
                return;
            }
            endpoint.GetFirstFeatureOfTypeOrAddNew(() => new DiscoveredNodePollers()).AddPollerTypes(new[] { PollerType });
            endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.Success));
        }
    }

    /// <summary>
    /// Runs a wireless step only on SNMP nodes (an error of the step is reported on the endpoint, as
    /// every activity's is).
    /// </summary>
    public class WirelessSnmpInventoryWrapper : InventoryStep
    {
        private readonly InventoryStep inner;

        private WirelessSnmpInventoryWrapper(InventoryStep inner)
        {
            this.inner = inner;
        }

        public static WirelessSnmpInventoryWrapper Wrap(InventoryStep step)
        {
            return new WirelessSnmpInventoryWrapper(step);
        }

        protected override DiscoveredElement GetTargetElement(DiscoveredEndpoint endpoint)
        {
            return endpoint;
        }

        public override bool ShouldExecute(DiscoveredEndpoint endpoint)
        {
            return endpoint.GetFirstProtocolOfType<DiscoveredSnmpContext>() != null && inner.ShouldExecute(endpoint);
        }

        protected override void Execute(ActivityContext activityContext, DiscoveredEndpoint endpoint)
        {
            inner.Run(activityContext, endpoint);
        }
    }
}
