/*
 * Shared string constants: MessagingServiceNamespace qualifies the data contracts, fault enum and
 * service contracts, while the Interval, Uri and Contract strings are appSettings key names, three
 * of which AgentMessagingServiceSettings.Read looks up.
 */
namespace ValteMex.AgentManagement.Messaging.Contract
{
	public static class Constants
	{
		public const string MessagingServiceNamespace = "http://schemas.valtemex.example/2013/Messaging";
		public const string MessagingServiceRecipientId = "MessagingServiceCore";

		public const string MessagingServiceClientKeepAliveInterval = "MessagingServiceClientKeepAliveInterval";
		public const string MessagingServiceSessionKeyRenewalInterval = "MessagingServiceSessionKeyRenewalInterval";
		public const string MessagingServiceSessionKeyRolloverInterval = "MessagingServiceSessionKeyRolloverInterval";
		public const string MessagingServiceUri = "MessagingServiceUri";
		public const string MessagingServiceContract = "MessagingServiceContract";
	}
}
