using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace ValteMex.InformationService.Contract2
{
    /// <summary>
    /// Base of the information service client proxies: builds a channel factory from an endpoint
    /// configuration or an address and binding, and opens the channel (InfoService) on Open.
    /// </summary>
    public abstract class SwisProxyBase<TChannel> : IDisposable
        where TChannel : class, IClientChannel
    {
        private readonly ChannelFactory<TChannel> factory;

        protected SwisProxyBase(string endpointConfiguration)
            : this(new ChannelFactory<TChannel>(endpointConfiguration), null)
        {
        }

        protected SwisProxyBase(string endpointConfiguration, ServiceCredentials credentials)
            : this(new ChannelFactory<TChannel>(endpointConfiguration), credentials)
        {
        }

        protected SwisProxyBase(string endpointConfiguration, string remoteAddress)
            : this(new ChannelFactory<TChannel>(endpointConfiguration, new EndpointAddress(remoteAddress)), null)
        {
        }

        protected SwisProxyBase(string endpointConfiguration, string remoteAddress, ServiceCredentials credentials)
            : this(new ChannelFactory<TChannel>(endpointConfiguration, new EndpointAddress(remoteAddress)), credentials)
        {
        }

        protected SwisProxyBase(Uri address)
            : this(address, CreateBinding(address), null)
        {
        }

        protected SwisProxyBase(Uri address, Binding binding, ServiceCredentials credentials)
            : this(new EndpointAddress(address), binding, credentials)
        {
        }

        protected SwisProxyBase(EndpointAddress address, Binding binding, ServiceCredentials credentials)
            : this(new ChannelFactory<TChannel>(binding, address), credentials)
        {
        }

        private SwisProxyBase(ChannelFactory<TChannel> factory, ServiceCredentials credentials)
        {
            this.factory = factory;
            credentials?.ApplyTo(factory);
        }

        /// <summary>
        /// The open channel; null until Open is called.
        /// </summary>
        protected TChannel InfoService { get; private set; }

        /// <summary>
        /// The open channel, for callers that watch its state; null until Open is called.
        /// </summary>
        public IClientChannel ClientChannel => InfoService;

        /// <summary>
        /// Time-out of each call; applied to the channel when it is opened.
        /// </summary>
        public TimeSpan? OperationTimeout { get; set; }

        public void Open()
        {
            TChannel channel = factory.CreateChannel();
            if (OperationTimeout.HasValue)
                channel.OperationTimeout = OperationTimeout.Value;
            channel.Open();
            InfoService = channel;
        }

        public void Close()
        {
            if (InfoService != null)
            {
                if (InfoService.State == CommunicationState.Faulted)
                    InfoService.Abort();
                else
                    InfoService.Close();
                InfoService = null;
            }
        }

        public void Dispose()
        {
            Close();
            ((IDisposable)factory).Dispose();
        }

        protected static Binding CreateBinding(Uri address)
        {
            if (address.Scheme == Uri.UriSchemeNetTcp)
                return new NetTcpBinding();
            return address.Scheme == "net.msmq" ? new NetMsmqBinding() : new BasicHttpBinding();
        }
    }
}
