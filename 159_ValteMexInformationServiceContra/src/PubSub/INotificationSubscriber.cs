using System.Collections.Generic;
using System.ServiceModel;

namespace ValteMex.InformationService.Contract2.PubSub
{
    /// <summary>
    /// The callback endpoint a subscriber hosts: the service delivers each indication of a
    /// subscription to it, one call per indication.
    /// </summary>
    [ServiceContract(Namespace = "http://schemas.valtemex.com/2007/08/informationservice/pubsub")]
    public interface INotificationSubscriber
    {
        [OperationContract(IsOneWay = true)]
        void OnIndication(string subscriptionId, string indicationType, PropertyBag indicationProperties, PropertyBag sourceInstanceProperties);
    }

    /// <summary>
    /// The callback endpoint of a bulk subscription: indications arrive in batches.
    /// </summary>
    [ServiceContract(Namespace = "http://schemas.valtemex.com/2007/08/informationservice/pubsub")]
    public interface IBulkNotificationSubscriber
    {
        [OperationContract(IsOneWay = true)]
        void OnIndication(string subscriptionId, List<Indication> indications);
    }
}
