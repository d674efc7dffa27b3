using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.MacroParsing
{
	/// <summary> The report schedule a message is parsed for. </summary>
	[DataContract(Name = "ReportingContext", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class ReportingContext : ContextBase
	{
		[DataMember]
		public string AccountID { get; set; }

		[DataMember]
		public string ScheduleName { get; set; }

		[DataMember]
		public string ScheduleDescription { get; set; }

		[DataMember]
		public DateTime? LastRun { get; set; }

		[DataMember]
		public int WebsiteID { get; set; }
	}
}
