/*
 * Builds manageable subscriptions for the two transports from the same id, subscriber,
 * configuration, data-access and address-generator arguments. The message bus variant also takes
 * an already opened queue connection, and the WCF variant takes a delivery service provider.
 */
using ValteMex.MessageBus.Contract;

namespace ValteMex.Orion.PubSub.Implementation
{
	public interface ISubscriptionFactory
	{
		IManageableSubscription CreateMessageBusSubscription(SubscriptionId subscriptionId, ISubscriber subscriber, SubscriberConfiguration configuration, ISwisSubscriptionDal subscriptionDAL, IEndpointAddressGenerator endpointAddressGenerator, QueueConnection queueConnection);
		IManageableSubscription CreateWcfSubscription(SubscriptionId subscriptionId, ISubscriber subscriber, SubscriberConfiguration configuration, ISwisSubscriptionDal subscriptionDAL, IEndpointAddressGenerator endpointAddressGenerator, INotificationDeliveryServiceProvider notificationDeliveryServiceProvider);
	}
}
