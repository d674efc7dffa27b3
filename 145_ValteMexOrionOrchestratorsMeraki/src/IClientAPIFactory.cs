using ValteMex.Orion.Orchestrators.Common.API.Caching;

namespace ValteMex.Orion.Orchestrators.Meraki.Api
{
    /// <summary>
    /// Client API factory for Meraki devices
    /// </summary>
    public interface IClientAPIFactory
    {
        /// <summary>
        /// Creates an API client bound to one API key and organization. The cache lifetime provider
        /// sets how long results are cached, and nodeId may be null.
        /// </summary>
        IClientAPI CreateClientAPI(string apiKey, string organizationId, ICacheTimeToLiveProvider cacheTimeToLiveProvider, int? nodeId);
    }
}
