/*
 * Keeps a table of live subscriptions by id and creates, replaces and removes them for the
 * configured transport. The constructor starts a background task that chooses the factory method
 * and, for the message bus, prepares a lazily opened queue connection. Subscribe and Unsubscribe
 * wait for that task first. Existence checks ask the data-access layer about every endpoint
 * address generated for the id and ignore the in-memory table. Dispose cancels and waits for the
 * setup task, disposes all subscriptions in parallel and then disposes the queue connection.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Logging;
using ValteMex.MessageBus.Contract;

namespace ValteMex.Orion.PubSub.Implementation
{
	public class SubscriptionManager : ISubscriptionManager, IDisposable
	{
		private static readonly Log Log = new Log();

		/// <summary>
		/// Live subscriptions by id. Subscribe disposes and replaces an existing entry, and
		/// Unsubscribe removes one.
		/// </summary>
		private readonly ConcurrentDictionary<SubscriptionId, IManageableSubscription> subscriptionManagerSubscriptions;
        
		private readonly ISubscriptionFactory subscriptionFactory;
		private readonly ISwisSubscriptionDal subscriptionDAL;
		private readonly IEndpointAddressGenerator endpointAddressGenerator;
		private readonly INotificationDeliveryServiceProvider notificationDeliveryServiceProvider;
		/// <summary>
		/// Installs a new Lazy that opens a connection on first use. It is called during setup and
		/// after a failed open.
		/// </summary>
		private readonly Action resetQueueConnection;
		/// <summary>
		/// Setup task that assigns createSubscription. Subscribe and Unsubscribe wait on it, so a
		/// setup failure surfaces on every call as an AggregateException.
		/// </summary>
		private readonly Task configurationTask;

		private bool disposed = false;
		/// <summary>
		/// Volatile because it is assigned on the setup task or on a subscribing thread and read
		/// from others.
		/// </summary>
		private volatile Lazy<QueueConnection> queueConnection;
		/// <summary>
		/// Assigned by ConfigureManager; null until the setup task has run.
		/// </summary>
		private volatile Func<SubscriptionId, ISubscriber, SubscriberConfiguration, IManageableSubscription> createSubscription;
		private CancellationTokenSource cancellationTokenSource;

	    public SubscriptionManager(ISubscriptionManagerConfiguration subscriptionManagerConfiguration, ISubscriptionFactory subscriptionFactory, ISwisSubscriptionDal subscriptionDAL, IEndpointAddressGenerator endpointAddressGenerator, IMessageBusConnectionProvider messageBusConnectionProvider, INotificationDeliveryServiceProvider notificationDeliveryServiceProvider)
		{
			Log.Debug("Creating Subscription Manager...");

		    if (subscriptionManagerConfiguration == null)
		    {
		        throw new ArgumentNullException(nameof(subscriptionManagerConfiguration));
		    }

		    if (subscriptionFactory == null)
			{
				throw new ArgumentNullException(nameof(subscriptionFactory));
			}
			if (subscriptionDAL == null)
			{
				throw new ArgumentNullException(nameof(subscriptionDAL));
			}
			if (endpointAddressGenerator == null)
			{
				throw new ArgumentNullException(nameof(endpointAddressGenerator));
			}
			if (messageBusConnectionProvider == null)
			{
				throw new ArgumentNullException(nameof(messageBusConnectionProvider));
			}
			if (notificationDeliveryServiceProvider == null)
			{
				throw new ArgumentNullException(nameof(notificationDeliveryServiceProvider));
			}

			this.subscriptionFactory = subscriptionFactory;
			this.subscriptionDAL = subscriptionDAL;
			this.endpointAddressGenerator = endpointAddressGenerator;
			this.subscriptionManagerSubscriptions = new ConcurrentDictionary<SubscriptionId, IManageableSubscription>();
			this.notificationDeliveryServiceProvider = notificationDeliveryServiceProvider;

			// No connection is opened here. The Lazy defers OpenConnection until the first message
			// bus subscription needs it.
			this.resetQueueConnection = () => this.queueConnection = new Lazy<QueueConnection>(() => messageBusConnectionProvider.OpenConnection());

		    this.cancellationTokenSource = new CancellationTokenSource();
            // If Dispose cancels the token before the task starts, the task never runs, and
            // waiting on it reports cancellation.
            this.configurationTask = Task.Run(() =>
		    {
		        this.ConfigureManager(subscriptionManagerConfiguration, this.cancellationTokenSource.Token);
		        Log.Info($"Subscription Manager is running over {subscriptionManagerConfiguration.MessagingApproach}.");
            }, this.cancellationTokenSource.Token);

			Log.Debug("Subscription Manager created.");
		}

		public ISubscription Subscribe(SubscriptionId subscriptionId, ISubscriber subscriber, SubscriberConfiguration subscriberConfiguration)
		{
			Log.InfoFormat("Creating the subscription '{0}'...", subscriptionId);

			try
			{
				if (subscriber == null)
				{
					throw new ArgumentNullException(nameof(subscriber));
				}
				if (subscriberConfiguration == null)
				{
					throw new ArgumentNullException(nameof(subscriberConfiguration));
				}

				// Blocks until setup finishes; a setup failure is rethrown wrapped in an
				// AggregateException.
				this.configurationTask.Wait();

				IManageableSubscription subscription;
				// An existing subscription with the same id is disposed, not unsubscribed, before
				// its replacement is built.
				if (this.subscriptionManagerSubscriptions.TryRemove(subscriptionId, out subscription))
				{
					Log.InfoFormat("The subscription '{0}' already exists, so it is going to be updated.", subscriptionId);
					subscription.Dispose();
				}

				subscription = this.createSubscription(subscriptionId, subscriber, subscriberConfiguration);
				this.subscriptionManagerSubscriptions.TryAdd(subscriptionId, subscription);
				
				return subscription;
			}
			catch (Exception ex)
			{
				// Logs and rethrows, so callers still see the original exception, including
				// argument errors.
				Log.Error($"An error occurred while creating the subscription '{subscriptionId}'.", ex);
				throw;
			}
		}

		public void Unsubscribe(SubscriptionId subscriptionId)
		{
			Log.InfoFormat("Removing the subscription '{0}'...", subscriptionId);

			try
			{
				this.configurationTask.Wait();

				IManageableSubscription subscription;
				// An unknown id returns quietly without calling the subscription or the
				// data-access layer.
				if (this.subscriptionManagerSubscriptions.TryRemove(subscriptionId, out subscription) == false)
				{
					return;
				}
				// Unsubscribe removes the transport side first, which for the message bus means
				// deleting the queue, and then Dispose releases local resources.
				subscription.Unsubscribe();
				subscription.Dispose();
			}
			catch (Exception ex)
			{
				Log.Error($"An error occurred while removing the subscription '{subscriptionId}'.", ex);
				throw;
			}
		}

		public bool SubscriptionExists(SubscriptionId subscriptionId)
		{
			Log.InfoFormat("Checking whether the subscription '{0}' exists...", subscriptionId);

			try
			{
				// True when any generated address has a stored record; an empty address list
				// yields false.
				return this.endpointAddressGenerator.GetEndpointAddresses(subscriptionId).Any(this.subscriptionDAL.SubscriptionExists);
			}
			catch (Exception ex)
			{
				Log.Error($"An error occurred while checking whether the subscription '{subscriptionId}' exists.", ex);
				throw;
			}
		}

		public void Dispose()
		{
			Log.Debug("Disposing Subscription Manager...");

			// A repeated call returns early. The flag is set only after every cleanup step has
			// completed without throwing.
			if (this.disposed)
			{
				Log.Debug("Subscription Manager already disposed.");
				return;
			}

            // Canceling first means a setup task that has not started is skipped; the wait below
            // then returns quickly.
            this.cancellationTokenSource.Cancel();
            // Setup failures and cancellation are logged as warnings instead of thrown.
            HandleTaskCompletion(this.configurationTask, nameof(this.configurationTask));
		    this.cancellationTokenSource.Dispose();
            this.cancellationTokenSource = null;

			// An exception from any of these disposals surfaces as an AggregateException from
			// Parallel.ForEach.
			Parallel.ForEach(this.subscriptionManagerSubscriptions, subscription =>
			{
				subscription.Value?.Dispose();
			});

			// Null under the Wcf approach, because no connection factory is installed there.
			if (this.queueConnection != null)
			{
				this.queueConnection.Value?.Dispose();
				this.queueConnection = null;
			}

			this.disposed = true;

			Log.Debug("Subscription Manager disposed.");
		}

		private void ConfigureManager(ISubscriptionManagerConfiguration subscriptionManagerConfiguration, CancellationToken cancellationToken)
		{
			// Only MessageBus prepares a queue connection. Any other value than the two transports
			// makes the setup task fail.
			switch (subscriptionManagerConfiguration.MessagingApproach)
			{
				case MessagingApproach.MessageBus:
					this.resetQueueConnection();
					this.createSubscription = this.CreateMessageBusSubscription;
					break;
				case MessagingApproach.Wcf:
					this.createSubscription = this.CreateWcfSubscription;
					break;
				default:
					throw new NotSupportedException($"Provided messaging approach {subscriptionManagerConfiguration.MessagingApproach} is not supported.");
			}
		}

		private IManageableSubscription CreateMessageBusSubscription(SubscriptionId id, ISubscriber subscriber, SubscriberConfiguration subscriberConfiguration)
		{
			// Captures the current Lazy so that a failure resets it only if no other thread has
			// already replaced it.
			var connection = this.queueConnection;
			QueueConnection openedConnection;
			try
			{
				openedConnection = connection.Value;
			}
			catch
			{
				// Lazy keeps a failed open and rethrows it on every later read, so without this
				// reset every later subscription would fail the same way. The comparison keeps a
				// newer Lazy that another thread has installed.
				if (this.queueConnection == connection)
				{
					this.resetQueueConnection();
				}
				throw;
			}
			// Every message bus subscription receives this same opened connection.
			return this.subscriptionFactory.CreateMessageBusSubscription(id, subscriber, subscriberConfiguration, this.subscriptionDAL, this.endpointAddressGenerator, openedConnection);
		}

		private IManageableSubscription CreateWcfSubscription(SubscriptionId id, ISubscriber subscriber, SubscriberConfiguration subscriberConfiguration)
		{
			return this.subscriptionFactory.CreateWcfSubscription(id, subscriber, subscriberConfiguration, this.subscriptionDAL, this.endpointAddressGenerator, this.notificationDeliveryServiceProvider);
		}

		/// <summary>
		/// Waits for the task and logs each inner exception of its failure or cancellation as a
		/// warning. It never throws, because the handler marks every exception as handled.
		/// </summary>
		private static void HandleTaskCompletion(Task task, string taskName)
		{
            if (task == null)
		    {
		        return;
		    }
			try
			{
				task.Wait();
			}
			catch (AggregateException ae)
			{
				ae.Handle(ex => 
				{
					Log.Warn($"An error occurred while performing '{taskName}'", ex);
					return true;
				});
			}
		}

	}
}
