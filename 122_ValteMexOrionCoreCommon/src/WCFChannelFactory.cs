/*
 * Adapts a WCF ChannelFactory to IChannelProxyFactory: it creates and opens channels, reports
 * whether a channel is still usable, and disposes single channels or the whole factory.
 */
using System;
using System.ServiceModel;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common
{
	public class WCFChannelFactory<T> : IChannelProxyFactory<T>
	{
		private static readonly Log log = new Log();
		private ChannelFactory<T> factory;

		public WCFChannelFactory(ChannelFactory<T> factory)
		{
			if (factory == null) {
				throw new ArgumentNullException("factory");
			}

			this.factory = factory;
		}

		/// <summary>
		/// The channel is opened before it is returned, so callers receive it ready to use; the log
		/// entry names the contract and the listen URI.
		/// </summary>
		public T Create()
		{
			var channel = factory.CreateChannel();
			((channel as IClientChannel)).Open();
			
			log.InfoFormat("Channel {0} to {1} openned", 
				factory.Endpoint.Contract.Name,
				factory.Endpoint.ListenUri.ToString());
			
			return channel;
		}

		/// <summary>
		/// Any value that is not an IClientChannel throws ArgumentException; channels that are
		/// closing, closed or faulted count as unusable.
		/// </summary>
		public bool IsValid(T channel)
		{
			var clientChannel = (channel as IClientChannel);
			if (clientChannel == null) {
				throw new ArgumentException("channel");
			}

			if (clientChannel.State == CommunicationState.Closing ||
				clientChannel.State == CommunicationState.Closed ||
				clientChannel.State == CommunicationState.Faulted) {
				return false;
			}

			return true;
		}

		public void DisposeChannel(T channel)
		{
			IClientChannel clientChannel = (channel as IClientChannel);
			if (clientChannel == null) {
				throw new ArgumentException("channel");
			}

			// A faulted channel is aborted rather than disposed, because disposing closes it and
			// closing a faulted channel throws.
			if (clientChannel.State == CommunicationState.Faulted) {
				clientChannel.Abort();
			} else {
				clientChannel.Dispose();
			}
		}

		public void Dispose()
		{
			factory.Close();
		}
	}
}
