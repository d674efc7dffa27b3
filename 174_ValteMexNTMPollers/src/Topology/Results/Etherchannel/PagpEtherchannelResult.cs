/*
 * Serializable poller result carrying the PAgP channel rows and protocol configuration rows; each
 * array stays null unless the poller read rows for it.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.NTM.Pollers.Topology.Results.Etherchannel
{
	[DataContract(Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
	[Serializable]
	public class PagpEtherchannelResult : Orion.Pollers.Framework.PollerResultBase
	{
		[DataMember]
		public PagpEtherChannelItem[] PagpEtherChannelTable { get; set; }
		[DataMember]
		public PagpProtocolConfigItem[] PagpProtocolConfigTable { get; set; }
	}
}
