/*
 * Serializable poller result carrying the LACP port and aggregator tables; either array stays null
 * when its table produced no rows.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.NTM.Pollers.Topology.Results.Etherchannel
{
	[DataContract(Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
	[Serializable]
	public class LacpEtherchannelResult : Orion.Pollers.Framework.PollerResultBase
	{
		[DataMember]
		public Dot3adAggPortItem[] Dot3adAggPortTable { get; set; }
		[DataMember]
		public Dot3adAggItem[] Dot3adAggTable { get; set; }
	}
}
