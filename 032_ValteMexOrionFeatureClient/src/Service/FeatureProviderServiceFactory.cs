/*
 * Builds a new feature provider service client on each Create call, pointing a channel proxy at
 * the license server host on a fixed TCP port. The host name is loaded through ProxyConfiguration
 * and cached for thirty seconds under its own key, so frequent Create calls do not reload it each
 * time. The caller owns the returned client and disposes it.
 */
namespace ValteMex.Orion.Feature.Client.Service
{
    using System;
    using Caching;
    using ValteMex.Orion.Licensing.Client;
    using Microsoft.Extensions.Caching.Memory;

    public sealed class FeatureProviderServiceFactory : IFeatureProviderServiceFactory
    {
        public const string ServiceId = "FeatureProvider.Service";

        private readonly ICacheProvider _cacheProvider;

        private const string FeatureProviderHostNameKey = "feature.provider.hostname.cache";

        public FeatureProviderServiceFactory(
            ICacheProvider cacheProvider)
        {
            _cacheProvider = cacheProvider;
        }

        public IFeatureProviderService Create()
        {
            string hostname = _cacheProvider.GetCache().GetOrCreateWithoutOptionsOverriding(
                                     FeatureProviderHostNameKey,
                                     ProxyConfiguration.LoadLicenseServerHostName,
                                     entry => entry.AbsoluteExpirationRelativeToNow = TimeSpan.FromSeconds(30)) ??
                                 "localhost";
            
            const int port = 17777;
            var featureServerSvcAddress = new Uri(string.Format("net.tcp://{0}:{1}/orion/licensing/featureserver", hostname, port));
            var channelProxy = ProxyConfiguration.CreateProxy<IFeatureProviderService>(featureServerSvcAddress);
            return new FeatureProviderServiceClient(channelProxy);
        }
    }
}
