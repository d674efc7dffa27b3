/*
 * Polls a Meraki-managed node for LLDP neighbors through the Meraki REST client and turns them
 * into LLDP topology items. DoPoll builds a client from the node's orchestrator info and a polling
 * cache lifetime, keeps the ports that report LLDP data, and only then fetches the organization's
 * device statuses to name each neighbor and pick its IP and port. A neighbor is matched to a known
 * device either by management address or by the name embedded in its system name. DoInventory
 * reuses the client setup with an inventory cache lifetime to report whether the node supports
 * this poller. The result starts as Failure and becomes Success only when the poll completes
 * without an exception.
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
    public class LldpMerakiTopology : TopologyPollerBase
    {
        public const string PollerType = "N.Topology_LLDP.REST.Meraki";
        /// <summary>
        /// Built once per instance and returned by Description, pairing this poller type with the
        /// NodeLldpResult result type.
        /// </summary>
        private readonly PollerDescription pollerDescription = new PollerDescription
        {
            PollerType = PollerType,
            ResultType = typeof(NodeLldpResult).Name
        };

        private readonly IClientAPIFactory clientApiFactory;
        private readonly ITopologyInterfaceHelper topologyInterfaceHelper;
        private readonly ICacheTimeToLiveProviderFactory cacheTimeToLiveProviderFactory;

        /// <summary>
        /// Creates the default collaborators; the cache lifetime factory reads the shared Meraki
        /// orchestrator settings instance.
        /// </summary>
        public LldpMerakiTopology()
            : this(
                new ClientAPIFactory(),
                new TopologyInterfaceHelper(),
                new CacheTimeToLiveProviderFactory(OrchestratorsMerakiSettings.Instance))
        {
        }

        /// <summary>
        /// A null collaborator throws ArgumentNullException at construction instead of failing
        /// during a poll.
        /// </summary>
        public LldpMerakiTopology(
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
            // Starts as Failure, so the early return and any caught exception both report a failed
            // poll.
            NodeLldpResult result = new NodeLldpResult
            {
                Outcome = ResultState.Failure
            };

            try
            {
                TopologyPollerSettings settings = pollerSettings.ValidatePollerSettings<TopologyPollerSettings>();

                NodeOrchestratorInfo nodeOrchestratorInfo = settings.NodeOrchestratorInfo;
                // With no orchestrator info there is no credential or device to query, so the poll
                // logs a warning and returns the Failure result.
                if (nodeOrchestratorInfo == null)
                {
                    log.Warn($"Meraki orchestrator info is missing. Skipping the {PollerType} polling.");

                    return result;
                }

                // A null interface list becomes empty, so the local index lookup always receives a
                // sequence.
                IEnumerable<Common.Models.TopologyInterface> interfaces = settings.NodesInterfaces ?? new List<Common.Models.TopologyInterface>();

                // The polling cache lifetime is derived from the configured polling interval.
                var cacheTimeToLiveProvider = cacheTimeToLiveProviderFactory.GetCacheTimeToLiveProvider(
                    CacheTimeToLiveType.Polling,
                    settings.PollingInterval);

                IClientAPI clientApi = clientApiFactory.CreateClientAPI(
                    nodeOrchestratorInfo.Orchestrator.Credential.Password,
                    nodeOrchestratorInfo.Orchestrator.OrganizationId,
                    cacheTimeToLiveProvider,
                    nodeOrchestratorInfo.NodeId);

                // Result blocks on the single request, and a failure throws here and is caught
                // below. The filter is deferred, so Any and the later Select both re-run it over
                // the same port data without another request.
                IEnumerable<Lldp> ldps = clientApi
                    .GetLldpCdpAsync(nodeOrchestratorInfo.DeviceId).Result.Ports
                    .Where(x => x.Value.Lldp != null)
                    .Select(x => x.Value.Lldp);

                // Device statuses are fetched only when at least one port reports LLDP; with none,
                // Items is left unset and the poll still ends as Success.
                if (ldps.Any())
                {
                    DeviceStatus[] organizationDevices = clientApi
                        .GetDeviceStatusesAsync(
                            nodeOrchestratorInfo.Orchestrator.OrganizationId,
                            settings.NodeOrchestratorProductTypes)
                        .Result;

                    // Model of the polled device, found by exact serial; if no device matches,
                    // First throws and the poll ends as Failure.
                    string sourceDeviceModel = organizationDevices.First(d => d.Serial == nodeOrchestratorInfo.DeviceId).Model;

                    // ToArray runs every projection inside the try, so helper lookup exceptions
                    // are caught.
                    result.Items = ldps
                        .Select(lldp =>
                        {
                            // A device matches when the management address equals its LAN IP,
                            // ignoring case, or when the second " - " segment of the system name
                            // equals its name. For example "MX - Branch Edge" compares "Branch
                            // Edge", and "A - B - C" compares "B". A system name without " - "
                            // yields no second segment, so that test is false.
                            DeviceStatus deviceStatus = organizationDevices.FirstOrDefault(d =>
                                (lldp.ManagementAddress?.Equals(d.LanIp, StringComparison.OrdinalIgnoreCase) ?? false)
                                || (lldp.SystemName?.Split(new[] { " - " }, StringSplitOptions.None)
                                    .ElementAtOrDefault(1)
                                    ?.Equals(d.Name, StringComparison.OrdinalIgnoreCase)
                                    ?? false));

                            string deviceName;
                            string deviceIp;
                            string devicePort;
                            if (deviceStatus != null)
                            {
                                deviceName = deviceStatus.Name;
                                // Takes the first non-null address in this order: the reported
                                // management address, then the LAN IP, then WAN1, then WAN2.
                                deviceIp = lldp.ManagementAddress ?? deviceStatus.LanIp ?? deviceStatus.Wan1Ip ?? deviceStatus.Wan2Ip;
                                devicePort = topologyInterfaceHelper.FindRemoteDevicePortForMeraki(lldp.PortId, deviceStatus.Model, sourceDeviceModel);
                            }
                            else
                            {
                                // An unmatched neighbor keeps the raw LLDP values, so its name, IP
                                // or port is null wherever LLDP left that field null.
                                deviceName = lldp.SystemName;
                                deviceIp = lldp.ManagementAddress;
                                devicePort = lldp.PortId;
                            }

                            // LocalPortNumber is the polled device's interface index for the
                            // reporting port, while RemoteIfIndex is fixed at -1 because this
                            // method looks up no remote index.
                            return new LldpTopologyItem
                            {
                                LocalPortNumber = topologyInterfaceHelper.FindInterfaceIndexForMeraki(lldp.SourcePort, sourceDeviceModel, interfaces),
                                RemotePortId = devicePort,
                                RemoteSystemName = deviceName,
                                RemoteIpAddress = deviceIp,
                                RemoteIfIndex = -1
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
            return new NodeLldpResult();
        }

        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            var settings = inventorySettings.ValidateInventorySettings<TopologyInventorySettings>();

            // Only a Meraki orchestrator with a password is probed; anything else is not supported
            // and no request is sent.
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

            // Any non-null response means supported; the call is not inside a try, so a failed
            // request propagates out of DoInventory.
            var lldpInfo = clientApi.GetLldpCdpAsync(info.DeviceId).Result;

            return lldpInfo == null
                ? InventoryPollerResult.NotSupportedResult
                : InventoryPollerResult.SupportedResult;
        }
    }
}
