/*
 * A subscriber has an ID and takes single messages; the batching variant also takes arrays.
 */
namespace ValteMex.AgentManagement.Messaging.Contract.Subscriptions
{
	public interface IMessageSubscriber
	{
		string SubscriberId { get; }

		void ReceiveMessage(Message message);
	}

	public interface IMessageSubscriberWithBatching : IMessageSubscriber
	{
		void ReceiveMessages(Message[] messages);
	}
}
