/*
 * Settings contract for the orchestrator integration, combining rate-limiter, cache time-to-live
 * and HTTP connection settings with its own port, auth cookie lifetime and interface-name
 * mappings.
 */
using System.Collections.Generic;
using ValteMex.Orion.Orchestrators.Common.API.Caching;
using ValteMex.Orion.Orchestrators.Common.API.RateLimiting;
using ValteMex.Orion.Core.Common.REST;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Common
{
    public interface IOrchestratorsVeloCloudSettings
        : IOrchestratorsRateLimiterSettings, ICacheTimeToLiveSettings, IHttpClientConnectionSettings
    {
        int HttpPort { get; }

        System.TimeSpan AuthCookieExpiration { get; }

        string ApiToSnmpInterfacesMappingByModelJson { get; }

        string ApiToSnmpInterfacesMappingByNodeIdJson { get; }

        /// <summary>
        /// Parsed form of the Json string above, keyed by model name; each inner map goes from API
        /// interface name to SNMP interface name.
        /// </summary>
        IDictionary<string, IDictionary<string, string>> ApiToSnmpInterfacesMappingByModel { get; }

        IDictionary<int, IDictionary<string, string>> ApiToSnmpInterfacesMappingByNodeId { get; }
    }
}
