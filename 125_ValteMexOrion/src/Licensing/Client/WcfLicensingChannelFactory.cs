/*
 * Creates and checks WCF client channels for a channel proxy. Each Create call closes the
 * ChannelFactory kept from the previous call, gets a fresh one from the supplied delegate, and
 * opens a channel on it, so at most one factory is held at a time. IsValid and DisposeChannel
 * accept only channels that implement IClientChannel. Dispose closes the current factory.
 */
using System;
using System.ServiceModel;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.Licensing.Client
{
    public class WcfLicensingChannelFactory<T> : IChannelProxyFactory<T>, IDisposable where T : class
    {
	    private static readonly Log Log = new Log();

	    private readonly Func<ChannelFactory<T>> _factory;
        /// <summary>
        /// Factory behind the most recently created channel; null until Create first runs.
        /// </summary>
        private ChannelFactory<T> _channelFactory;

        public WcfLicensingChannelFactory(Func<ChannelFactory<T>> factory)
        {
            _factory = factory;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _channelFactory?.Close();
            }
        }

        public T Create()
        {
            T proxy = null;
            // Closing the old ChannelFactory also closes the channels it created, so a channel
            // from an earlier Create stops working once a new one is made.
            _channelFactory?.Close();
            _channelFactory = _factory();
            try
			{
				proxy = _channelFactory.CreateChannel();
				(proxy as IClientChannel)?.Open();
			}
            catch (Exception ex)
            {
                // If CreateChannel throws, proxy is still null and only the log runs; if Open
                // throws, the half-built channel is aborted before the exception is rethrown.
                Log.ErrorFormat("Channel {0} to {1} failed: {2}", _channelFactory.Endpoint.Contract.Name, _channelFactory.Endpoint.ListenUri, ex);
                (proxy as IClientChannel)?.Abort();
                throw;
            }

            Log.InfoFormat("Channel {0} to {1} openned", _channelFactory.Endpoint.Contract.Name, _channelFactory.Endpoint.ListenUri.ToString());

            return proxy;
        }

        public bool IsValid(T channel)
        {
            var clientChannel = channel as IClientChannel;
            if (clientChannel == null)
            {
                throw new ArgumentException("channel");
            }
            // Closing, Closed and Faulted mean the channel can no longer carry calls; Created,
            // Opening and Opened count as valid.
            if (clientChannel.State == CommunicationState.Closing
                || clientChannel.State == CommunicationState.Closed
                || clientChannel.State == CommunicationState.Faulted)
            {
                return false;
            }

            return true;
        }

        public void DisposeChannel(T channel)
        {
            var clientChannel = channel as IClientChannel;
            if (clientChannel == null)
            {
                throw new ArgumentException("channel");
            }
            // Dispose closes the channel and can throw, for example on a faulted channel, so Abort
            // is the fallback that tears it down.
            try
            {
                clientChannel.Dispose();
            }
            catch (Exception)
            {
                clientChannel.Abort();
            }
        }
    }
}
