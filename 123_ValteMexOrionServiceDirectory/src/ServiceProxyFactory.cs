/*
 * Public entry point that builds API proxies from a public directory query. The shared instance
 * chains the directory client into the endpoint descriptor provider, that into a root pool whose
 * only protocol support is WCF, and the pool into a generic proxy factory. Each call converts the
 * query to its internal form and passes it to the generic service proxy factory with the local
 * settings.
 */
using System;
using ValteMex.ApiProxyFactory;
using ValteMex.ApiProxyFactory.ProtocolSupport.Wcf;
using ValteMex.ApiProxyFactory.ServiceDirectory;

namespace ValteMex.Orion.ServiceDirectory
{
    public sealed class ServiceProxyFactory : IServiceProxyFactory
    {
        private static readonly Lazy<ServiceProxyFactory> LazyInstance = new Lazy<ServiceProxyFactory>(
            () => new ServiceProxyFactory(new ApiProxyFactory<ServiceDirectoryQueryInternal>(new RootPool<ServiceDirectoryQueryInternal>(new EndpointDescriptorProvider(ServiceDirectoryClient.Instance), new IProtocolSupportProvider[] { new WcfProtocolSupportProvider() }))));

        /// <summary>
        /// As a static field initializer, this reads LazyInstance.Value during type initialization,
        /// so the whole chain is built when the type is first touched, not on first use.
        /// </summary>
        public static IServiceProxyFactory Instance = LazyInstance.Value;

        internal ServiceProxyFactory(IApiProxyFactory<ServiceDirectoryQueryInternal> apiProxyFactory)
        {
            _serviceProxyFactory = new ServiceProxyFactory<ServiceDirectoryQueryInternal>(apiProxyFactory, new ServiceProxyFactorySettings());
        }

        public IApiProxy<TApi> CreateApiProxy<TApi>(ServiceDirectoryQuery serviceDirectoryQuery) where TApi : class
        {
            return _serviceProxyFactory.CreateApiProxy<TApi>(ServiceDirectoryQueryInternal.Create(serviceDirectoryQuery));
        }

        private readonly ServiceProxyFactory<ServiceDirectoryQueryInternal> _serviceProxyFactory;
    }
}
