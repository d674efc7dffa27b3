using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel.Channels;

namespace ValteMex.Orion.Core.Common.Proxy.Hubble
{
	/// <summary>
	/// Stores the data that should be transmitted with responses to all WCF requests.
	/// </summary>
	[DataContract(Name = "HubbleReply", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public class HubbleReplyHeader
	{
		/// <summary>
		/// Gets or sets the list of queries
		/// </summary>
		[DataMember]
		public List<QueryMetaData> Queries { get; set; }

		/// <summary>
		/// Returns an instance of HubbleReplyHeader from the given WCF message
		/// </summary>
		public static HubbleReplyHeader GetHeaderFromMessage(Message message)
		{
			return (from uheader in message.Headers
					where uheader.Name == "HubbleReply" && uheader.Namespace == "http://schemas.valtemex.com/2008/Core"
					select message.Headers.GetHeader<HubbleReplyHeader>(uheader.Name, uheader.Namespace)).
					FirstOrDefault();
		}
	}

	/// <summary>
	/// Stores data about an executed query.
	/// </summary>
	/// <seealso cref="ValteMex.Orion.Core.Common.Proxy.Hubble.HubbleDataRecorder"/>
	/// <seealso cref="ValteMex.Orion.Core.Common.Proxy.Hubble.HubbleMessageInspector"/>
	[DataContract(Name = "QueryMetaData", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public class QueryMetaData
	{
		/// <summary>
		/// Gets or sets the executed SQL text
		/// </summary>
		[DataMember]
		public string Sql { get; set; }

		/// <summary>
		/// Gets or sets the parameters used in the SQL query.
		/// </summary>
		[DataMember]
		public string SqlParameters { get; set; }

		/// <summary>
		/// Gets or sets the amount of time taken by the query.
		/// </summary>
		[DataMember]
		public System.TimeSpan QueryTime { get; set; }

		/// <summary>
		/// Gets or sets the stack trace of the query call.
		/// </summary>
		[DataMember]
		public string StackTrace { get; set; }
	}

	/// <summary>
	/// Passed with HubbleMessageInspector.HubbleDataReceived event.
	/// </summary>
	/// <seealso cref="ValteMex.Orion.Core.Common.Proxy.Hubble.HubbleMessageInspector"/>
	public class HubbleDataEventArgs : System.EventArgs
	{
		/// <summary>
		/// The name of the method that was invoked.
		/// </summary>
		public string OperationName { get; set; }

		/// <summary>
		/// The total time from the beginning of the method call to the end.
		/// </summary>
		public System.TimeSpan ElapsedTime { get; set; }

		/// <summary>
		/// The queries executed during the method call.
		/// </summary>
		/// <seealso cref="ValteMex.Orion.Core.Common.Proxy.Hubble.QueryMetaData"/>
		public List<QueryMetaData> Queries { get; set; }
	}
}
