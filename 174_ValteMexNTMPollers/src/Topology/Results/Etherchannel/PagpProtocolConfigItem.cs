/*
 * One row of the PAgP protocol configuration table: the local interface, its mode and state, and
 * the partner's identity, each taken from one table column by PagpEtherchannelPoller.
 */
namespace ValteMex.NTM.Pollers.Topology.Results.Etherchannel
{
	public class PagpProtocolConfigItem
    {
        public int IfIndex { get; set; }

        public int OperationMode { get; set; }

        public int PortState { get; set; }

        public string PartnerDeviceId { get; set; }

        public int PartnerIfIndex { get; set; }

        public int PartnerGroupIfIndex { get; set; }

        public string PartnerDeviceName { get; set; }

        public string PartnerPortName { get; set; }
    }
}
