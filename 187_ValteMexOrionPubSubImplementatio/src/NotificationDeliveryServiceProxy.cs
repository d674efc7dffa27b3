using System.ServiceModel;
using System.ServiceModel.Channels;

using ValteMex.InformationService.Contract2.PubSub;

namespace ValteMex.Orion.PubSub.Implementation
{
    /// <summary>
    /// Duplex client of the information service's indication delivery; the instance context holds
    /// the subscriber that receives the indications.
    /// </summary>
    public class NotificationDeliveryServiceProxy : DuplexClientBase<INotificationDeliveryService>, INotificationDeliveryServiceProxy
    {
        public NotificationDeliveryServiceProxy(InstanceContext callbackInstance, Binding binding, EndpointAddress remoteAddress)
            : base(callbackInstance, binding, remoteAddress)
        {
        }

        public void ReceiveIndications(string address)
        {
            Channel.ReceiveIndications(address);
        }

        public void Disconnect(string address)
        {
            Channel.Disconnect(address);
        }

        void System.IDisposable.Dispose()
        {
            if (State == CommunicationState.Faulted)
                Abort();
            else if (State != CommunicationState.Closed)
                Close();
        }
    }
}
