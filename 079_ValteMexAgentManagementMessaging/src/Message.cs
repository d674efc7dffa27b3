namespace ValteMex.AgentManagement.Messaging.Contract
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;


    /// <summary>
	/// Represents messaging request/response.
	/// </summary>
	[Serializable]
	[DataContract(Name = "Message", Namespace = WcfNamespaces.Messaging)]
	public partial class Message : IDisposable
	{
        /// <summary>
        /// DataContract deserialization does not run field initializers, so after deserialization
        /// this list is only what arrived on the wire.
        /// </summary>
        [DataMember(Name = "Files")]
        private List<string> _files = new List<string>();

        /// <summary>
        /// This is a fixed overhead added by Size to the length of MessageData.
        /// </summary>
        private const int BaseMessageSizeBytes = 200;
		/// <summary>
		/// This flag is not serialized, so a deserialized message starts out not disposed.
		/// </summary>
		private bool _disposed;

		/// <summary>
		/// Gets the message identifier.
		/// </summary>
		[DataMember(Name = "Id")]
		public Guid Id { get; internal set; }

		/// <summary>
		/// Gets or sets the identifier of the message this message responds to.
		/// </summary>
		[DataMember(Name = "ResponseTo")]
		public Guid ResponseTo { get; set; }

		/// <summary>
		/// Gets the response status.
		/// </summary>
		[DataMember(Name = "ResponseStatus")]
		public MessageResponseStatus ResponseStatus { get; internal set; }

		/// <summary>
		/// Gets a value indicating whether this message is a response.
		/// </summary>
		public bool IsResponse
		{
			// A message counts as a response only through a non-empty ResponseTo. ResponseStatus
			// plays no part.
			get { return ResponseTo != Guid.Empty; }
		}

		/// <summary>
		/// Gets the source endpoint identifier.
		/// </summary>
		[DataMember(Name = "SourceEndpointId")]
		public string SourceEndpointId { get; protected set; }

		/// <summary>
		/// Gets the sender identifier.
		/// </summary>
		[DataMember(Name = "SenderId")]
		public string SenderId { get; protected set; }

		/// <summary>
		/// Gets the target endpoint identifier.
		/// </summary>
		[DataMember(Name = "TargetEndpointId")]
		public string TargetEndpointId { get; protected set; }

		/// <summary>
		/// Gets the recipient identifier.
		/// </summary>
		[DataMember(Name = "RecipientId")]
		public string RecipientId { get; protected set; }

		/// <summary>
		/// Gets the type of the message.
		/// </summary>
		[DataMember(Name = "MessageType")]
		public string MessageType { get; protected set; }

		/// <summary>
		/// Gets or sets the message data.
		/// </summary>
		[DataMember(Name = "MessageData")]
		public string MessageData { get; set; }

		/// <summary>
		/// Gets or sets a flag that is <see langword="true"/> when the message data contain sensitive information which shouldn't be logged.
		/// </summary>
		[DataMember(Name = "IsMessageDataSensitive")]
		public bool IsMessageDataSensitive { get; set; }

		/// <summary>
		/// Gets or sets the files attached to the message.
		/// </summary>
		public List<string> Files
		{
			get { return _files; }
			set { _files = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the message owns its files.
		/// </summary>
		[DataMember(Name = "OwnsFiles")]
		internal bool OwnsFiles { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether file ownership was passed out of the domain.
		/// </summary>
		internal bool FilesOwnershipPassedOutOfDomain { get; set; }

		/// <summary>
		/// Gets or sets the callback invoked before the message is sent.
		/// </summary>
		internal Action BeforeSentCallback { get; set; }

		/// <summary>
		/// Gets or sets the message timeout.
		/// </summary>
		[DataMember(Name = "Timeout")]
		public TimeSpan Timeout { get; set; }

		/// <summary>
		/// Gets or sets the timeout scale.
		/// </summary>
		internal int TimeoutScale { get; set; }

		/// <summary>
		/// Gets or sets the creation time.
		/// </summary>
		[DataMember(Name = "CreationTime")]
		internal DateTime CreationTime { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether a response is generated in case of failure.
		/// </summary>
		[DataMember(Name = "GenerateResponseInCaseOfFailure")]
		public bool GenerateResponseInCaseOfFailure { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Message"/> class.
        /// </summary>
        /// <param name="senderId">The sender identifier.</param>
        /// <param name="targetEndpointId">The target endpoint identifier.</param>
        /// <param name="recipientId">The recipient identifier.</param>
        /// <param name="messageType">Type of the message.</param>
        public Message(string senderId, string targetEndpointId, string recipientId, string messageType)
            : this(Guid.Empty, null, senderId, targetEndpointId, recipientId, messageType, null, false)
        {

        }

		/// <summary>
		/// Initializes a new instance of the <see cref="Message"/> class.
		/// </summary>
		/// <param name="senderId">The sender identifier.</param>
		/// <param name="targetEndpointId">The target endpoint identifier.</param>
		/// <param name="recipientId">The recipient identifier.</param>
		/// <param name="messageType">Type of the message.</param>
		/// <param name="messageData">The message data.</param>
		public Message(string senderId, string targetEndpointId, string recipientId, string messageType, string messageData)
			: this(Guid.Empty, null, senderId, targetEndpointId, recipientId, messageType, messageData, false)
		{
		}

        /// <summary>
		/// Initializes a new instance of the <see cref="Message"/> class.
		/// </summary>
		/// <param name="senderId">The sender identifier.</param>
		/// <param name="targetEndpointId">The target endpoint identifier.</param>
		/// <param name="recipientId">The recipient identifier.</param>
		/// <param name="messageType">Type of the message.</param>
		/// <param name="messageData">The message data.</param>
        /// <param name="isMessageDataSensitive">A flag that is <see langword="true"/> when the message data contain sensitive information which shouldn't be logged.</param>
		public Message(string senderId, string targetEndpointId, string recipientId, string messageType, string messageData, bool isMessageDataSensitive)
            : this(Guid.Empty, null, senderId, targetEndpointId, recipientId, messageType, messageData, isMessageDataSensitive)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Message"/> class.
        /// </summary>
        /// <param name="messageId">The message identifier.</param>
		/// <param name="sourceEndpointId">The source endpoint identifier.</param>
		/// <param name="senderId">The sender identifier.</param>
		/// <param name="targetEndpointId">The target endpoint identifier.</param>
		/// <param name="recipientId">The recipient identifier.</param>
		/// <param name="messageType">Type of the message.</param>
		/// <param name="messageData">The message data.</param>
		internal Message(Guid messageId, string sourceEndpointId, string senderId, string targetEndpointId, string recipientId, string messageType, string messageData, bool isMessageDataSensitive = false)
		{
			// The public constructors pass Guid.Empty and a null source endpoint. Both stay that
			// way until internal code sets them.
			Id = messageId;
			SourceEndpointId = sourceEndpointId;
			SenderId = senderId;
			TargetEndpointId = targetEndpointId;
			RecipientId = recipientId;
			MessageType = messageType;
			MessageData = messageData;
			// A new message never owns its files. Ownership has to be granted explicitly or
			// inherited by copying.
			OwnsFiles = false;
			GenerateResponseInCaseOfFailure = true;
			// RemainingTimeout is measured from this UTC time.
			CreationTime = DateTime.UtcNow;
			// MaxValue acts as "no timeout". With it, RemainingTimeout stays close to MaxValue.
			Timeout = TimeSpan.MaxValue;
            IsMessageDataSensitive = isMessageDataSensitive;
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="Message"/> class.
		/// </summary>
		/// <param name="messageId">The message identifier.</param>
		/// <param name="sourceEndpointId">The source endpoint identifier.</param>
		/// <param name="originalMessage">The original message.</param>
		internal Message(Guid messageId, string sourceEndpointId, Message originalMessage) :
			this(originalMessage)
		{
			// These two values replace the ones copied from the original, so the copy gets its own
			// identity and origin.
			Id = messageId;
			SourceEndpointId = sourceEndpointId;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Message"/> class.
		/// </summary>
		/// <param name="originalMessage">The original message.</param>
		public Message(Message originalMessage)
            : this(originalMessage.Id, originalMessage.SourceEndpointId, originalMessage.SenderId, originalMessage.TargetEndpointId, originalMessage.RecipientId, originalMessage.MessageType, originalMessage.MessageData, originalMessage.IsMessageDataSensitive)
		{
			// The chained constructor reset these values to their defaults and the current time,
			// so they are copied again here. CreationTime is kept so the remaining timeout
			// continues to count down rather than restarting.
			Timeout = originalMessage.Timeout;
			ResponseTo = originalMessage.ResponseTo;
			ResponseStatus = originalMessage.ResponseStatus;
			CreationTime = originalMessage.CreationTime;

			// A new list holds the same paths. A null list on the original leaves the copy with an
			// empty list.
			if (originalMessage.Files != null)
				Files.AddRange(originalMessage.Files);
			// Ownership moves to the copy: it is read before it is cleared, and then cleared on
			// the original. Only the copy will delete the files on dispose.
			OwnsFiles = originalMessage.OwnsFiles;
			originalMessage.OwnsFiles = false;

			// The callback is shared, not duplicated. TimeoutScale and
			// FilesOwnershipPassedOutOfDomain are not copied and keep their defaults.
			BeforeSentCallback = originalMessage.BeforeSentCallback;
			GenerateResponseInCaseOfFailure = originalMessage.GenerateResponseInCaseOfFailure;
		}
	}
}
