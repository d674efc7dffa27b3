/*
 * Serializable poller result holding a node's VLANs as an array of VlanItem; the array stays null
 * until it is set.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.Pollers.Topology.Results
{
	[DataContract(Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
	[Serializable]
	public class NtmNodeVlansResult : PollerResultBase
	{
		[DataMember]
		public VlanItem[] Vlans { get; set; }
	}
}
