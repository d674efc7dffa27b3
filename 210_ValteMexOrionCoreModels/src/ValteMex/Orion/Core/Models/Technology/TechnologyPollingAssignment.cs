using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Technology
{
	[DataContract(Name = "TechnologyPollingAssignment", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class TechnologyPollingAssignment
	{
		[DataMember]
		public string TechnologyPollingID { get; set; }

		[DataMember]
		public int NetObjectID { get; set; }

		[DataMember]
		public bool Enabled { get; set; }
	}
}
