/*
 * Reports the VLANs of a Meraki SD-WAN appliance by asking the Meraki cloud API rather than the
 * device itself. Inventory accepts a node only when its SysObjectID is an appliance, its
 * orchestrator is Meraki with a password, and the API returns at least one VLAN. Polling builds a
 * client whose cache lifetime is tied to the polling interval, resolves the network through the
 * base class and maps each VLAN to a VlanItem. In both paths an HTTP failure is logged and treated
 * like an empty VLAN list.
 */
using System;
using System.Linq;
using System.Net.Http;
using ValteMex.Orion.Orchestrators.Common.API.Caching;
using ValteMex.Orion.Orchestrators.Common.Enums;
using ValteMex.Orion.Orchestrators.Common.Models;
using ValteMex.Orion.Orchestrators.Meraki.Api;
using ValteMex.Orion.Orchestrators.Meraki.Common;
using ValteMex.Orion.Orchestrators.Meraki.Common.Models;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Topology.Pollers.Settings;

namespace ValteMex.Topology.Pollers.API
{
    public class VlansMerakiSdWan : MerakiSdWanBase
    {
        public const string PollerType = "N.Topology_Vlans.REST.MerakiSdWan";

        /// <summary>
        /// Built once per instance and returned by Description, pairing the poller type string with
        /// the NodeVlansResult result type.
        /// </summary>
        private readonly PollerDescription description = new PollerDescription
        {
            PollerType = PollerType,
            ResultType = nameof(NodeVlansResult),
        };

        private readonly IClientAPIFactory clientApiFactory;

        /// <summary>
        /// The parameterless path wires the production client factory and a TTL factory built from
        /// the Meraki settings singleton; the second constructor lets callers inject both.
        /// </summary>
        public VlansMerakiSdWan()
            : this(new ClientAPIFactory(), new CacheTimeToLiveProviderFactory(OrchestratorsMerakiSettings.Instance))
        {
        }

        public VlansMerakiSdWan(IClientAPIFactory clientApiFactory, ICacheTimeToLiveProviderFactory cacheTimeToLiveProviderFactory)
            : base(cacheTimeToLiveProviderFactory)
        {
            this.clientApiFactory = clientApiFactory ?? throw new ArgumentNullException(nameof(clientApiFactory));
            this.cacheTimeToLiveProviderFactory = cacheTimeToLiveProviderFactory ?? throw new ArgumentNullException(nameof(cacheTimeToLiveProviderFactory));
        }

        public override PollerDescription Description => description;

        protected override PollerResultBase CreateResultInstance() => new NodeVlansResult();

        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            var topologyInventorySettings = inventorySettings.ValidateInventorySettings<TopologyInventorySettings>();

            // These checks run before any network call, and the null-conditional chain turns a
            // missing orchestrator, credential or password into NotSupported instead of a
            // NullReferenceException.
            if (!IsAppliance(topologyInventorySettings.SysObjectID)
                || topologyInventorySettings.NodeOrchestratorInfo?.Orchestrator?.Type != OrchestratorType.Meraki
                || topologyInventorySettings.NodeOrchestratorInfo?.Orchestrator?.Credential?.Password == null)
                return InventoryPollerResult.NotSupportedResult;

            var nodeOrchestratorInfo = topologyInventorySettings.NodeOrchestratorInfo;
            var cacheTimeToLiveProvider = cacheTimeToLiveProviderFactory.GetCacheTimeToLiveProvider(CacheTimeToLiveType.Inventory);
            var api = this.clientApiFactory.CreateClientAPI(nodeOrchestratorInfo.Orchestrator.Credential.Password, nodeOrchestratorInfo.Orchestrator.OrganizationId, cacheTimeToLiveProvider, nodeOrchestratorInfo.NodeId);
            var networkId = this.GetNetworkId(api, nodeOrchestratorInfo);

            var vlansCount = 0;
            try
            {
                log.DebugFormat("Getting VLANs for Meraki node [IP:{0}]...", Settings.TargetIP);
                // Result blocks on the async call, so a failure arrives wrapped in an
                // AggregateException; the filter below catches it only when the inner exception is
                // an HttpRequestException, and anything else propagates.
                vlansCount = api.GetNetworkApplianceVlansAsync(networkId).Result.Length;
            }
            catch (AggregateException ex) when (ex.InnerException is HttpRequestException httpRequestException)
            {
                log.ErrorFormat("Unable to get VLANs for Meraki node [IP:{0}]. Exception: {1}", Settings.TargetIP, httpRequestException.Message);
            }

            // A failed request leaves the count at 0, so an unreachable API and an appliance with
            // no VLANs both report NotSupported.
            if (vlansCount <= 0)
                return InventoryPollerResult.NotSupportedResult;

            return InventoryPollerResult.SupportedResult;
        }

        protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
        {
            // Starting from the no-data warning means every early return and every empty fetch
            // reports that outcome without another assignment.
            var pollerResult = new NodeVlansResult { Outcome = ResultState.Plugin_Warn_NoData };

            var vlanPollerSettings = pollerSettings.ValidatePollerSettings<VlanPollerSettings>();
            var nodeOrchestratorInfo = vlanPollerSettings?.NodeOrchestratorInfo;
            if (nodeOrchestratorInfo == null)
            {
                log.WarnFormat("Meraki orchestrator info is missing for node [IP:{0}]. Skipping the {1} polling.", Settings.TargetIP, PollerType);

                return pollerResult;
            }

            // The polling TTL is derived from the node's polling interval, unlike inventory, which
            // passes only the inventory TTL type.
            var cacheTimeToLiveProvider = cacheTimeToLiveProviderFactory.GetCacheTimeToLiveProvider(CacheTimeToLiveType.Polling, vlanPollerSettings.PollingInterval);
            var api = this.clientApiFactory.CreateClientAPI(nodeOrchestratorInfo.Orchestrator.Credential.Password, nodeOrchestratorInfo.Orchestrator.OrganizationId, cacheTimeToLiveProvider, nodeOrchestratorInfo.NodeId);
            var networkId = this.GetNetworkId(api, nodeOrchestratorInfo, vlanPollerSettings.NodeOrchestratorProductTypes);

            try
            {
                log.DebugFormat("Getting VLANs for Meraki node [IP:{0}]...", Settings.TargetIP);
                // Every VLAN is marked Active because no status field from the API is read here.
                pollerResult.Vlans = api.GetNetworkApplianceVlansAsync(networkId).Result.Select(v => new VlanItem()
                {
                    VlanID = v.Id,
                    VlanName = v.Name,
                    VlanStatus = Topology.Common.Models.Enums.VlanStatus.Active
                }).ToArray();
            }
            catch (AggregateException ex) when (ex.InnerException is HttpRequestException httpRequestException)
            {
                log.ErrorFormat("Unable to get VLANs for Meraki node [IP:{0}]. Exception: {1}", Settings.TargetIP, httpRequestException.Message);
            }

            // If the catch ran, Vlans still holds whatever NodeVlansResult set initially; only a
            // non-empty array upgrades the outcome to Success.
            if (pollerResult.Vlans.Length != 0)
            {
                pollerResult.Outcome = ResultState.Success;
                return pollerResult;
            }

            log.WarnFormat("There are no VLANs polled for the Meraki node [IP:{0}].", Settings.TargetIP);

            return pollerResult;
        }
    }
}
