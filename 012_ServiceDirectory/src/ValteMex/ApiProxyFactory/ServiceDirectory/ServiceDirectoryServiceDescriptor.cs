/*
 * Describes how to reach the service directory endpoint through a fixed path, port details taken
 * from a port provider, and certificate settings applied to WCF channel factories.
 * ServiceDirectoryServiceDescriptorProvider reads these getters when it builds an endpoint
 * descriptor.
 */
using System;
using System.ServiceModel;
using ValteMex.ApiProxyFactory.ProtocolSupport.Wcf;
using ValteMex.Orion.Channels.Security;
using ValteMex.Orion.Security;
using ValteMex.ServiceDirectory.Client.Contract;

namespace ValteMex.ApiProxyFactory.ServiceDirectory
{
    internal class ServiceDirectoryServiceDescriptor
    {
        private readonly string _endpointPath;
        private readonly IPortProvider _portProvider;
        private readonly ICertificateProvider _certificateProvider;

        public ServiceDirectoryServiceDescriptor(string endpointPath, IPortProvider portProvider,
            ICertificateProvider certificateProvider)
        {
            _endpointPath = endpointPath ?? throw new ArgumentNullException(nameof(endpointPath));
            _portProvider = portProvider ?? throw new ArgumentNullException(nameof(portProvider));
            _certificateProvider =
                certificateProvider ?? throw new ArgumentNullException(nameof(certificateProvider));
        }

        public string GetEndpointPath() => _endpointPath;

        /// <summary>
        /// Delegates on each call without caching, so whatever the provider returns at call time is
        /// used.
        /// </summary>
        public int GetPortNumber() => _portProvider.GetPortNumber();

        public bool GetPortSharingFlag() => _portProvider.GetPortSharingFlag();

        public bool GetDynamicPortFlag() => _portProvider.GetDynamicPortFlag();

        public void ChannelFactoryDecorator(ChannelFactory channelFactory)
        {
            var credentials = channelFactory.Credentials;
            // A channel factory without credentials is left unchanged instead of failing.
            if (credentials == null)
            {
                return;
            }

            credentials.ConfigureCertificateAuthentication(_certificateProvider);
        }
    }
}
