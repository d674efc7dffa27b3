using System.Runtime.Serialization;

namespace ValteMex.AgentManagement.Messaging.Contract
{
	/// <summary>
	/// Fault categories serialized by their EnumMember strings, which match the member names;
	/// Unknown is zero, the enum default.
	/// </summary>
	[DataContract(Name = "MessagingFaultType", Namespace = Constants.MessagingServiceNamespace)]
	public enum MessagingFaultType
	{
		[EnumMember(Value = "Unknown")]
		Unknown = 0,

		[EnumMember(Value = "UnknownEndpoint")]
		UnknownEndpoint = 1,

		[EnumMember(Value = "UnknownRecipient")]
		UnknownRecipient = 2,
	}
}
