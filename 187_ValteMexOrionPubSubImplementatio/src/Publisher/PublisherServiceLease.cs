/*
 * Publishes through the provider's shared publisher service and retries on failure. Each attempt
 * fetches the current service from the provider. On failure the provider replaces and disposes
 * that service and says whether a retry is allowed, and the lease then waits the configured delay.
 * The async overloads rethrow at once when the failure comes from the caller's own cancellation.
 * Disposing a lease does nothing, because the shared service belongs to the provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ValteMex.Orion.PubSub.Implementation.Publisher
{
	/// <summary>
	/// Provides single IPublisherService lease object
	/// </summary>
	public class PublisherServiceLease : IPublisherService, IPublisherManager
	{
		private readonly PublisherServiceProvider _serviceProvider;

		protected internal PublisherServiceLease(PublisherServiceProvider provider)
		{
			_serviceProvider = provider ?? throw new ArgumentNullException(nameof(provider));
		}

		/// <summary>
		/// A negative configured delay becomes zero, because Thread.Sleep and Task.Delay reject
		/// negative spans other than the infinite one.
		/// </summary>
		protected virtual TimeSpan GetRetryDelay()
		{
			var configDelay = _serviceProvider.Config.PublishRetryDelay;
			return configDelay >= TimeSpan.Zero
				? configDelay
				: TimeSpan.Zero;
		}

		public virtual void Publish(INotification notification)
		{
			// With PublishRetries set to 2 the loop makes up to three attempts. After the first
			// failure retryCount is 2 and after the second it is 1, so the loop continues both
			// times. On the third failure retryCount is 0, so the exception is rethrown. A value
			// of zero or less allows a single attempt.
			var retryCount = _serviceProvider.Config.PublishRetries;
			do
			{
				// Fetched inside the loop, so a retry uses the replacement service that
				// HandleError prepared.
				var publisher = _serviceProvider.GetPublisherInternal();
				try
				{
					publisher.Publish(notification);
					break;
				}
				catch (Exception error)
				{
					// HandleError is evaluated first, so it runs on every failure, including the
					// last one. The failed service is therefore replaced and disposed before the
					// exception escapes.
					if (!_serviceProvider.HandleError(publisher, error) || retryCount < 1)
					{
						throw;
					}
					// Wait before retry
					Thread.Sleep(GetRetryDelay());
				}
			}
			while (retryCount-- > 0);
		}

		/// <summary>
		/// Same retry loop as the single-notification overload; each retry passes the whole
		/// collection again.
		/// </summary>
		public virtual void Publish(IReadOnlyCollection<INotification> notifications)
		{
			var retryCount = _serviceProvider.Config.PublishRetries;
			do
			{
				var publisher = _serviceProvider.GetPublisherInternal();
				try
				{
					publisher.Publish(notifications);
					break;
				}
				catch (Exception error)
				{
					if (!_serviceProvider.HandleError(publisher, error) || retryCount < 1)
					{
						throw;
					}
					// Wait before retry
					Thread.Sleep(GetRetryDelay());
				}
			}
			while (retryCount-- > 0);
		}

		public virtual async Task PublishAsync(INotification notification, CancellationToken cancel)
		{
			var retryCount = _serviceProvider.Config.PublishRetries;
			do
			{
				var publisher = _serviceProvider.GetPublisherInternal();
				try
				{
					// There is no ConfigureAwait here, so continuations resume on the captured
					// context if one exists.
					await publisher.PublishAsync(notification, cancel);
					break;
				}
				catch (Exception error)
				{
					// Asked for cancelation
					// do not do any internal error handling 
					// just rethrow exception
					if (IsCanceled(error, cancel))
					{
						throw;
					}
					// The Task.Delay below also observes the token, so cancellation during the
					// wait ends the loop with a TaskCanceledException.
					if (!_serviceProvider.HandleError(publisher, error) || retryCount < 1)
					{
						throw;
					}
					// Wait before retry
					await Task.Delay(GetRetryDelay(), cancel);
				}
			}
			while (retryCount-- > 0);
		}

		public virtual async Task PublishAsync(IReadOnlyCollection<INotification> notifications, CancellationToken cancel)
		{
			var retryCount = _serviceProvider.Config.PublishRetries;
			do
			{
				var publisher = _serviceProvider.GetPublisherInternal();
				try
				{
					await publisher.PublishAsync(notifications, cancel);
					break;
				}
				catch (Exception error)
				{
					// Asked for cancelation
					// do not do any internal error handling 
					// just rethrow exception
					if (IsCanceled(error, cancel))
					{
						throw;
					}
					if (!_serviceProvider.HandleError(publisher, error) || retryCount < 1)
					{
						throw;
					}
					// Wait before retry
					await Task.Delay(GetRetryDelay(), cancel);
				}
			}
			while (retryCount-- > 0);
		}

		/// <summary>
		/// Treats a failure as cancellation only when this token has been signaled and the
		/// exception is an OperationCanceledException carrying the same token. Such an exception
		/// also counts when nested in AggregateExceptions at any depth. All other failures go
		/// through normal error handling.
		/// </summary>
		protected virtual bool IsCanceled(Exception error, CancellationToken cancel)
		{
			if (!cancel.CanBeCanceled || !cancel.IsCancellationRequested)
			{
				return false;
			}
			if (error is OperationCanceledException op && op.CancellationToken == cancel)
			{
				return true;
			}

			if (error is AggregateException ae && ae.InnerExceptions.Any(i => IsCanceled(i, cancel)))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Empty because the service used by the lease is owned and disposed by the provider.
		/// </summary>
		public virtual void Dispose()
		{
		}
	}
}
