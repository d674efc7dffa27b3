using ValteMex.Topology.Pollers.Results;

namespace ValteMex.NTM.Data.Models.Topology
{
    /// <summary>
    /// A VLAN as stored in the map: the polled item and the node that reported it.
    /// </summary>
    public class NtmVlanItem : VlanItem
    {
        public int NodeId { get; set; }
    }
}
