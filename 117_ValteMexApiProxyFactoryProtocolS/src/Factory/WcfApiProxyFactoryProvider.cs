/*
 * Builds an API proxy factory for WCF services from a strongly typed endpoint descriptor provider.
 * The provider is wrapped so it satisfies the general endpoint descriptor provider interface. The
 * wrapper and a single WCF protocol support provider are then handed to a root pool that backs the
 * returned factory.
 */
using System;
using System.Threading.Tasks;
using ValteMex.Logging;

namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf.Factory
{
    /// <summary>
    /// Simplified implementation of <see cref="IApiProxyFactory{TServiceDescriptor}"/> for WCF services.
    /// </summary>
    public sealed class WcfApiProxyFactoryProvider
    {
        /// <summary>
        /// Creates an implementation of <see cref="IApiProxyFactory{TServiceDescriptor}"/> using an instance of
        /// <see cref="IWcfEndpointDescriptorProvider{TServiceDescriptor}"/> passed as a parameter.
        /// </summary>
        /// <param name="endpointDescriptorProvider">An implementation of <see cref="IWcfEndpointDescriptorProvider{TServiceDescriptor}"/>
        /// for creating <see cref="ApiProxyFactory{TServiceDescriptor}"/></param>
        public IApiProxyFactory<TServiceDescriptor> CreateApiProxyFactory<TServiceDescriptor>(
            IWcfEndpointDescriptorProvider<TServiceDescriptor> endpointDescriptorProvider
        )
        {
			if (endpointDescriptorProvider == null)
				throw new ArgumentNullException(nameof(endpointDescriptorProvider));

            var wcfEndpointDescriptorProviderWrapper = new WcfEndpointDescriptorProviderWrapper<TServiceDescriptor>(
                endpointDescriptorProvider
			);
            var wcfProtocolSupportProvider = new WcfProtocolSupportProvider();
            // The protocol support array holds only the WCF provider, so endpoints are served
            // solely through it.
            var apiProxyFactory = new ApiProxyFactory<TServiceDescriptor>(new RootPool<TServiceDescriptor>(
                wcfEndpointDescriptorProviderWrapper,
                new IProtocolSupportProvider[]
                    {
                        wcfProtocolSupportProvider
                    }
            ));

            return apiProxyFactory;
        }

		/// <summary>
		/// Adapts the typed provider to the general interface; awaiting lets the WCF descriptor be
		/// returned as the base endpoint descriptor type, since a Task of a derived type does not
		/// convert to a Task of its base.
		/// </summary>
		private class WcfEndpointDescriptorProviderWrapper<TServiceDescriptor> : IEndpointDescriptorProvider<TServiceDescriptor>
        {
            private readonly IWcfEndpointDescriptorProvider<TServiceDescriptor> _wrapped;

            public WcfEndpointDescriptorProviderWrapper(IWcfEndpointDescriptorProvider<TServiceDescriptor> wrapped)
            {
                _wrapped = wrapped;
            }

            public async Task<IEndpointDescriptor> GetEndpointDescriptorAsync(TServiceDescriptor serviceDescriptor)
            {
                // ConfigureAwait(false) keeps the continuation off any captured synchronization
                // context.
                return await _wrapped.GetEndpointDescriptorAsync(serviceDescriptor).ConfigureAwait(false);
            }
        }
    }
}
