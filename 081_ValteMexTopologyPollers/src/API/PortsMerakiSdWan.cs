/*
 * Topology poller for Meraki SD-WAN appliances that maps enabled appliance ports on the requested
 * VLANs to interface indexes. Inventory reports supported only when the node passes IsAppliance,
 * has a Meraki orchestrator with a password and requested VLANs, and the API returns at least one
 * enabled port on one of those VLANs. Polling finds the node's entry in the organization's uplink
 * statuses and takes the first index after the WAN ports as a start. PollPortInterfaceMap then
 * numbers the appliance ports in API order from that start. Both paths block on the async API
 * calls with .Result, and HTTP failures while fetching ports are logged and treated as zero ports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using ValteMex.Orion.Orchestrators.Common.API.Caching;
using ValteMex.Orion.Orchestrators.Meraki.Api;
using ValteMex.Orion.Orchestrators.Meraki.Common;
using ValteMex.Orion.Orchestrators.Meraki.Common.Models;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Topology.Common.Models.Enums;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Topology.Pollers.Settings;

namespace ValteMex.Topology.Pollers.API
{
    /// <summary>
    /// The VLANs to match come from VlanIDsInventorySettings and VlanIDsPollerSettings, and results
    /// are always NodePortsMapResult.
    /// </summary>
    public class PortsMerakiSdWan : MerakiSdWanBase
    {
        /// <summary>
        /// This identifier is used in the description and in the skip messages logged by DoPoll.
        /// </summary>
        public const string PollerType = "N.Topology_PortsMap.REST.MerakiSdWan";

        private readonly IClientAPIFactory clientApiFactory;

        /// <summary>
        /// ResultType names the same result class that CreateResultInstance and DoPoll build.
        /// </summary>
        private readonly PollerDescription description = new PollerDescription
        {
            PollerType = PollerType, ResultType = "NodePortsMapResult"
        };

        /// <summary>
        /// Read once per instance from the settings singleton; keyed by device model, the value is
        /// the number of WAN ports that come before the LAN ports in the interface numbering.
        /// </summary>
        private IDictionary<string, int> DeviceWanPortsCountByModel { get; } = OrchestratorsMerakiSettings.Instance.DeviceWanPortsCountByModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="PortsMerakiSdWan"/> class.
        /// </summary>
        public PortsMerakiSdWan()
            : this(new ClientAPIFactory(), new CacheTimeToLiveProviderFactory(OrchestratorsMerakiSettings.Instance))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PortsMerakiSdWan"/> class.
        /// </summary>
        /// <param name="clientApiFactory">The Client API Factory <see cref="IClientAPIFactory"/> instance.</param>
        /// <param name="cacheTimeToLiveProviderFactory">The <see cref="ICacheTimeToLiveProviderFactory"/> instance.</param>
        public PortsMerakiSdWan(IClientAPIFactory clientApiFactory, ICacheTimeToLiveProviderFactory cacheTimeToLiveProviderFactory)
            : base(cacheTimeToLiveProviderFactory)
        {
            // Both dependencies are required, so a null argument fails at construction rather than
            // during polling.
            this.clientApiFactory = clientApiFactory ?? throw new ArgumentNullException(nameof(clientApiFactory));
            this.cacheTimeToLiveProviderFactory = cacheTimeToLiveProviderFactory ?? throw new ArgumentNullException(nameof(cacheTimeToLiveProviderFactory));
        }

        /// <summary>
        /// An instance of <see cref="PollerDescription"/> for ports poller.
        /// </summary>
        public override PollerDescription Description
        {
            get { return this.description; }
        }

        /// <summary>
        /// Creates an instance of <see cref="PollerResultBase"/> class.
        /// </summary>
        /// <returns>An empty instance of <see cref="PollerResultBase"/>.</returns>
        protected override PollerResultBase CreateResultInstance()
        {
            return new NodePortsMapResult();
        }

        /// <summary>
        /// Performs the inventory of supported Meraki ports.
        /// </summary>
        /// <param name="inventorySettings">The polling settings for Ports inventory for Meraki.</param>
        /// <returns>The instance of <see cref="InventoryResultBase"/> class.</returns>
        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            // Inventory needs the VLAN-aware settings type; the helper validates the base settings
            // and returns them as that type.
            var portsInventorySettings = SettingsHelper.ValidateInventorySettings<VlanIDsInventorySettings>(inventorySettings);

            // The null-conditional chain turns a missing orchestrator, credential or password into
            // a not-supported result instead of an exception, and the appliance check runs first,
            // so no API client is created for other nodes.
            if (IsAppliance(portsInventorySettings.SysObjectID) &&
                portsInventorySettings.NodeOrchestratorInfo?.Orchestrator?.Type == Orion.Orchestrators.Common.Enums.OrchestratorType.Meraki &&
                portsInventorySettings.NodeOrchestratorInfo?.Orchestrator?.Credential?.Password != null &&
                portsInventorySettings.VlanIDs != null &&
                portsInventorySettings.VlanIDs.Length != 0)
            {
                var orchestratorInfo = portsInventorySettings.NodeOrchestratorInfo;
                // Inventory uses the inventory cache lifetime and passes no polling interval.
                var ttlProvider = cacheTimeToLiveProviderFactory.GetCacheTimeToLiveProvider(CacheTimeToLiveType.Inventory);
                // A new client is built for each call from the orchestrator password, the
                // organization ID, the TTL provider and the node ID.
                var clientApi = this.clientApiFactory.CreateClientAPI(
                    orchestratorInfo.Orchestrator.Credential.Password,
                    orchestratorInfo.Orchestrator.OrganizationId,
                    ttlProvider,
                    orchestratorInfo.NodeId);

                // This call sits outside the try block, so its failures are not caught by the HTTP
                // filter below.
                var networkId = GetNetworkId(clientApi, orchestratorInfo);
                var portsCount = 0;

                try
                {
                    log.DebugFormat("Getting ports for Meraki node [IP:{0}]...", this.Settings.TargetIP);
                    // .Result blocks and wraps a faulted task in AggregateException, which is why
                    // the catch inspects InnerException. Example: VLANs [10, 20] and ports
                    // (enabled, 10), (disabled, 20), (enabled, 30) give a count of 1.
                    portsCount = clientApi.GetNetworkAppliancePortsAsync(networkId).Result
                        .Count(p => p.Enabled && portsInventorySettings.VlanIDs.Contains(p.Vlan));
                }
                catch (AggregateException ae) when (ae.InnerException is HttpRequestException httpRequestException)
                {
                    // Only an HTTP failure is absorbed here; portsCount stays 0 and the node is
                    // reported as not supported. Other exceptions propagate.
                    log.ErrorFormat("Unable to get ports for Meraki node [IP:{0}]. Exception: {1}", this.Settings.TargetIP, httpRequestException.Message);
                }

                // Supported needs at least one qualifying port; every other path falls through to
                // NotSupportedResult.
                if (portsCount > 0)
                {
                    return InventoryPollerResult.SupportedResult;
                }
            }

            return InventoryPollerResult.NotSupportedResult;
        }

        /// <summary>
        /// Performs the polling of Meraki ports.
        /// </summary>
        /// <param name="pollerSettings">The polling settings for Ports poller for Meraki.</param>
        /// <returns>The polling result <see cref="NodePortsMapResult"/> class.</returns>
        protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
        {
            // The result starts as Fail, so each early return below reports failure without any
            // further change.
            var result = new NodePortsMapResult
            {
                Outcome = ResultState.Fail
            };

            var portsPollerSettings = SettingsHelper.ValidatePollerSettings<VlanIDsPollerSettings>(pollerSettings);
            // Without VLANs to match nothing could be mapped, so the method returns before any API
            // client is created.
            if (portsPollerSettings.VlanIDs == null || portsPollerSettings.VlanIDs.Length == 0)
            {
                return result;
            }

            var orchestratorInfo = portsPollerSettings?.NodeOrchestratorInfo;
            if (orchestratorInfo == null)
            {
                // Unlike inventory, only the info object is checked; Orchestrator, Credential and
                // Password are dereferenced directly below.
                log.WarnFormat("Meraki orchestrator info is missing for node [IP:{0}]. Skipping the {1} polling.", this.Settings.TargetIP, PollerType);
                return result;
            }

            // Polling passes its polling interval to the TTL factory, while inventory passes none.
            var ttlProvider = cacheTimeToLiveProviderFactory.GetCacheTimeToLiveProvider(CacheTimeToLiveType.Polling, portsPollerSettings.PollingInterval);
            var clientApi = this.clientApiFactory.CreateClientAPI(
                orchestratorInfo.Orchestrator.Credential.Password,
                orchestratorInfo.Orchestrator.OrganizationId,
                ttlProvider,
                orchestratorInfo.NodeId);

            log.DebugFormat("Getting appliance uplinks info for Meraki node [IP:{0}]...", this.Settings.TargetIP);
            // Uplink statuses cover the whole organization; the node's own entry is picked by
            // serial, ignoring case. If no serial matches, polling returns the Fail result.
            var uplinks = clientApi.GetOrganizationApplianceUplinkStatusesAsync(orchestratorInfo.Orchestrator.OrganizationId).Result
                .FirstOrDefault(a => string.Equals(a.Serial, orchestratorInfo.DeviceId, StringComparison.OrdinalIgnoreCase));
            if (uplinks == null)
            {
                return result;
            }

            // The network ID comes from the matched uplink entry rather than from GetNetworkId as
            // in inventory.
            var networkId = uplinks.NetworkId;
            // The first LAN index follows the WAN ports. A model configured with 2 WAN ports
            // starts at 3. A model missing from the map that reports 1 uplink starts at 2.
            var interfaceIndex = 1 + (DeviceWanPortsCountByModel.TryGetValue(uplinks.Model, out var wanPortCount) ? wanPortCount : uplinks.Uplinks.Length);

            result.Map = PollPortInterfaceMap(clientApi, networkId, interfaceIndex, portsPollerSettings.VlanIDs);

            // An empty map, including one left by an HTTP failure in PollPortInterfaceMap, keeps
            // the Fail outcome and only logs a warning.
            if (result.Map.Length != 0)
            {
                result.Outcome = ResultState.Success;
            }
            else
            {
                log.WarnFormat("There are no ports polled for the Meraki node [IP:{0}].", this.Settings.TargetIP);
            }

            return result;
        }

        /// <summary>
        /// Polls the list of ports based on VLANs.
        /// </summary>
        /// <param name="clientApi">The Meraki client API.</param>
        /// <param name="networkId">The network ID.</param>
        /// <param name="interfaceIndex">The interface index. The number after the WAN ports count.</param>
        /// <param name="vlanIds">The VLAN IDs.</param>
        /// <returns>The polled port interface map.</returns>
        private PortInterfaceMapItem[] PollPortInterfaceMap(IClientAPI clientApi, string networkId, int interfaceIndex, int[] vlanIds)
        {
            // The list is created before the try block, so the method returns an array, possibly
            // empty, instead of throwing on HTTP failure.
            var portInterfaceMap = new List<PortInterfaceMapItem>();

            try
            {
                log.DebugFormat("Getting ports for Meraki node [IP:{0}]...", this.Settings.TargetIP);
                // The task result is awaited synchronously, so an HTTP error surfaces here as
                // AggregateException before the loop runs.
                var ports = clientApi.GetNetworkAppliancePortsAsync(networkId).Result;
                foreach (var port in ports)
                {
                    // The filter matches the one used by inventory, so a node reported as
                    // supported yields at least these ports while the API data is unchanged.
                    if (port.Enabled && vlanIds.Contains(port.Vlan))
                    {
                        // Port type is compared without regard to case; any value other than
                        // access or trunk, including null, maps to Unknown.
                        portInterfaceMap.Add(new PortInterfaceMapItem
                        {
                            PortID = port.Number,
                            IfIndex = interfaceIndex,
                            VlanID = port.Vlan,
                            PortType = string.Equals(port.Type, "access", StringComparison.OrdinalIgnoreCase) ? VlanPortType.Access :
                                string.Equals(port.Type, "trunk", StringComparison.OrdinalIgnoreCase) ? VlanPortType.Trunk : VlanPortType.Unknown
                        });
                    }

                    // The index advances for every port, skipped ones included, so it reflects the
                    // port's position in the API list. Example: start 3 with ports 1 (disabled), 2
                    // and 3 (enabled on VLAN 10) gives port 2 index 4 and port 3 index 5.
                    interfaceIndex++;
                }
            }
            catch (AggregateException ae) when (ae.InnerException is HttpRequestException httpRequestException)
            {
                // The fetch fails before any port is added, so the returned map is empty and
                // DoPoll keeps the Fail outcome.
                log.ErrorFormat("Unable to get ports for Meraki node [IP:{0}]. Exception: {1}", this.Settings.TargetIP, httpRequestException.Message);
            }

            return portInterfaceMap.ToArray();
        }
    }
}
