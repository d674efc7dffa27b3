/*
 * Server-to-client callbacks: MessageReceived is request-reply, so the service waits, while the
 * batch MessagesReceived is one-way and returns no fault.
 */
using System.ServiceModel;

namespace ValteMex.AgentManagement.Messaging.Contract
{
	public interface IMessagingServiceCallback
	{
		[OperationContract]
		void MessageReceived(Message message);

		[OperationContract(IsOneWay = true)]
		void MessagesReceived(Message[] messages);
	}
}
