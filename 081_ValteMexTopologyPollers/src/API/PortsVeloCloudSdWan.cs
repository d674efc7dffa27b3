/*
 * Topology poller for VeloCloud SD-WAN edges that maps wired, enabled edge interfaces carrying
 * requested VLANs to SNMP interface indexes. Inventory and polling both fetch the edge's
 * interfaces through GetEdgePorts, which turns an HTTP failure into an empty sequence. Polling
 * emits one map item per port and VLAN pair. It parses the numeric port ID from the port name with
 * a configured regular expression. FindInterfaceIndex resolves the index by turning the API port
 * name into an SNMP interface name and looking it up among the node's known interfaces. An index
 * that cannot be resolved becomes 0, and the item is still kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using ValteMex.Orion.Orchestrators.Common.API.Caching;
using ValteMex.Orion.Orchestrators.Common.Models;
using ValteMex.Orion.Orchestrators.VeloCloud.Api;
using ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.ResultModels;
using ValteMex.Orion.Orchestrators.VeloCloud.Common;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Topology.Common;
using ValteMex.Topology.Common.Models;
using ValteMex.Topology.Common.Models.Enums;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Topology.Pollers.Settings;

namespace ValteMex.Topology.Pollers.API
{
    /// <summary>
    /// Unlike the Meraki poller, it needs no appliance check and takes the interface index from the
    /// node's SNMP interfaces, not from port position.
    /// </summary>
    public class PortsVeloCloudSdWan : VeloCloudSdWanBase
    {
        /// <summary>
        /// This identifier is used in the description and in the skip messages logged by DoPoll.
        /// </summary>
        public const string PollerType = "N.Topology_PortsMap.REST.VeloCloudSdWan";

        private readonly IClientApiFactory clientApiFactory;

        /// <summary>
        /// ResultType names the same result class that CreateResultInstance and DoPoll build.
        /// </summary>
        private readonly PollerDescription description = new PollerDescription
        {
            PollerType = PollerType, ResultType = "NodePortsMapResult"
        };

        /// <summary>
        /// This map is keyed by device model; each inner map translates an API port name to an SNMP
        /// interface name. A null setting becomes an empty dictionary, so lookups never hit a null
        /// outer map.
        /// </summary>
        private IDictionary<string, IDictionary<string, string>> ApiToSnmpInterfacesMappingByModel { get; } =
            OrchestratorsVeloCloudSettings.Instance.ApiToSnmpInterfacesMappingByModel ?? new Dictionary<string, IDictionary<string, string>>();

        /// <summary>
        /// This map is keyed by node ID. FindInterfaceIndex checks it before the per-model map, so
        /// a node entry overrides the model default for the same port name.
        /// </summary>
        private IDictionary<int, IDictionary<string, string>> ApiToSnmpInterfacesMappingByNodeId { get; } =
            OrchestratorsVeloCloudSettings.Instance.ApiToSnmpInterfacesMappingByNodeId ?? new Dictionary<int, IDictionary<string, string>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PortsVeloCloudSdWan"/> class.
        /// </summary>
        public PortsVeloCloudSdWan()
            : this(new ClientApiFactory(), new CacheTimeToLiveProviderFactory(OrchestratorsVeloCloudSettings.Instance))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PortsVeloCloudSdWan"/> class.
        /// </summary>
        /// <param name="clientApiFactory">The <see cref="IClientApiFactory"/> instance.</param>
        /// <param name="cacheTimeToLiveProviderFactory">The <see cref="ICacheTimeToLiveProviderFactory"/> instance.</param>
        public PortsVeloCloudSdWan(IClientApiFactory clientApiFactory, ICacheTimeToLiveProviderFactory cacheTimeToLiveProviderFactory)
            : base(cacheTimeToLiveProviderFactory)
        {
            // Only the client factory is checked here; the cache factory is checked and stored by
            // the base constructor.
            this.clientApiFactory = clientApiFactory ?? throw new ArgumentNullException(nameof(clientApiFactory));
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
        /// Performs inventory to check if ports are supported for VeloCloud.
        /// </summary>
        /// <param name="inventorySettings">The polling settings for Ports inventory for VeloCloud.</param>
        /// <returns>The instance of <see cref="InventoryResultBase"/> class.</returns>
        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            var portsInventorySettings = SettingsHelper.ValidateInventorySettings<VlanIDsInventorySettings>(inventorySettings);

            // Either a password or an API key is enough, and no device-type check is made before
            // the API is contacted.
            if (portsInventorySettings.NodeOrchestratorInfo?.Orchestrator?.Type == Orion.Orchestrators.Common.Enums.OrchestratorType.VeloCloud &&
                (portsInventorySettings.NodeOrchestratorInfo?.Orchestrator?.Credential?.Password != null || portsInventorySettings.NodeOrchestratorInfo?.Orchestrator?.ApiKey?.ApiKey != null) &&
                portsInventorySettings.VlanIDs != null && portsInventorySettings.VlanIDs.Length != 0)
            {
                // Inventory uses the inventory cache lifetime and passes no polling interval.
                var ttlProvider = cacheTimeToLiveProviderFactory.GetCacheTimeToLiveProvider(CacheTimeToLiveType.Inventory);
                // Type must equal "wired" exactly, case included. A port qualifies when any of its
                // VLANs is requested. Example: a wired, enabled port on VLANs [5, 10] counts for
                // requested [10].
                var portsCount = GetEdgePorts(portsInventorySettings.NodeOrchestratorInfo, ttlProvider)
                    .Count(p => p.Type == "wired" && !p.Disabled && p.VlanIds.Intersect(portsInventorySettings.VlanIDs).Any());
                if (portsCount > 0)
                {
                    return InventoryPollerResult.SupportedResult;
                }
            }

            return InventoryPollerResult.NotSupportedResult;
        }

        /// <summary>
        /// Performs the polling of VeloCloud ports.
        /// </summary>
        /// <param name="pollerSettings">The polling settings for Ports poller for VeloCloud.</param>
        /// <returns>The polling result <see cref="NodePortsMapResult"/> class.</returns>
        protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
        {
            var result = new NodePortsMapResult
            {
                Outcome = ResultState.Fail
            };

            var portsPollerSettings = SettingsHelper.ValidatePollerSettings<VlanIDsPollerSettings>(pollerSettings);
            // Without VLANs to match nothing could be mapped, so polling is skipped before any API
            // call.
            if (portsPollerSettings.VlanIDs == null || portsPollerSettings.VlanIDs.Length == 0)
            {
                log.DebugFormat("No VLANs polled for node [IP:{0}]. Skipping the {1} polling.", this.Settings.TargetIP, PollerType);
                return result;
            }

            var orchestratorInfo = portsPollerSettings?.NodeOrchestratorInfo;
            if (orchestratorInfo == null)
            {
                log.WarnFormat("VeloCloud orchestrator info is missing for node [IP:{0}]. Skipping the {1} polling.", this.Settings.TargetIP, PollerType);
                return result;
            }

            // Polling passes its polling interval to the TTL factory, while inventory passes none.
            var ttlProvider = cacheTimeToLiveProviderFactory.GetCacheTimeToLiveProvider(CacheTimeToLiveType.Polling, portsPollerSettings.PollingInterval);
            // The filter is the same as in inventory. ToList materializes the sequence once for
            // the nested loops below.
            var edgePorts = GetEdgePorts(orchestratorInfo, ttlProvider)
                .Where(p => p.Type == "wired" && !p.Disabled && p.VlanIds.Intersect(portsPollerSettings.VlanIDs).Any())
                .ToList();

            var portInterfaceMap = new List<PortInterfaceMapItem>();
            foreach (var edgePort in edgePorts)
            {
                // Each VLAN on a matching port produces its own item, including VLANs outside the
                // requested list. Example: a port on VLANs [10, 20] with only 10 requested yields
                // two items.
                foreach (var edgePortVlanId in edgePort.VlanIds)
                {
                    // The checks sit inside the VLAN loop, so a bad port name is logged once for
                    // each of its VLANs.
                    if (string.IsNullOrWhiteSpace(edgePort.Name))
                    {
                        log.Warn("An empty port name detected. The port will be skipped.");
                        continue;
                    }

                    // The configured pattern must match only digits, because the matched text is
                    // parsed with int.Parse below and any other text throws.
                    var match = Regex.Match(edgePort.Name, TopologySettings.Instance.VeloCloudPortIdRegEx);
                    if (!match.Success)
                    {
                        log.WarnFormat("Unable to parse port ID from name '{0}'. The port will be skipped.", edgePort.Name);
                        continue;
                    }

                    var interfaceIndex = FindInterfaceIndex(edgePort.Name, edgePortVlanId, orchestratorInfo, portsPollerSettings.NodesInterfaces);
                    // Zero is the "not found" value from FindInterfaceIndex; the item is still
                    // added with IfIndex 0.
                    if (interfaceIndex == 0)
                    {
                        log.DebugFormat("Unable to map port '{0}' to SNMP interface in order to find index.", edgePort.Name);
                    }

                    portInterfaceMap.Add(new PortInterfaceMapItem
                    {
                        PortID = int.Parse(match.Value),
                        IfIndex = interfaceIndex,
                        VlanID = edgePortVlanId,
                        PortType = string.Equals(edgePort.PortMode, "access", StringComparison.OrdinalIgnoreCase) ? VlanPortType.Access :
                            string.Equals(edgePort.PortMode, "trunk", StringComparison.OrdinalIgnoreCase) ? VlanPortType.Trunk : VlanPortType.Unknown
                    });
                }
            }

            result.Map = portInterfaceMap.ToArray();

            // Success requires at least one item, and an empty map, such as after an HTTP failure
            // in GetEdgePorts, keeps the Fail outcome.
            if (result.Map.Length != 0)
            {
                result.Outcome = ResultState.Success;
            }
            else
            {
                log.WarnFormat("There are no ports polled for the VeloCloud node [IP:{0}].", this.Settings.TargetIP);
            }

            return result;
        }

        /// <summary>
        /// A client is created for each call from the orchestrator, and interfaces are requested by
        /// the node's device ID.
        /// </summary>
        private IEnumerable<EdgeInterface> GetEdgePorts(NodeOrchestratorInfo nodeOrchestratorInfo, ICacheTimeToLiveProvider ttlProvider)
        {
            var clientApi = clientApiFactory.CreateClientApiForNode(ttlProvider, nodeOrchestratorInfo.Orchestrator);

            try
            {
                log.DebugFormat("Getting ports for VeloCloud node [IP:{0}]...", this.Settings.TargetIP);
                // .Result runs inside the try block, so a faulted task's AggregateException is
                // caught by the filter below.
                return clientApi.GetEdgeInterfacesAsync(nodeOrchestratorInfo.DeviceId).Result;
            }
            catch (AggregateException ae) when (ae.InnerException is HttpRequestException httpRequestException)
            {
                log.ErrorFormat("Unable to get ports for VeloCloud node [IP:{0}]. Exception: {1}", this.Settings.TargetIP, httpRequestException.Message);
                // An HTTP failure yields an empty sequence, which leads to not supported in
                // inventory and to a Fail result in polling. Other exceptions propagate.
                return Enumerable.Empty<EdgeInterface>();
            }
        }

        /// <summary>
        /// The API port name is turned into an SNMP interface name, and that name is looked up in
        /// the node's interfaces to get its index; 0 means no match.
        /// </summary>
        private int FindInterfaceIndex(string portName, int vlanId, NodeOrchestratorInfo nodeOrchestratorInfo, IEnumerable<TopologyInterface> nodesInterfaces)
        {
            // With no known SNMP interfaces there is nothing to match, so the mappings are not
            // consulted.
            if (nodesInterfaces == null || !nodesInterfaces.Any())
            {
                return 0;
            }

            string interfaceName;
            if (ApiToSnmpInterfacesMappingByNodeId.TryGetValue(nodeOrchestratorInfo.NodeId, out var apiToSnmpInterfacesMapping) &&
                apiToSnmpInterfacesMapping.TryGetValue(portName, out var interfaceNameFromNodeMapping))
            {
                // A per-node entry for this port name wins over every other source.
                interfaceName = interfaceNameFromNodeMapping;
            }
            else if (!string.IsNullOrEmpty(nodeOrchestratorInfo.DeviceModel) && ApiToSnmpInterfacesMappingByModel.TryGetValue(nodeOrchestratorInfo.DeviceModel, out var apiToSnmpInterfaceNamesMapping) &&
                     apiToSnmpInterfaceNamesMapping.TryGetValue(portName, out var interfaceNameFromDefaultMapping))
            {
                // The per-model map is used only when the node has no entry for the port and the
                // device model is not empty.
                interfaceName = interfaceNameFromDefaultMapping;
            }
            else if (portName.Equals("GE1"))
            {
                interfaceName = "br-management";
            }
            else
            {
                interfaceName = $"br-network{vlanId}";
            }

            log.DebugFormat("API to SNMP interface mapping result for node [ID:{0}]: {1} -> {2}", nodeOrchestratorInfo.NodeId, portName, interfaceName);
            // The name comparison is exact and case-sensitive; the first matching interface
            // supplies the index, and no match returns 0.
            return nodesInterfaces.FirstOrDefault(i => i.InterfaceName.Equals(interfaceName))?.InterfaceIndex ?? 0;
        }
    }
}
