/*
 * Creates a message-bus or WCF subscription and calls Initialize before returning it, so callers
 * only get registered subscriptions. If construction or Initialize throws, the exception
 * propagates and no subscription is returned.
 */
using ValteMex.MessageBus.Contract;

namespace ValteMex.Orion.PubSub.Implementation
{
    public class SubscriptionFactory : ISubscriptionFactory
    {
        public IManageableSubscription CreateMessageBusSubscription(SubscriptionId subscriptionId, ISubscriber subscriber, SubscriberConfiguration configuration, ISwisSubscriptionDal subscriptionDAL, IEndpointAddressGenerator endpointAddressGenerator, QueueConnection queueConnection)
        {
            var subscription = new MessageBusSubscription(subscriptionId, subscriber, configuration, subscriptionDAL, endpointAddressGenerator, queueConnection);
            // A failed Initialize has already unsubscribed before the exception reaches this
            // caller.
            subscription.Initialize();
            return subscription;
        }

        public IManageableSubscription CreateWcfSubscription(SubscriptionId subscriptionId, ISubscriber subscriber, SubscriberConfiguration configuration, ISwisSubscriptionDal subscriptionDAL, IEndpointAddressGenerator endpointAddressGenerator, INotificationDeliveryServiceProvider notificationDeliveryServiceProvider)
        {
            var subscription = new WcfSubscription(subscriptionId, subscriber, configuration, subscriptionDAL, endpointAddressGenerator, notificationDeliveryServiceProvider);
            subscription.Initialize();
            return subscription;
        }
    }
}
