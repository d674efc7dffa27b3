using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.AgentManagement.Messaging.Contract.Subscriptions;

namespace ValteMex.AgentManagement.Messaging.Contract
{
	/// <summary>
	/// Sending and receiving messages.
	/// </summary>
	/// <remarks>
	/// No secific error conditions are described in this file, implementations are free to throw anything they want.
	/// </remarks>
	[ServiceContract(Name = "MessagingService", Namespace = Constants.MessagingServiceNamespace, CallbackContract = typeof(IMessagingServiceCallback), SessionMode = SessionMode.Required)]
	[ServiceKnownType(typeof(InternalMessageSubscriber))]
	[ServiceKnownType(typeof(InternalMessageSubscriptionContext))]
	public interface IMessagingService : IDisposable
	{
		/// <summary>
		/// Add the message to the sending queue.
		/// </summary>
		/// <returns>Message identifier</returns>
		[OperationContract(Name = "SendMessage")]
		[FaultContract(typeof(MessagingFaultContract))]
		Guid SendMessage(Message message);

		/// <summary>
		/// Has no OperationContract, so it is not a service operation; it maps onto the Begin/End
		/// pair declared below.
		/// </summary>
		Task<Message> SendMessageAndWaitForResponse(Message message, IMessageSubscriber responseSubscriber);

		Task<Message> SendMessageAndWaitForResponse(Message message, IMessageSubscriber responseSubscriber, CancellationToken cancellationToken);

		/// <summary>
		/// WCF exposes this Begin/End pair as one operation named SendMessageAndWaitForResponse.
		/// The cancellationId is the handle that CancelSendMessageAndWaitForResponse later uses to
		/// stop this same call.
		/// </summary>
		[OperationContract(Name = "SendMessageAndWaitForResponse", AsyncPattern = true)]
		[FaultContract(typeof(MessagingFaultContract))]
		IAsyncResult BeginSendMessageAndWaitForResponse(Message message, IMessageSubscriber responseSubscriber, Guid cancellationId, AsyncCallback callback, object asyncState);

		/// <summary>
		/// As the End half of the async pattern, this takes no OperationContract of its own; the
		/// fault contract still applies to the paired operation.
		/// </summary>
		[FaultContract(typeof(MessagingFaultContract))]
		Message EndSendMessageAndWaitForResponse(IAsyncResult result);

		/// <summary>
		/// Takes the same Guid that was passed as cancellationId to
		/// BeginSendMessageAndWaitForResponse.
		/// </summary>
		[OperationContract(Name = "CancelSendMessageAndWaitForResponse")]
		void CancelSendMessageAndWaitForResponse(Guid cancellationId);

		/// <summary>
		/// Subscribe to the incomming messages.
		/// </summary>
		/// <returns>A subscription object with reference to the subscriber</returns>
		[OperationContract(Name = "SubscribeForMessages")]
		[FaultContract(typeof(MessagingFaultContract))]
		[Obsolete("Use SubscribeForMessagesWithBatching for better performance.")]
		IDisposable SubscribeForMessages(IMessageSubscriber subscriber);

		/// <summary>
		/// Subscribe to the incomming messages.
		/// </summary>
		/// <returns>A subscription object with reference to the subscriber</returns>
		[OperationContract(Name = "SubscribeForMessagesWithBatching")]
		[FaultContract(typeof(MessagingFaultContract))]
		IDisposable SubscribeForMessagesWithBatching(IMessageSubscriberWithBatching subscriber);

		/// <summary>
		/// Unsubscribe from the incomming messages.
		/// </summary>
		[OperationContract(Name = "Unsubscribe")]
		[FaultContract(typeof(MessagingFaultContract))]
		void Unsubscribe(IMessageSubscriber subscriber);

		/// <summary>
		/// Get the local address
		/// </summary>
		/// <returns>Endpoint identifier of the current instance.</returns>
		[OperationContract(Name = "GetLocalEndpointId")]
		[FaultContract(typeof(MessagingFaultContract))]
		string GetLocalEndpointId();

		/// <summary>
		/// Send the keep alive to the service.
		/// </summary>
		[OperationContract(Name = "KeepAlive")]
		[FaultContract(typeof(MessagingFaultContract))]
		void KeepAlive();

		/// <summary>
		/// Checks the remote endpoint is alive
		/// </summary>
		[OperationContract(Name = "IsAgentConnected")]
		[FaultContract(typeof(MessagingFaultContract))]
		bool IsAgentConnected(string agentId);
	}

	/// <summary>
	/// Sending and receiving messages - version 2.
	/// </summary>
	/// <remarks>
	/// No secific error conditions are described in this file, implementations are free to throw anything they want.
	/// </remarks>
	[ServiceContract(Name = "MessagingService2", Namespace = Constants.MessagingServiceNamespace, CallbackContract = typeof(IMessagingServiceCallback), SessionMode = SessionMode.Required)]
	[ServiceKnownType(typeof(InternalMessageSubscriber))]
	[ServiceKnownType(typeof(InternalMessageSubscriptionContext))]
	public interface IMessagingService2 : IMessagingService, IDisposable
	{
		/// <summary>
		/// Add the messages to the sending queue.
		/// </summary>
		/// <returns>Ids of the messages that were added to the queue</returns>
		[OperationContract(Name = "SendMessages")]
		[FaultContract(typeof(MessagingFaultContract))]
		Guid[] SendMessages(Message[] messages);
	}
}
