/*
 * Owns one shared publisher service, created lazily for the configured transport, and hands out
 * leases that publish through it. When a lease reports a failure, HandleError installs a new lazy
 * factory and disposes the failed service. The last service created is tracked so that the
 * configured cancellation token can dispose it. Once the token is canceled, creating a service
 * throws ObjectDisposedException and HandleError stops allowing retries.
 */
using System;
using System.Linq;
using System.Threading;
using ValteMex.Common.Threading;

namespace ValteMex.Orion.PubSub.Implementation.Publisher
{
	public class PublisherServiceProvider : IPublisherServiceProvider
	{
		/// <summary>
		/// Latest service created. It is cleared only if it is still the instance being disposed.
		/// </summary>
		private volatile IPublisherService _disposableService = null;
		private readonly CancellationTokenRegistration _registeredCancel;

		public IPublisherConfiguration Config { get; set; }
		private LazyWithoutExceptionCache<IPublisherService> Service { get; set; }

		public PublisherServiceProvider(IPublisherConfiguration config)
		{
			Config = config ?? throw new ArgumentNullException(nameof(config));
			// A token that can never be canceled is not registered, so the registration keeps its
			// default value.
			if (config.Canceller.CanBeCanceled)
			{
				_registeredCancel = config.Canceller.Register(CancelationTokenCallback);
			}
			Service = new LazyWithoutExceptionCache<IPublisherService>(CreatePublisher);
		}

		protected virtual void CancelationTokenCallback()
		{
			// Disposes the registration together with the tracked service when cancellation fires.
			using (_registeredCancel)
			{
				DisposePublisherService(_disposableService);
			}
		}

		IPublisherService IPublisherServiceProvider.GetPublisher()
		{ return GetPublisherLease(); }

		protected virtual IPublisherService GetPublisherLease()
		{
			// Each call returns a new lease, and all leases share this provider's service.
			return new PublisherServiceLease(this);
		}

		protected internal virtual IPublisherService GetPublisherInternal()
		{
			return Service.Value;
		}

		/// <summary>
		/// Every failure, of any kind, discards the current service. The factory is replaced first
		/// so that later reads build a fresh service, and then the failed instance is disposed.
		/// </summary>
		protected internal virtual bool HandleError(IPublisherService publisher, Exception error)
		{
			// Completely different error
			// create new service to handle
			// error resiliency from introduction loops
			Service = new LazyWithoutExceptionCache<IPublisherService>(CreatePublisher);
			// Does not matter if we missed publisherService
			DisposePublisherService(publisher);
			// this could prevent any retry on LeasedPublisher
			return !Config.Canceller.IsCancellationRequested;
		}

		protected IPublisherService CreatePublisher()
		{
			// After cancellation no new service is built, so leases fail instead of getting a
			// fresh service.
			if (Config.Canceller.IsCancellationRequested)
			{
				throw new ObjectDisposedException($"{this} was Disposed or Canceled");
			}
			// Tracks the new service so that cancellation can dispose it.
			return _disposableService = CreatePublisherService();
		}

		protected virtual void DisposePublisherService(IPublisherService publisher)
		{
			using (publisher)
			{
				// Clears the tracked field only if it still refers to this publisher, so a newer
				// service stays tracked.
				Interlocked.CompareExchange(ref _disposableService, null, publisher);
			}
		}

		protected virtual IPublisherService CreatePublisherService()
		{
			// The created service receives this same configuration, including the bus connection
			// provider.
			switch (Config.MessagingApproach)
			{
				case MessagingApproach.MessageBus:
					return new MessageBusPublisherService(Config);

				case MessagingApproach.Wcf:
					throw new NotImplementedException(Config.MessagingApproach.ToString("F"));

				default:
					throw new ArgumentOutOfRangeException(nameof(Config.MessagingApproach), Config.MessagingApproach.ToString("F"));
			}
		}
	}
}
