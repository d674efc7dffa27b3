/*
 * One row of the LACP aggregation port table; LacpEtherchannelPoller turns SNMP numbers and status
 * bytes into these values.
 */
namespace ValteMex.NTM.Pollers.Topology.Results.Etherchannel
{
    public class Dot3adAggPortItem
    {
        public int ActorAdminKey { get; set; }

        /// <summary>
        /// LacpEtherchannelPoller sets this to true only when the SNMP value is exactly 1.
        /// </summary>
        public bool AggregateOrIndividual { get; set; } //1 -aggregateable, 2-individual

        public int IfIndex { get; set; }

        public int SelectedAggID { get; set; }

        public bool PortStatus { get; set; }

        public bool PartnerPortStatus { get; set; }
    }
}
