/*
 * Publishes notifications to one shared message bus queue. The queue is built on the first
 * publish: a connection is opened from the configured provider and the queue is created on it. The
 * latest connection and queue are kept in fields so that disposal can release them. Each
 * notification is converted to an Indication whose property dictionaries become PropertyBag
 * instances. The async methods check cancellation once and then publish synchronously.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using ValteMex.MessageBus.Contract;
using ValteMex.MessageBus.Models;
using ValteMex.Common.Threading;
using NotificationPropertyBag = System.Collections.Generic.IDictionary<string, object>;

namespace ValteMex.Orion.PubSub.Implementation.Publisher
{
	/// <summary>
	/// Settings shared by the provider, its leases and the publisher services. They hold the
	/// transport, the bus connection source, the retry count and delay, and a token that shuts the
	/// provider down.
	/// </summary>
	public interface IPublisherConfiguration
	{
		MessagingApproach MessagingApproach { get; }
		IMessageBusConnectionProvider MessageBusProvider { get; }
		int PublishRetries { get; }
		TimeSpan PublishRetryDelay { get; }
		CancellationToken Canceller { get; }
	}

	/// <summary>
	/// Hands out a publisher. PublisherManager disposes each one after a single publish call.
	/// </summary>
	public interface IPublisherServiceProvider
	{
		IPublisherService GetPublisher();
	}

	public class MessageBusPublisherService : IPublisherService, IPublisherManager
	{
		/// <summary>
		/// Fixed name of the queue that every instance of this service publishes to.
		/// </summary>
		private const string PublisherQueueName = "SwisPubSub";

		/// <summary>
		/// Creates the queue through NewMessageQueue on the first Value read.
		/// </summary>
		private readonly LazyWithoutExceptionCache<MessageQueue> _messageQueue;

		/// <summary>
		/// Latest queue created, kept so that NewMessageQueue and DisposeManaged can dispose it.
		/// </summary>
		private MessageQueue _disposableMessageQueue = null;

		/// <summary>
		/// Latest connection opened, kept so that NewQueueConnection and DisposeManaged can dispose
		/// it.
		/// </summary>
		private QueueConnection _disposableConnection = null;

		protected IPublisherConfiguration Config
		{
			get;
			private set;
		}

		public MessageBusPublisherService(IPublisherConfiguration provider)
		{
			Config = provider ?? throw new ArgumentNullException(nameof(provider));
			_messageQueue = new LazyWithoutExceptionCache<MessageQueue>(NewMessageQueue);
		}

		protected virtual MessageQueueOptions GetQueueOptions()
		{
			return new MessageQueueOptions();
		}

		protected virtual MessageQueue NewMessageQueue()
		{
			// The using statement captures the queue held on entry, which is null on the first
			// call. It disposes that old queue on exit, after the new queue has been stored. The
			// new queue stays open because it was not the captured reference.
			using (_disposableMessageQueue)
			{
				var options = GetQueueOptions();
				var connection = NewQueueConnection();
				var queue = _disposableMessageQueue = connection.CreateQueue(PublisherQueueName, options);
				return queue;
			}
		}

		protected virtual QueueConnection NewQueueConnection()
		{
			// Works the same way as NewMessageQueue: the previous connection is disposed after the
			// new one has been stored.
			using (_disposableConnection)
			{
				var connection = _disposableConnection = Config.MessageBusProvider.OpenConnection();
				return connection;
			}
		}

		protected virtual Indication ConvertIndication(INotification indication)
		{
			// Only the indication type and the two property sets are carried over from the
			// notification.
			return new Indication
			{
				SubscriptionId  = Guid.Empty,
				IndicationType = indication.IndicationType,
				IndicationProperties = ConvertProperties(indication.IndicationProperties),
				SourceInstanceProperties = ConvertProperties(indication.SourceInstanceProperties)
			};
		}

		protected virtual PropertyBag ConvertProperties(NotificationPropertyBag properties)
		{
			// A null property set stays null rather than becoming an empty bag.
			if (properties == null)
			{ return null; } ;

			// An existing PropertyBag is returned as is, without a copy.
			if (properties is PropertyBag bag)
			{ return bag; } ;

			// A Dictionary is passed directly. Any other IDictionary is first copied into a new
			// Dictionary, and the result is then converted by PropertyBag.ConvertTo.
			return PropertyBag.ConvertTo<PropertyBag>(properties as Dictionary<string, object> ?? new Dictionary<string, object>(properties));
		}

		/// <summary>
		/// Explicit implementation, so disposal always goes through the overridable DisposeManaged.
		/// </summary>
		void IDisposable.Dispose()
		{ DisposeManaged(); }

		public virtual void Publish(INotification indication)
		{
			// The first access opens the connection and creates the queue; later calls reuse them.
			var queue = _messageQueue.Value;
			// Blocks until the bus publish finishes. The caller's token is not passed on; the
			// async overloads only check it beforehand.
			queue.PublishAsync(ConvertIndication(indication), CancellationToken.None).GetAwaiter().GetResult();
		}

		public virtual void Publish(IReadOnlyCollection<INotification> indications)
		{
			// Publishes one notification at a time. A failure stops the loop, and the
			// notifications already published stay published.
			foreach (var notification in indications)
			{
				Publish(notification);
			}
		}

		public virtual Task PublishAsync(INotification indication, CancellationToken cancel)
		{
			cancel.ThrowIfCancellationRequested();
			Publish(indication);

			return Task.CompletedTask;
		}

		public virtual Task PublishAsync(IReadOnlyCollection<INotification> indications, CancellationToken cancel)
		{
			cancel.ThrowIfCancellationRequested();
			Publish(indications);

			return Task.CompletedTask;
		}

		protected virtual void DisposeManaged()
		{
			// Both fields are cleared inside the nested usings. The references captured on entry
			// are still disposed, the queue first and then the connection.
			using (_disposableConnection)
			{
				using (_disposableMessageQueue)
				{
					_disposableConnection = null;
					_disposableMessageQueue = null;
				}
			}
		}
	}
}
