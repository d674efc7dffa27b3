using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Discovery
{
	/// <summary> One object found by a discovery run (DiscoveryLogItems row), tied to its run by BatchID. </summary>
	[DataContract(Name = "DiscoveryLogItem", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class DiscoveryLogItem
	{
		[DataMember]
		public Guid BatchID { get; set; }

		[DataMember]
		public string EntityType { get; set; }

		[DataMember]
		public string DisplayName { get; set; }

		[DataMember]
		public int NetObjectID { get; set; }
	}
}
