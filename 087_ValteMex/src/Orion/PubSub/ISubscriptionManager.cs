/*
 * Contract for registering a subscriber and its configuration under a SubscriptionId, removing it,
 * and checking whether it exists.
 */
namespace ValteMex.Orion.PubSub
{
    public interface ISubscriptionManager
    {
        ISubscription Subscribe(SubscriptionId subscriptionId, ISubscriber subscriber, SubscriberConfiguration subscriberConfiguration);

        void Unsubscribe(SubscriptionId subscriptionId);

        bool SubscriptionExists(SubscriptionId subscriptionId);
    }
}
