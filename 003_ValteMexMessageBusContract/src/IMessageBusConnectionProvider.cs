/*
 * Contract for opening message bus connections and checking bus reachability.
 */
namespace ValteMex.MessageBus.Contract
{
    public interface IMessageBusConnectionProvider
    {
        QueueConnection OpenConnection();
        bool CanConnectToMessageBus();
    }
}
