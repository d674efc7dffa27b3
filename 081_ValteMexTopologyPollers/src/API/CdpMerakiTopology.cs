/*
 * Polls a Meraki-managed node for CDP neighbors through the Meraki REST client and turns them into
 * CDP topology items. DoPoll builds a client from the node's orchestrator info and a polling cache
 * lifetime, then reads the device's per-port LLDP/CDP data. Only when some port has CDP data does
 * it fetch the organization's device statuses, which it uses to resolve each neighbor's name and
 * port. DoInventory uses the same client setup with an inventory cache lifetime to decide whether
 * the node supports this poller. The poll result starts as Failure and becomes Success only when
 * the whole poll finishes without an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Orion.Orchestrators.Common.API.Caching;
using ValteMex.Orion.Orchestrators.Common.Enums;
using ValteMex.Orion.Orchestrators.Common.Models;
using ValteMex.Orion.Orchestrators.Meraki.Api;
using ValteMex.Orion.Orchestrators.Meraki.Common;
using ValteMex.Orion.Orchestrators.Meraki.Common.Models;
using ValteMex.Orion.Orchestrators.Meraki.Common.Models.L2;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Topology.Pollers.Settings;
using ValteMex.Topology.Pollers.SNMP;

namespace ValteMex.Topology.Pollers.API
{
    public class CdpMerakiTopology : TopologyPollerBase
    {
        public const string PollerType = "N.Topology_CDP.REST.Meraki";
        /// <summary>
        /// Built once per instance and returned by Description, pairing this poller type with the
        /// NodeCdpResult result type.
        /// </summary>
        private readonly PollerDescription pollerDescription = new PollerDescription
        {
            PollerType = PollerType,
            ResultType = typeof(NodeCdpResult).Name
        };

        private readonly IClientAPIFactory clientApiFactory;
        private readonly ITopologyInterfaceHelper topologyInterfaceHelper;
        private readonly ICacheTimeToLiveProviderFactory cacheTimeToLiveProviderFactory;

        /// <summary>
        /// Creates the default collaborators; the cache lifetime factory reads the shared Meraki
        /// orchestrator settings instance.
        /// </summary>
        public CdpMerakiTopology()
            : this(
                new ClientAPIFactory(),
                new TopologyInterfaceHelper(),
                new CacheTimeToLiveProviderFactory(OrchestratorsMerakiSettings.Instance))
        {
        }

        /// <summary>
        /// Each collaborator is required, so a null argument throws ArgumentNullException at
        /// construction instead of failing later during a poll.
        /// </summary>
        public CdpMerakiTopology(
            IClientAPIFactory clientApiFactory,
            ITopologyInterfaceHelper topologyInterfaceHelper,
            ICacheTimeToLiveProviderFactory cacheTimeToLiveProviderFactory)
        {
            this.clientApiFactory = clientApiFactory ?? throw new ArgumentNullException(nameof(clientApiFactory));
            this.topologyInterfaceHelper = topologyInterfaceHelper ?? throw new ArgumentNullException(nameof(topologyInterfaceHelper));
            this.cacheTimeToLiveProviderFactory = cacheTimeToLiveProviderFactory ?? throw new ArgumentNullException(nameof(cacheTimeToLiveProviderFactory));
        }

        public override PollerDescription Description => pollerDescription;

        protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
        {
            // Starts as Failure, so every early return and every caught exception reports a failed
            // poll.
            NodeCdpResult result = new NodeCdpResult
            {
                Outcome = ResultState.Failure
            };

            try
            {
                TopologyPollerSettings settings = pollerSettings.ValidatePollerSettings<TopologyPollerSettings>();

                NodeOrchestratorInfo nodeOrchestratorInfo = settings.NodeOrchestratorInfo;
                // Without orchestrator info there is no credential or device to query, so the poll
                // logs a warning and returns the Failure result.
                if (nodeOrchestratorInfo == null)
                {
                    log.Warn($"Meraki orchestrator info is missing. Skipping the {PollerType} polling.");

                    return result;
                }

                // A null interface list becomes an empty list, so the index lookup always receives
                // a sequence.
                IEnumerable<Common.Models.TopologyInterface> interfaces = settings.NodesInterfaces ?? new List<Common.Models.TopologyInterface>();

                // The polling cache lifetime depends on the configured polling interval, unlike
                // the inventory lifetime requested in DoInventory.
                var cacheTimeToLiveProvider = cacheTimeToLiveProviderFactory.GetCacheTimeToLiveProvider(
                    CacheTimeToLiveType.Polling,
                    settings.PollingInterval);

                IClientAPI clientApi = clientApiFactory.CreateClientAPI(
                    nodeOrchestratorInfo.Orchestrator.Credential.Password,
                    nodeOrchestratorInfo.Orchestrator.OrganizationId,
                    cacheTimeToLiveProvider,
                    nodeOrchestratorInfo.NodeId);

                // Result blocks until the request completes, and a failed request throws here and
                // is caught below. The Where and Select are deferred, so both Any and the later
                // Select re-filter the same port data without sending another request.
                IEnumerable<Cdp> cdps = clientApi
                    .GetLldpCdpAsync(nodeOrchestratorInfo.DeviceId).Result.Ports
                    .Where(x => x.Value.Cdp != null)
                    .Select(x => x.Value.Cdp);

                // The organization's device list is fetched only when at least one port reports a
                // CDP neighbor; with none, Items is left unset and the poll still ends as Success.
                if (cdps.Any())
                {
                    DeviceStatus[] organizationDevices = clientApi
                        .GetDeviceStatusesAsync(
                            nodeOrchestratorInfo.Orchestrator.OrganizationId,
                            settings.NodeOrchestratorProductTypes)
                        .Result;

                    // Model of the polled device, found by an exact serial match; if no device
                    // matches, First throws and the poll ends as Failure.
                    string sourceDeviceModel = organizationDevices.First(d => d.Serial == nodeOrchestratorInfo.DeviceId).Model;

                    // ToArray runs every projection here, so exceptions from the helper lookups
                    // are raised inside the try and are caught.
                    result.Items = cdps
                        .Select(cdp =>
                        {
                            // The CDP device id is compared with each device's MAC after its
                            // colons are removed, ignoring case; for example "aa:bb:cc:dd:ee:ff"
                            // becomes "aabbccddeeff" and matches "AABBCCDDEEFF".
                            DeviceStatus deviceStatus = organizationDevices
                                .FirstOrDefault(d => d.Mac.Replace(":", "").Equals(cdp.DeviceId, StringComparison.OrdinalIgnoreCase));

                            string deviceName;
                            string devicePort;
                            // A matched neighbor gets its dashboard name and a port translated
                            // using both models; an unmatched one keeps the raw CDP device id and
                            // port id.
                            if (deviceStatus != null)
                            {
                                deviceName = deviceStatus.Name;
                                devicePort = topologyInterfaceHelper.FindRemoteDevicePortForMeraki(cdp.PortId, deviceStatus.Model, sourceDeviceModel);
                            }
                            else
                            {
                                deviceName = cdp.DeviceId;
                                devicePort = cdp.PortId;
                            }

                            return new CdpTopologyItem
                            {
                                IpAddress = cdp.Address,
                                DeviceId = deviceName,
                                DevicePort = devicePort,
                                IfIndex = topologyInterfaceHelper.FindInterfaceIndexForMeraki(cdp.SourcePort, sourceDeviceModel, interfaces)
                            };
                        })
                        .ToArray();
                }

                result.Outcome = ResultState.Success;
            }
            catch (Exception ex)
            {
                log.Error("Failed to poll meraki node:", ex);
            }

            return result;
        }

        protected override PollerResultBase CreateResultInstance()
        {
            return new NodeCdpResult();
        }

        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            var settings = inventorySettings.ValidateInventorySettings<TopologyInventorySettings>();

            // Only a Meraki orchestrator with a password is probed; anything else is reported as
            // not supported without sending a request.
            if (settings.NodeOrchestratorInfo?.Orchestrator?.Type != OrchestratorType.Meraki 
                || settings.NodeOrchestratorInfo?.Orchestrator?.Credential?.Password == null)
            {
                return InventoryPollerResult.NotSupportedResult;
            }

            var info = settings.NodeOrchestratorInfo;

            // The inventory cache lifetime is requested without a polling interval.
            var cacheTimeToLiveProvider = cacheTimeToLiveProviderFactory.GetCacheTimeToLiveProvider(CacheTimeToLiveType.Inventory);

            var clientApi = clientApiFactory.CreateClientAPI(
                info.Orchestrator.Credential.Password,
                info.Orchestrator.OrganizationId,
                cacheTimeToLiveProvider,
                info.NodeId);

            // Any non-null response marks the node as supported; this call is not inside a try, so
            // a failed request leaves DoInventory with an exception.
            var cdpInfo = clientApi.GetLldpCdpAsync(info.DeviceId).Result;

            return cdpInfo == null
                ? InventoryPollerResult.NotSupportedResult
                : InventoryPollerResult.SupportedResult;
        }
    }
}
