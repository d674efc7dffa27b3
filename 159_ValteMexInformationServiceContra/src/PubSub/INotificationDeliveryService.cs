using System.ServiceModel;

namespace ValteMex.InformationService.Contract2.PubSub
{
    /// <summary>
    /// The information service's indication delivery over a duplex channel: after
    /// ReceiveIndications the service calls the client's INotificationSubscriber for each
    /// indication of the subscriptions whose endpoint is the given address, until Disconnect.
    /// </summary>
    [ServiceContract(Namespace = "http://schemas.valtemex.com/2007/08/informationservice/pubsub", CallbackContract = typeof(INotificationSubscriber))]
    public interface INotificationDeliveryService
    {
        [OperationContract]
        [FaultContract(typeof(InfoServiceFaultContract))]
        void ReceiveIndications(string address);

        [OperationContract]
        [FaultContract(typeof(InfoServiceFaultContract))]
        void Disconnect(string address);
    }
}
