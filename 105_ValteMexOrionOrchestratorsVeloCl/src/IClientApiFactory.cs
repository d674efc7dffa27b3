/*
 * Declares three ways to build a VeloCloud API client: from an explicit endpoint and credentials,
 * from an orchestrator model, or from an orchestrator node id. Each one also takes a cache
 * time-to-live provider.
 */
using ValteMex.Orion.Orchestrators.Common.API.Caching;
using ValteMex.Orion.Orchestrators.Common.Models;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api
{
    public interface IClientApiFactory
    {
        IClientApi CreateClientApi(ICacheTimeToLiveProvider cacheTimeToLiveProvider, string endpoint, string userName, string password, string apiToken);
        IClientApi CreateClientApiForNode(ICacheTimeToLiveProvider cacheTimeToLiveProvider, Orchestrator orchestrator);
		IClientApi CreateClientApiForNode(ICacheTimeToLiveProvider cacheTimeToLiveProvider, int orchestratorNodeId);
	}
}
