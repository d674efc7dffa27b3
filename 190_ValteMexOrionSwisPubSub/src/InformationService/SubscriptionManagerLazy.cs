/*
 * Defers building the pub/sub subscription manager until the first Subscribe, SubscriptionExists
 * or Unsubscribe call, then forwards every call to that one instance. Building it wires together a
 * message bus provider, SWIS-backed subscription storage and endpoint addressing. It also adds a
 * notification service keyed to the primary engine's name, which is looked up over SWIS at that
 * moment.
 */
using ValteMex.Common.Threading;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.PubSub;
using ValteMex.Orion.PubSub.Implementation;
using ValteMex.Orion.Swis.PubSub.MessageBus;

namespace ValteMex.Orion.Swis.PubSub.InformationService
{
	internal class SubscriptionManagerLazy : ISubscriptionManager
	{
		/// <summary>
		/// Holds the built manager; each public method reads Value, which runs CreateManager on
		/// first access.
		/// </summary>
		private readonly LazyWithoutExceptionCache<ISubscriptionManager> LazyPubSubSubscriptionManager;

		public SubscriptionManagerLazy()
		{
			LazyPubSubSubscriptionManager = new LazyWithoutExceptionCache<ISubscriptionManager>(CreateManager);
		}

		private static ISubscriptionManager CreateManager()
		{
			// This one provider instance is passed both to the configuration and to the manager
			// itself.
			var mbProvider = new MessageBusConnectionProvider();

			var swisPollerCreator = SwisConnectionProxyPool.GetMainPollerSystemCreator();

			var engineHelper = new EngineHelperSwis(SwisConnectionProxyPool.GetMainPollerSystemCreator());
			// If no primary engine row exists, the null name is passed on unchanged.
			var notificationService = new NotificationDeliveryServiceProvider(engineHelper.GetPrimaryEngineName());

			var subscriptionManager = new global::ValteMex.Orion.PubSub.Implementation.SubscriptionManager(
				new SubscriptionManagerConfiguration(mbProvider),
				new SubscriptionFactory(),
				new SwisSubscriptionDal(swisPollerCreator),
				new EndpointAddressGenerator(swisPollerCreator),
				mbProvider,
				notificationService);

			return subscriptionManager;
		}

		public ISubscription Subscribe(SubscriptionId subscriptionId, ISubscriber subscriber, SubscriberConfiguration subscriberConfiguration)
		{
			return LazyPubSubSubscriptionManager.Value.Subscribe(subscriptionId, subscriber, subscriberConfiguration);
		}

		public bool SubscriptionExists(SubscriptionId subscriptionId)
		{
			return LazyPubSubSubscriptionManager.Value.SubscriptionExists(subscriptionId);
		}

		public void Unsubscribe(SubscriptionId subscriptionId)
		{
			LazyPubSubSubscriptionManager.Value.Unsubscribe(subscriptionId);
		}
	}
}
