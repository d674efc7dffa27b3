namespace ValteMex.AgentManagement.Messaging.Contract
{
	/// <summary>
	/// Data contract namespace of the messaging types sent through the messaging service.
	/// </summary>
	public static class WcfNamespaces
	{
		public const string Messaging = Constants.MessagingServiceNamespace;
	}

	/// <summary>
	/// Data contract namespace of the responses, exceptions and connection information.
	/// </summary>
	public static class Namespaces
	{
		public const string Default = Constants.MessagingServiceNamespace;
	}
}
