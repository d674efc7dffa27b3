/*
 * Reports the VLANs of a VeloCloud edge by querying the VeloCloud orchestrator API for the edge's
 * networks. Inventory requires a VeloCloud orchestrator with either a password or an API key, then
 * asks GetEdgeVlans, using the inventory cache lifetime, for at least one network. Polling calls
 * the same helper with a lifetime based on the polling interval and maps each network to a
 * VlanItem whose status follows the network's Disabled flag. GetEdgeVlans builds a fresh client
 * per call and turns an HTTP failure into an empty array, so both callers receive a sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using ValteMex.Orion.Orchestrators.Common.API.Caching;
using ValteMex.Orion.Orchestrators.Common.Enums;
using ValteMex.Orion.Orchestrators.Common.Models;
using ValteMex.Orion.Orchestrators.VeloCloud.Api;
using ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.ResultModels;
using ValteMex.Orion.Orchestrators.VeloCloud.Common;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Topology.Pollers.Settings;

namespace ValteMex.Topology.Pollers.API
{
    public class VlansVeloCloudSdWan : VeloCloudSdWanBase
    {
        public const string PollerType = "N.Topology_Vlans.REST.VeloCloudSdWan";

        private readonly PollerDescription description = new PollerDescription
        {
            PollerType = PollerType,
            ResultType = nameof(NodeVlansResult),
        };

        private readonly IClientApiFactory clientApiFactory;

        public VlansVeloCloudSdWan()
            : this(new ClientApiFactory(), new CacheTimeToLiveProviderFactory(OrchestratorsVeloCloudSettings.Instance))
        {
        }

        public VlansVeloCloudSdWan(IClientApiFactory clientApiFactory, ICacheTimeToLiveProviderFactory cacheTimeToLiveProviderFactory)
            : base(cacheTimeToLiveProviderFactory)
        {
            this.clientApiFactory = clientApiFactory ?? throw new ArgumentNullException(nameof(clientApiFactory));
        }

        public override PollerDescription Description => description;

        protected override PollerResultBase CreateResultInstance() => new NodeVlansResult();

        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            var topologyInventorySettings = inventorySettings.ValidateInventorySettings<TopologyInventorySettings>();
            var nodeOrchestratorInfo = topologyInventorySettings.NodeOrchestratorInfo;

            // && binds tighter than ||, so this reads as not VeloCloud, or neither password nor
            // API key; a node that has only an API key therefore passes.
            if (nodeOrchestratorInfo?.Orchestrator?.Type != OrchestratorType.VeloCloud
                || topologyInventorySettings.NodeOrchestratorInfo?.Orchestrator?.Credential?.Password == null && topologyInventorySettings.NodeOrchestratorInfo?.Orchestrator?.ApiKey?.ApiKey == null)
                return InventoryPollerResult.NotSupportedResult;

            var cacheTimeToLiveProvider = this.cacheTimeToLiveProviderFactory.GetCacheTimeToLiveProvider(CacheTimeToLiveType.Inventory);

            // A failed request yields the empty array from GetEdgeVlans, so it counts as 0 here
            // and reports NotSupported.
            if (GetEdgeVlans(topologyInventorySettings.NodeOrchestratorInfo, cacheTimeToLiveProvider).Count() <= 0)
                return InventoryPollerResult.NotSupportedResult;

            return InventoryPollerResult.SupportedResult;
        }

        protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
        {
            var pollerResult = new NodeVlansResult { Outcome = ResultState.Plugin_Warn_NoData };

            var vlanPollerSettings = pollerSettings.ValidatePollerSettings<VlanPollerSettings>();
            var nodeOrchestratorInfo = vlanPollerSettings.NodeOrchestratorInfo;
            if (nodeOrchestratorInfo == null)
            {
                log.WarnFormat("VeloCloud orchestrator info is missing for node [IP:{0}]. Skipping the {1} polling.", Settings.TargetIP, PollerType);

                return pollerResult;
            }

            var cacheTimeToLiveProvider = this.cacheTimeToLiveProviderFactory.GetCacheTimeToLiveProvider(CacheTimeToLiveType.Polling, vlanPollerSettings.PollingInterval);
            // For example, a network with Disabled true becomes VlanStatus.Disabled and one with
            // Disabled false becomes Active; VlanID is taken from the network's VlanId.
            pollerResult.Vlans = GetEdgeVlans(nodeOrchestratorInfo, cacheTimeToLiveProvider).Select(v => new VlanItem()
            {
                VlanID = v.VlanId,
                VlanName = v.Name,
                VlanStatus = v.Disabled ? Topology.Common.Models.Enums.VlanStatus.Disabled : Topology.Common.Models.Enums.VlanStatus.Active,
            }).ToArray();

            // An empty list keeps the no-data warning set at the start and is only logged.
            if (pollerResult.Vlans.Length != 0)
            {
                pollerResult.Outcome = ResultState.Success;
                return pollerResult;
            }

            log.WarnFormat("There are no VLANs polled for the VeloCloud node [IP:{0}].", Settings.TargetIP);

            return pollerResult;
        }

        private IEnumerable<EdgeNetwork> GetEdgeVlans(NodeOrchestratorInfo nodeOrchestratorInfo, ICacheTimeToLiveProvider ttlProvider)
        {
            var api = this.clientApiFactory.CreateClientApiForNode(ttlProvider, nodeOrchestratorInfo.Orchestrator);
            try
            {
                log.DebugFormat("Getting VLANs for VeloCloud node [IP:{0}]...", Settings.TargetIP);
                // Result blocks and wraps failures in AggregateException; only an inner
                // HttpRequestException is caught, and other errors reach the caller.
                return api.GetEdgeNetworksAsync(nodeOrchestratorInfo.DeviceId).Result;
            }
            catch (AggregateException ex) when (ex.InnerException is HttpRequestException httpRequestException)
            {
                log.ErrorFormat("Unable to get VLANs for VeloCloud node [IP:{0}]. Exception: {1}", Settings.TargetIP, httpRequestException.Message);
            }

            // Returning an empty array lets DoInventory count and DoPoll select without a null
            // check.
            return new EdgeNetwork[] { };
        }
    }
}
