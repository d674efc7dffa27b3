/*
 * CDP topology item extended with a CacheVersion string that is serialized as an extra data
 * member.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Topology.Pollers.Results;

namespace ValteMex.NTM.Pollers.Topology.Results
{
	[DataContract(Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
	[Serializable]
	public class NtmCdpTopologyItem : CdpTopologyItem
	{
		[DataMember]
		public string CacheVersion { get; set; }
	}
}
