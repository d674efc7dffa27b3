/*
 * Runs a WMI serial-number inventory against a discovered endpoint and records how it went.
 * ShouldExecuteSafe admits only endpoints that carry a DiscoveredWmiContext protocol. ExecuteSafe
 * reuses that context's global settings and credentials, with its settings re-targeted at the
 * endpoint's IP. A validated result adds its poller types to the endpoint's DiscoveredNodePollers
 * feature, creating the feature when absent. Once the argument checks pass, each path adds exactly
 * one activity result: Succeeded, NotSucceeded, or Error with the exception message.
 */
using System;

using ValteMex.NTM.Discovery.InventorySteps.WMI;
using ValteMex.NTM.Pollers.Topology.Results.Inventory;
using ValteMex.Orion.Core.DiscoveryPlugin.Features;
using ValteMex.Orion.Core.Pollers;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.Enums;
using ValteMex.Orion.Discovery.Contract.Features;
using ValteMex.Orion.Discovery.Contract.Inventory;
using ValteMex.Orion.Discovery.Contract.Protocols;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.WMI;

namespace ValteMex.NTM.Discovery.InventorySteps
{
    public class SerialNumberWmiInventoryStep : InventoryStepConditional
    {
        /// <summary>
        /// The endpoint itself is the element this conditional step is evaluated against.
        /// </summary>
        protected override DiscoveredElement GetTargetElement(DiscoveredEndpoint endpoint)
        {
            return endpoint;
        }

        public override void ExecuteSafe(ActivityContext activityContext, DiscoveredEndpointSafe endpoint)
        {
            // The argument checks sit outside the try block, so null arguments throw to the caller
            // instead of becoming an Error result.
            if (activityContext == null) throw new ArgumentNullException("activityContext");
            if (endpoint == null) throw new ArgumentNullException("endpoint");

            try
            {
                var context = endpoint.GetFirstProtocolOfType<DiscoveredWmiContext>();
                // The settings are cloned with the endpoint's IP so the inventory probes this
                // endpoint rather than the address stored in the shared context; the "as" cast
                // yields null for any other result type, which falls into the NotSucceeded branch.
                var cloned = new SerialNumberWmiInventory().DoInventory(context.GlobalSettings,
                    context.Settings.CloneWithDifferentIp(endpoint.IPAddress), new WmiInventorySettings(), context.Credentials) as WmiSerialNumberInventoryResult;

                if (cloned != null && cloned.Validate())
                {
                    // Add discovered pollers feature with Serial Number poller type
                    endpoint.GetFirstFeatureOfTypeOrAddNew(() => new DiscoveredNodePollers())
                        .AddPollerTypes(cloned.PollerTypes);

                    endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.Succeeded));
                }
                else
                {
                    endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.NotSucceeded));
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a NullReferenceException when no WMI context exists
                // because ShouldExecuteSafe was bypassed, is reported as an Error outcome carrying
                // only the message.
                endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.Error, ex.Message));
            }
        }

        public override bool ShouldExecuteSafe(DiscoveredEndpointSafe endpoint)
        {
            return endpoint.GetFirstProtocolOfType<DiscoveredWmiContext>() != null;
        }

        public override Type[] PublishedResultTypes
        {
            // Empty arrays: the step declares no result types that it publishes or requests.
            get { return new Type[0]; }
        }

        public override Type[] RequestedResultTypes
        {
            get { return new Type[0]; }
        }
    }
}
