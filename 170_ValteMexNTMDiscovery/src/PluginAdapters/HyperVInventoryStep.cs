/*
 * Runs the Hyper-V inventory phase on an endpoint through its WMI context, using the IInventory
 * poller given at construction (HyperVPollerGeneric by default). Execute first records that the
 * Hyper-V feature was found. Unless the job is one-shot, it polls the host for guest IP addresses
 * and stores them in a VirtualizationGuests feature, which HyperVDiscoveryPluginAdapter later
 * reads. It also queues each guest address as a new endpoint, so the run goes on to discover the
 * guests.
 */
using System.Linq;
using System.Net;
using ValteMex.Logging;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.Enums;
using ValteMex.Orion.Discovery.Contract.Protocols;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.VIM.DiscoveryPlugin.Activities;
using ValteMex.VIM.Pollers.HyperV.Results;
using ValteMex.VIM.Pollers.HyperV.Settings;
using ValteMex.VIM.Pollers.HyperV.WMI;

namespace ValteMex.NTM.Discovery.PluginAdapters
{
    /// <summary>
    /// <para>Basic discovery activity inventories information about Hyper-V server.</para>
    /// </summary>
    internal class HyperVInventoryStep : HyperVInventory
    {
        #region Log
        static readonly Log Log = new Log();
        #endregion

        private readonly IInventory _doInventoryInstance;

        public HyperVInventoryStep()
        {
            _doInventoryInstance = new HyperVPollerGeneric();
        }

        /// <summary>
        /// The given inventory instance is used as is by every later Execute call.
        /// </summary>
        public HyperVInventoryStep(IInventory inventory)
        {
            _doInventoryInstance = inventory;
        }

        #region InventoryStep methods overloading

        protected override void Execute(ActivityContext activityContext, DiscoveredEndpoint endpoint)
        {
            Log.DebugFormat("Hyper-V inventory phase start on {0}.", endpoint.IPAddress);

            // The WMI context supplies the global settings, settings and credentials passed to the
            // poller.
            var wmiContext = endpoint.GetFirstProtocolOfType<DiscoveredWmiContext>();

            // This success result is added before the one-shot check, so one-shot jobs still
            // report the feature without running the poll.
            endpoint.AddActivityResult(new ActivityResultBase
            {
                ActivityType = GetType(),
                Message = "Hyper-V inventory - Hyper-V feature found.",
                Outcome = DiscoveryOutcome.Success
            });

            // Returning here means one-shot jobs get no VirtualizationGuests feature and queue no
            // guest endpoints.
            if (activityContext.DiscoveryFlags.IsOneShotDiscoveryJob)
            {
                // don't process inventory if action is executed as part of OneShot.
                return;
            }

            var inventorySettings = new HyperVInventorySettings();
            // The `as` cast gives null if the poller returns any other result type, and that case
            // takes the same branch as an empty address list.
            var result = _doInventoryInstance.DoInventory(
                wmiContext.GlobalSettings,
                wmiContext.Settings,
                inventorySettings,
                wmiContext.Credentials) as HyperVInventoryResult;

            if (result != null && result.IpAdresses.Any())
            {
                // The addresses are materialised into a List, because that is the type the
                // feature's Addresses property stores.
                endpoint.Features.Add(new VirtualizationGuests
                {
                    Addresses = result.IpAdresses.ToList()
                });

                // Add new endpoints if any is added
                foreach (var address in result.IpAdresses)
                {
                    // IPAddress.Parse throws FormatException on a string that is not an IP
                    // address. Each guest endpoint inherits the host's HopLeftCount.
                    activityContext.NewEndPoints.AddNewEndpoint(
                        EndpointsHelper.CreateEndpointFromIpAddress(IPAddress.Parse(address),
                            endpoint.HopLeftCount, true));
                }

                // The count is of reported addresses, not of endpoints the collection accepted.
                // For example, three addresses give "3 new endpoints added."
                endpoint.AddActivityResult(new ActivityResultBase
                {
                    ActivityType = GetType(),
                    Message = $"Hyper-V inventory - {result.IpAdresses.Count()} new endpoints added.",
                    Outcome = DiscoveryOutcome.Success
                });
            }
            else
            {
                // Reached both when the poll returned no addresses and when its result was not a
                // HyperVInventoryResult.
                Log.Debug("Hyper-V inventory - no virtual machines discovered.");
            }

            Log.DebugFormat("Hyper-V inventory phase end on {0}.", endpoint.IPAddress);
        }
        #endregion


    }
}
