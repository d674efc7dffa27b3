/*
 * Mutable settings object for publishers. Values left unset keep their defaults: zero retries, a
 * zero delay, a null bus provider and a token that cannot be canceled.
 */
using System;
using System.Threading;
using ValteMex.MessageBus.Contract;

namespace ValteMex.Orion.PubSub.Implementation.Publisher
{
	public class PublisherConfiguration : IPublisherConfiguration
	{
		public MessagingApproach MessagingApproach
		{ get; set; }

		public IMessageBusConnectionProvider MessageBusProvider
		{ get; set; }

		public int PublishRetries
		{ get; set; }

		public TimeSpan PublishRetryDelay
		{ get; set; }

		public CancellationToken Canceller
		{ get; set; }
	}
}
