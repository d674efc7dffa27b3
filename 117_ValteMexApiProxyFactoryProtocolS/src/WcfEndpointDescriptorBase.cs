using System;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf
{
    /// <summary>
    /// Base class for <see cref="IWcfEndpointDescriptor"/> implementations. It defines common properties which can be specified for a WCF service endpoint.
    /// </summary>
    public abstract class WcfEndpointDescriptorBase<TEndpointDescriptor> : IWcfEndpointDescriptor where TEndpointDescriptor : IWcfEndpointDescriptor
    {
        /// <summary>
        /// ConnectionType must match the protocol support's type, or the channel pool constructor
        /// throws.
        /// </summary>
        public abstract string ConnectionType { get; }
        public abstract bool Equals(IEndpointDescriptor other);
        public string EndpointPath { get; set; }
        public TransportSecurity TransportSecurity { get; set; }
        public ClientAuthenticationMode ClientAuthenticationMode { get; set; }
        public ClientCredentialType ClientCredentialType { get; set; }

        /// <summary>
        /// Customize <see cref="ChannelFactory"/>. It is called after the default initialization but before <see cref="ChannelFactory.Open()"/>.
        /// </summary>
        public Action<ChannelFactory, WcfEndpointDescriptorBase<TEndpointDescriptor>, ServiceEndpoint> WcfChannelFactoryDecorator { get; set; }
        
        /// <summary>
        /// Customize WCF channel / service client. It is called after the default initialization but before <see cref="ICommunicationObject.Open"/>.
        /// </summary>
        public Action<IClientChannel, WcfEndpointDescriptorBase<TEndpointDescriptor>> WcfChannelDecorator { get; set; }
    }
}
