/*
 * Receives notifications for one subscription from a message bus queue. Construction creates a
 * queue named by the endpoint address with the configured message time-to-live, and then starts
 * consuming Indication messages. Each message is wrapped in a Notification carrying this
 * subscription's Id and passed to the subscriber. Unsubscribing deletes the queue through the
 * connection, while disposing only releases the local queue object. The three string properties
 * give the base class fixed values for this transport.
 */
using System;
using ValteMex.MessageBus.Contract;
using ValteMex.MessageBus.Models;

namespace ValteMex.Orion.PubSub.Implementation
{
	public class MessageBusSubscription : SubscriptionBase
	{
		private readonly QueueConnection subscriberQueueConnection;
		private readonly MessageQueue subscriberQueue;

		protected override string Binding
		{
			get
			{
				return "MessageBus";
			}
		}

		protected override string DataFormat
		{
			get
			{
				return "Json";
			}
		}

		protected override string CredentialType
		{
			get
			{
				return "None";
			}
		}

		public MessageBusSubscription(SubscriptionId subscriptionId, ISubscriber subscriber, SubscriberConfiguration subscriberConfiguration, ISwisSubscriptionDal subscriptionDal, IEndpointAddressGenerator endpointAddressGenerator, QueueConnection queueConnection)
			: base(subscriptionId, subscriber, subscriberConfiguration, subscriptionDal, endpointAddressGenerator)
		{
			// Checked before the queue is created, because CreateMessageQueue uses this
			// connection.
			if (queueConnection == null)
			{
				throw new ArgumentNullException(nameof(queueConnection));
			}

			this.subscriberQueueConnection = queueConnection;
			// EndpointAddress is read here, after the base constructor has run. The queue is
			// created and consumption begins during construction.
			this.subscriberQueue = this.CreateMessageQueue(subscriber, subscriberConfiguration);
		}

		protected override void UnsubscribeInternal()
		{
			// Removes the queue named by EndpointAddress through the connection, unlike
			// DisposeInternal, which only disposes the local queue object.
			this.subscriberQueueConnection.DeleteQueue(this.EndpointAddress, false, false);
		}

		protected override void DisposeInternal()
		{
			this.subscriberQueue.Dispose();
		}

		private MessageQueue CreateMessageQueue(ISubscriber subscriber, SubscriberConfiguration subscriberConfiguration)
		{
			// The queue and its consumer both use EndpointAddress as their name.
			var subscriberQueue = this.subscriberQueueConnection.CreateQueue(EndpointAddress, new MessageQueueOptions
			{
				MessageTimeToLive = subscriberConfiguration.MessageTimeToLive
			});
			// BeforeProcessing blocks the consumer callback until the subscriber finishes, while
			// AfterProcessing hands back the subscriber's task. Any other value makes construction
			// fail.
			switch (subscriberConfiguration.AcknowledgeMode)
			{
				case AcknowledgeMode.BeforeProcessing:
					// Wait() makes the callback synchronous, so an exception thrown by the
					// subscriber reaches the consumer wrapped in an AggregateException.
					subscriberQueue.BeginConsume<Indication>(this.EndpointAddress,
						indication => subscriber.OnNotificationAsync(new Notification(Id, indication.IndicationType, indication.IndicationProperties, indication.SourceInstanceProperties)).Wait());
					break;
				case AcknowledgeMode.AfterProcessing:
					// ConfigureAwait(false) lets the continuation after the subscriber's task run
					// without returning to a captured context.
					subscriberQueue.BeginConsume<Indication>(this.EndpointAddress,
						async indication => await subscriber.OnNotificationAsync(new Notification(Id, indication.IndicationType, indication.IndicationProperties, indication.SourceInstanceProperties)).ConfigureAwait(false));
					break;
				default:
					throw new NotSupportedException($"Provided acknowledge mode {subscriberConfiguration.AcknowledgeMode} is not supported.");

			}
			return subscriberQueue;
		}
	}
}
