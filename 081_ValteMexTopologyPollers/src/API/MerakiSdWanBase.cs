/*
 * Base for Meraki SD-WAN topology pollers that gives derived classes a cache lifetime factory and
 * two helpers. IsAppliance checks whether an SNMP sysObjectId falls within a numeric appliance
 * range. GetNetworkId finds the network of the polled device by matching its serial among the
 * organization's device statuses, ignoring case.
 */
using System;
using System.Linq;

using ValteMex.Orion.Orchestrators.Common.API.Caching;
using ValteMex.Orion.Orchestrators.Common.Models;
using ValteMex.Orion.Orchestrators.Meraki.Api;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Topology.Pollers.SNMP;

namespace ValteMex.Topology.Pollers.API
{
    public abstract class MerakiSdWanBase : TopologyPollerBase
    {
        /// <summary>
        /// Set once by the constructor, which rejects null, so derived classes can use it without
        /// checking.
        /// </summary>
        protected ICacheTimeToLiveProviderFactory cacheTimeToLiveProviderFactory;
        private static readonly string[] ProductTypes = new[] { "appliance" };

        protected MerakiSdWanBase(ICacheTimeToLiveProviderFactory cacheTimeToLiveProviderFactory)
        {
            this.cacheTimeToLiveProviderFactory = cacheTimeToLiveProviderFactory ?? throw new ArgumentNullException(nameof(cacheTimeToLiveProviderFactory));
        }

        /// <summary>
        /// Returns true only when the id starts with the prefix and the remainder parses as an
        /// integer from 100 to 199. For example, the prefix followed by "150" gives true, "99"
        /// gives false, and "150.3" fails to parse and gives false. A null or whitespace id gives
        /// false.
        /// </summary>
        protected bool IsAppliance(string sysObjectId)
        {
            const string MERAKI_APPLIANCES_SYS_OBJECT_ID_PATTERN = "1.3.6.1.4.1.29671.2.";

            if (string.IsNullOrWhiteSpace(sysObjectId) || !sysObjectId.StartsWith(MERAKI_APPLIANCES_SYS_OBJECT_ID_PATTERN))
            {
                return false;
            }

            return int.TryParse(sysObjectId.Replace(MERAKI_APPLIANCES_SYS_OBJECT_ID_PATTERN, string.Empty), out int intSysObjectId)
                && intSysObjectId >= 100
                && intSysObjectId < 200;
        }

        /// <summary>
        /// With no product types given, only appliances are searched. If the serial matches
        /// nothing, FirstOrDefault gives null and null is returned.
        /// </summary>
        protected string GetNetworkId(IClientAPI clientApi, NodeOrchestratorInfo nodeOrchestratorInfo, string[] productTypes = null)
        {
            log.DebugFormat("Getting network identifier (networkId) for Meraki node [IP:{0}]...", this.Settings.TargetIP);

            // Result blocks on the request, and a failure is not caught here, so it propagates to
            // the caller.
            var networkId = clientApi.GetDeviceStatusesAsync(
                nodeOrchestratorInfo.Orchestrator.OrganizationId,
                productTypes ?? ProductTypes)
                .Result.FirstOrDefault(
                    d => string.Equals(nodeOrchestratorInfo.DeviceId, d.Serial, StringComparison.OrdinalIgnoreCase))?.NetworkId;

            return networkId;
        }
    }
}
