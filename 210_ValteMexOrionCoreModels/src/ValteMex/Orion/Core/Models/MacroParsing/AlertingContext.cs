using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.MacroParsing
{
	/// <summary> The alert a message is parsed for. </summary>
	[DataContract(Name = "AlertingContext", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class AlertingContext : ContextBase
	{
		[DataMember]
		public int? AlertID { get; set; }

		[DataMember]
		public Guid AlertDefID { get; set; }

		[DataMember]
		public int? AlertObjectID { get; set; }

		[DataMember]
		public int? AlertActiveID { get; set; }

		[DataMember]
		public string AlertName { get; set; }

		[DataMember]
		public string AlertDescription { get; set; }

		[DataMember]
		public string AlertMessage { get; set; }

		[DataMember]
		public string ObjectType { get; set; }

		[DataMember]
		public int Severity { get; set; }

		[DataMember]
		public DateTime LastEdit { get; set; }

		[DataMember]
		public int AlertTriggerCount { get; set; }

		[DataMember]
		public DateTime AlertTriggerTime { get; set; }

		[DataMember]
		public int? EventType { get; set; }

		[DataMember]
		public bool Acknowledged { get; set; }

		[DataMember]
		public DateTime AcknowledgedTime { get; set; }

		[DataMember]
		public string AcknowledgedBy { get; set; }

		/// <summary> A global alert covers several objects; the parser then resolves SWIS entity macros over the whole collection. </summary>
		[DataMember]
		public bool IsGlobalAlert { get; set; }
	}
}
