namespace ValteMex.AgentManagement.Messaging.Contract
{
	using System;
	using System.Runtime.Serialization;

    using ValteMex.AgentManagement.Messaging.Contract.Exceptions;
    using ValteMex.AgentManagement.Messaging.Contract.Subscriptions;

    /// <summary>
	/// Represents message subscriber that can be serialized. Invokes provided callback when
	/// new message is available.
	/// </summary>
	[Serializable]
	[DataContract(Name = "InternalMessageSubscriber", Namespace = WcfNamespaces.Messaging)]
	internal class InternalMessageSubscriber : IMessageSubscriberWithBatching
	{
		/// <summary>
		/// Only the identifier is a data member. After DataContract deserialization the handler is
		/// null, so both Receive methods do nothing on the deserialized copy.
		/// </summary>
		[DataMember(Name = "SubscriberId")]
		private readonly string _subscriberId;
		/// <summary>
		/// A null handler is allowed and makes every delivery a silent no-op.
		/// </summary>
		private readonly Action<Message[]> _messageHandler;

		/// <summary>
		/// Initializes a new instance of the <see cref="InternalMessageSubscriber"/> class.
		/// </summary>
		/// <param name="originalSubscriber">The original subscriber.</param>
		public InternalMessageSubscriber(IMessageSubscriber originalSubscriber)
			: this(originalSubscriber, (Action<Message[]>)null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InternalMessageSubscriber"/> class.
		/// </summary>
		/// <param name="originalSubscriber">The original subscriber.</param>
		/// <param name="messageHandler">The message handler.</param>
		public InternalMessageSubscriber(IMessageSubscriber originalSubscriber, Action<Message> messageHandler)
            : this(originalSubscriber, messages => ProcessMessagesCollectionOneByOne(messages, messageHandler))
		{
		}

        /// <summary>
		/// Initializes a new instance of the <see cref="InternalMessageSubscriber"/> class.
		/// </summary>
		/// <param name="originalSubscriber">The original subscriber.</param>
		/// <param name="messageHandler">The message handler.</param>
		public InternalMessageSubscriber(IMessageSubscriber originalSubscriber, Action<Message[]> messageHandler)
		{
			if (originalSubscriber == null)
			{
				throw new ArgumentNullException(nameof(originalSubscriber));
            }

			_subscriberId = originalSubscriber.SubscriberId;
			_messageHandler = messageHandler;
		}

		/// <summary>
		/// Gets the subscriber identifier.
		/// </summary>
		/// <value>The subscriber identifier.</value>
		public string SubscriberId
		{
			get { return _subscriberId; }
		}

		/// <summary>
		/// Receives the message.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <exception cref="BrokenSubscriberProxyException">
		/// Thrown when the subscriber callback has already been disposed.
		/// </exception>
		public void ReceiveMessage(Message message)
		{
			try
			{
				// A single message is wrapped in a one-element array, so both entry points go
				// through the same batch handler.
				if (_messageHandler != null)
					_messageHandler(new[] { message });
			}
			catch (ObjectDisposedException)
			{
				// Only ObjectDisposedException is translated. Any other exception from the handler
				// reaches the caller unchanged.
				throw new BrokenSubscriberProxyException();
			}
		}

		/// <summary>
		/// Receives the <see paramref="messages"/>.
		/// </summary>
		/// <param name="messages">The messages.</param>
		/// <exception cref="BrokenSubscriberProxyException">
		/// Thrown when the subscriber callback has already been disposed.
		/// </exception>
		public void ReceiveMessages(Message[] messages)
		{
			try
			{
				if (_messageHandler != null)
					_messageHandler(messages);
			}
			catch (ObjectDisposedException)
			{
				throw new BrokenSubscriberProxyException();
			}
		}

		/// <summary>
		/// If the handler throws, the loop stops and the later messages in the batch are not
		/// delivered. A null array throws NullReferenceException.
		/// </summary>
		private static void ProcessMessagesCollectionOneByOne(Message[] messages, Action<Message> messageHandler)
		{
			foreach (var message in messages)
				messageHandler(message);
		}
	}
}
