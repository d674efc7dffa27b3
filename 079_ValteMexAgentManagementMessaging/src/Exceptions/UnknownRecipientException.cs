/*
 * Exception naming an unknown recipient: both public constructors build the message from
 * recipientId and keep it in RecipientId, which is carried through both binary and data-contract
 * serialization.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.AgentManagement.Messaging.Contract.Exceptions
{
	[Serializable]
	[DataContract(Name = "UnknownRecipientException", Namespace = Constants.MessagingServiceNamespace)]
	public class UnknownRecipientException : Exception
	{
		public UnknownRecipientException(string recipientId)
			: base(string.Format("Recipient '{0}' is unknown.", recipientId))
		{
			this.RecipientId = recipientId;
		}

		public UnknownRecipientException(string recipientId, Exception innerException)
			: base(string.Format("Recipient '{0}' is unknown.", recipientId), innerException)
		{
			this.RecipientId = recipientId;
		}

		/// <summary>
		/// Runs on binary deserialization and reads the "RecipientId" key that GetObjectData
		/// writes, so renaming one key without the other loses the ID.
		/// </summary>
		protected UnknownRecipientException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			this.RecipientId = info.GetString("RecipientId");
		}

		/// <summary>
		/// <see cref="System.Runtime.Serialization.ISerializable"/> implementation.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// Base state is saved first; RecipientId is added separately because the base class
			// stores only its own fields.
			info.AddValue("RecipientId", RecipientId);
		}

		[DataMember(Name = "RecipientId")]
		public string RecipientId { get; private set; }
	}
}
