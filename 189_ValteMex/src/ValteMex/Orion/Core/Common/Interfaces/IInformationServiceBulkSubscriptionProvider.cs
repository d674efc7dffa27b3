using ValteMex.InformationService.Contract2.PubSub;
using ValteMex.Orion.Swis.Contract.InformationService;

namespace ValteMex.Orion.Core.Common.Interfaces
{
    /// <summary>
    /// A subscription provider that can also deliver indications in batches; a bulk subscription
    /// is removed with Unsubscribe like any other.
    /// </summary>
    public interface IInformationServiceBulkSubscriptionProvider : IInformationServiceSubscriptionProvider
    {
        string SubscribeBulk(string subscribeQuery, IBulkNotificationSubscriber notificationSubscriber);
    }

    /// <summary>
    /// Single and bulk subscriptions, each also with subscription options.
    /// </summary>
    public interface IInformationServiceSubscriptionProvider2 : IInformationServiceBulkSubscriptionProvider
    {
        string Subscribe(string query, INotificationSubscriber subscriber, SubscriptionOptions options);
        string SubscribeBulk(string query, IBulkNotificationSubscriber subscriber, SubscriptionOptions options);
    }
}
