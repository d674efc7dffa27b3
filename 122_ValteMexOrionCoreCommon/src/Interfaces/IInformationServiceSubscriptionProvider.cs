/*
 * Registers a notification subscriber for a subscription query and removes subscriptions by URI,
 * one at a time or all at once.
 */
using ValteMex.InformationService.Contract2.PubSub;

namespace ValteMex.Orion.Core.Common.Interfaces
{
    public interface IInformationServiceSubscriptionProvider
    {
        string Subscribe(string subscribeQuery, INotificationSubscriber notificationSubscriber);

        void Unsubscribe(string subscriptionUri);

        void UnsubscribeAll();
    }
}
