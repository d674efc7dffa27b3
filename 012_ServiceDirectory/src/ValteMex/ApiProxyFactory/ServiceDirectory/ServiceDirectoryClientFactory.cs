/*
 * Builds service directory clients that reach a local WCF endpoint and are backed by a file cache.
 * Create makes a fixed retry strategy with a 90 second timeout and a 10 second delay. It asks the
 * shared static proxy factory for an IServiceDirectory proxy using the static descriptor. It then
 * combines the proxy's Api with a new local cache object into the returned client.
 */
using System;
using System.IO;
using Microsoft.Practices.TransientFaultHandling;
using ValteMex.ApiProxyFactory.ProtocolSupport.Wcf;
using ValteMex.Orion.Security;
using ValteMex.ServiceDirectory.Client;
using ValteMex.ServiceDirectory.Client.Contract;
using ValteMex.ServiceDirectory.Contract;
using ValteMex.ServiceDirectory.LocalCache;
using ValteMex.ServiceDirectory.LocalCache.Dal;

namespace ValteMex.ApiProxyFactory.ServiceDirectory
{
    public interface IServiceDirectoryClientFactory
    {
        ServiceDirectoryClient Create();
    }

    public class ServiceDirectoryClientFactory : IServiceDirectoryClientFactory
    {
        private const string EndpointPath = "/ValteMex/ServiceDirectory/Orion";

        public ServiceDirectoryClient Create()
        {
            // The timeout and delay here are fixed, and unlike ServiceProxyFactory there is no
            // per-call override or clamping.
            var retryStrategy = new TimeoutRetryStrategy(_defaultConnectionRetryTimeoutDefault,
                _defaultConnectionRetryAttemptDelayDefault);

            var proxy = _apiProxyFactory.Create<IServiceDirectory>(_serviceDirectoryServiceDescriptionInfo, retryStrategy);

            // The local cache is a JSON file named serviceDirectory.json under
            // CommonApplicationData\ValteMex\Orion, shared by every process that uses this
            // factory.
            var cache = new ServiceDirectoryLocalCache(
                new JsonServiceDirectoryLocalCacheDal(_serviceDirectoryPollerAppDataBasePath, "serviceDirectory.json", true));

            var client = new ServiceDirectoryClient(proxy.Api, cache);

            return client;
        }

        /// <summary>
        /// Static initializers run in textual order, so this field must stay above
        /// _serviceDirectoryPollerAppDataBasePath, which reads it. Moving it below would pass null
        /// to Path.Combine during type initialization and throw.
        /// </summary>
        private static readonly string _valteMexAppDataBasePath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex");

        private static readonly string _serviceDirectoryPollerAppDataBasePath =
            Path.Combine(_valteMexAppDataBasePath, "Orion");

        private static readonly TimeSpan _defaultConnectionRetryTimeoutDefault = TimeSpan.FromSeconds(90.0);
        private static readonly TimeSpan _defaultConnectionRetryAttemptDelayDefault = TimeSpan.FromSeconds(10.0);

        /// <summary>
        /// Created once per process and shared by every Create call, so the same port and
        /// certificate provider instances serve all clients.
        /// </summary>
        private static readonly ServiceDirectoryServiceDescriptor _serviceDirectoryServiceDescriptionInfo =
            new ServiceDirectoryServiceDescriptor(EndpointPath, new PortProvider(), new OrionCertificateProvider());

        /// <summary>
        /// The pool gets a descriptor provider and WCF as its single protocol support provider, so
        /// the descriptor is turned into a WCF endpoint.
        /// </summary>
        private static readonly ApiProxyFactory<ServiceDirectoryServiceDescriptor> _apiProxyFactory =
            new ApiProxyFactory<ServiceDirectoryServiceDescriptor>(
                new RootPool<ServiceDirectoryServiceDescriptor>(new ServiceDirectoryServiceDescriptorProvider(),
                    new IProtocolSupportProvider[] { new WcfProtocolSupportProvider() }));
    }
}
