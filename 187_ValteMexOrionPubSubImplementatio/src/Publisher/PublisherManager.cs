/*
 * Gets a fresh publisher from the provider for every call and disposes it when the call ends,
 * including when it throws.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ValteMex.Orion.PubSub.Implementation.Publisher
{
	public class PublisherManager : IPublisherManager
	{
		protected readonly IPublisherServiceProvider Provider;

		public PublisherManager(IPublisherServiceProvider provider)
		{
			Provider = provider ?? throw new ArgumentNullException(nameof(provider));
		}

		public virtual void Publish(INotification notification)
		{
			// When the provider is a PublisherServiceProvider, this publisher is a lease, so
			// disposing it leaves the shared service open.
			using (var publisher = Provider.GetPublisher())
			{
				publisher.Publish(notification);
			}
		}

		public virtual void Publish(IReadOnlyCollection<INotification> notifications)
		{
			using (var publisher = Provider.GetPublisher())
			{
				publisher.Publish(notifications);
			}
		}

		public virtual async Task PublishAsync(INotification notification, CancellationToken cancel)
		{
			using (var publisher = Provider.GetPublisher())
			{
				// The await sits inside the using, so the publisher is disposed only after the
				// asynchronous publish completes.
				await publisher.PublishAsync(notification, cancel).ConfigureAwait(false);
			}
		}

        public virtual async Task PublishAsync(IReadOnlyCollection<INotification> notifications, CancellationToken cancel)
		{
			using (var publisher = Provider.GetPublisher())
			{
				await publisher.PublishAsync(notifications, cancel).ConfigureAwait(false);
			}
		}
	}
}
