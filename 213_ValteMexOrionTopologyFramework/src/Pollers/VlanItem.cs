using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Enums;

namespace ValteMex.Orion.Core.Pollers.Topology.Results
{
    /// <summary>
    /// A VLAN polled on a node. VlanIfIndex is null when the VLAN has no interface of its own.
    /// </summary>
    [Serializable]
    [DataContract(Name = "NodeVlansItem", Namespace = "http://schemas.valtemex.com/2008/Core/Topology")]
    public class VlanItem
    {
        [DataMember]
        public int VlanID { get; set; }

        [DataMember]
        public string VlanName { get; set; }

        [DataMember]
        public int? VlanIfIndex { get; set; }

        [DataMember]
        public VlanStatus VlanStatus { get; set; }

        [DataMember]
        public string VlanTag { get; set; }
    }
}
