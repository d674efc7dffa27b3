/*
 * One row of the PAgP channel table, filled by PagpEtherchannelPoller.
 */
namespace ValteMex.NTM.Pollers.Topology.Results.Etherchannel
{
	public class PagpEtherChannelItem
    {
        public int IfIndex { get; set; }
        public int GroupIfIndex { get; set; }
        public int EthcOperationMode { get; set; }
	}
}
