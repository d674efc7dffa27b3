using System.Collections.Generic;
using System.ServiceModel;

namespace ValteMex.InformationService.Contract2.PubSub
{
    /// <summary>
    /// The information service's subscription management: subscriptions outlive the client that
    /// made them, and are found again by id, description or tag.
    /// </summary>
    [ServiceContract(Namespace = "http://schemas.valtemex.com/2007/08/informationservice/pubsub")]
    public interface IPersistentNotificationService
    {
        [OperationContract]
        [FaultContract(typeof(InfoServiceFaultContract))]
        string Subscribe(string query, string subscriberEndpoint, string description, string[] tags);

        [OperationContract]
        [FaultContract(typeof(InfoServiceFaultContract))]
        void Unsubscribe(string subscriptionId);

        [OperationContract]
        [FaultContract(typeof(InfoServiceFaultContract))]
        List<Subscription> GetSubscriptions();

        [OperationContract]
        [FaultContract(typeof(InfoServiceFaultContract))]
        List<Subscription> GetSubscriptionsByDescription(string description, bool exactMatch);

        [OperationContract]
        [FaultContract(typeof(InfoServiceFaultContract))]
        List<Subscription> GetSubscriptionsByTag(string tag);
    }

    public interface IPersistentNotificationServiceChannel : IPersistentNotificationService, IClientChannel
    {
    }
}
