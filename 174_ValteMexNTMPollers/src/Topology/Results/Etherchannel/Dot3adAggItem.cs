/*
 * One row of the LACP aggregator table, as filled by LacpEtherchannelPoller.
 */
namespace ValteMex.NTM.Pollers.Topology.Results.Etherchannel
{
    public class Dot3adAggItem
    {
        public int IfIndex { get; set; }

		public int ActorAdminKey { get; set; }

		public string MacAddress { get; set; }

		public string PartnerSystemID { get; set; }
	}
}
