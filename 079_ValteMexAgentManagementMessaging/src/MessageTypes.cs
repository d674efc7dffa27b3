namespace ValteMex.AgentManagement.Messaging.Contract
{
	/// <summary>
	/// Defines types of internal messages exchanged between client and the ams server.
	/// </summary>
	public static class MessageTypes
	{
		/// <summary>
		/// Gets list of ids of connected clients subscribed to specific message type. To be used for repurposing requested for agents.
		/// </summary>
		public const string GetSubscribers = "GetMessageSubscribers";

		/// <summary>
		/// Gets IDs of all connected endpoints. 
		/// </summary>
		public const string GetConnectedEndpoints = "GetConnectedEndpoints";

		/// <summary>
		/// Internal message to check message delivery.
		/// </summary>
		public const string Ping = "infraPing";

		/// <summary>
		/// Dumps all messages in the queue to log file. 
		/// </summary>
		public const string DumpAllMessages = "AMS_DumpAllMessages";

		/// <summary>
		/// Dumps all open channels to logfile.
		/// </summary>
		public const string DumpAllConnections = "AMS_DumpAllConnections";

		/// <summary>
		/// Resets run-time performance counters in messaging service.
		/// </summary>
		public const string ResetPerformanceCounters = "AMS_ResetPerformanceCounters";
	}
}
