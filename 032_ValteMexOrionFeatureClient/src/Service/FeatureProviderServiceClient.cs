/*
 * Adapts a channel proxy to IFeatureProviderService by forwarding each GetFeatures call through
 * Invoke. The client owns the proxy, so disposing the client disposes the proxy.
 */
namespace ValteMex.Orion.Feature.Client.Service
{
    using Core.Common;
    using System;
    using System.Collections.Generic;

    internal class FeatureProviderServiceClient : IFeatureProviderService
    {
        private readonly IChannelProxy<IFeatureProviderService> _proxy;

        public FeatureProviderServiceClient(ChannelProxy<IFeatureProviderService> channelProxy)
        {
            _proxy = channelProxy ?? throw new ArgumentNullException(nameof(channelProxy));
        }

        public void Dispose()
        {
            _proxy.Dispose();
        }

        public IEnumerable<string> GetFeatures(OrionServerLicenseContext featureSet)
        {
            return _proxy.Invoke(x => x.GetFeatures(featureSet));
        }
    }
}
