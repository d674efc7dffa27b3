using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Discovery
{
	[DataContract(Name = "OrionDiscoveryJobProgressInfo", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class OrionDiscoveryJobProgressInfo
	{
		/// <summary>
		/// The endpoint that discovery handled last.
		/// </summary>
		[DataMember]
		public string EndPointName { get; set; }

		/// <summary>
		/// Counts of what discovery found so far, by kind ("Nodes").
		/// </summary>
		[DataMember]
		public Dictionary<string, int> DiscoveredNetObjects { get; set; } = new Dictionary<string, int>();

		[DataMember]
		public int HopNumber { get; set; }

		[DataMember]
		public int ICMPPacketsReceived { get; set; }

		[DataMember]
		public OrionDiscoveryJobStatus Status { get; set; } = new OrionDiscoveryJobStatus();
	}

	[DataContract(Name = "OrionDiscoveryJobStatus", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class OrionDiscoveryJobStatus
	{
		[DataMember]
		public OrionDiscoveryJobPhase Phase { get; set; }
	}

	public enum OrionDiscoveryJobPhase
	{
		Unknown,
		Detection,
		Inventory,
		Finished
	}
}
