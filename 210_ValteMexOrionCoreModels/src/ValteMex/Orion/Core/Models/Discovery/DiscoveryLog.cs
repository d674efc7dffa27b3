using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Discovery
{
	/// <summary> One finished discovery run, as written to the DiscoveryLogs table. </summary>
	[DataContract(Name = "DiscoveryLog", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class DiscoveryLog
	{
		[DataMember]
		public int ProfileID { get; set; }

		[DataMember]
		public DateTime FinishedTimeStamp { get; set; }

		[DataMember]
		public bool AutoImport { get; set; }

		[DataMember]
		public int Result { get; set; }

		[DataMember]
		public string ResultDescription { get; set; }

		[DataMember]
		public string ErrorMessage { get; set; }

		[DataMember]
		public Guid BatchID { get; set; }
	}
}
