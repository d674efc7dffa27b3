/*
 * Value object for one port-to-VLAN mapping (VLAN id, interface index and port type) with
 * field-wise equality and cloning used by the DiscoveredVLANs copy constructor.
 */
using ValteMex.Topology.Common.Models.Enums;
using System;
using System.Runtime.Serialization;

namespace ValteMex.Topology.Common.Models.Discovery
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.networkmonitor.example/2008/Topology", Name = "PMI")]
    public class PortMapItem : ICloneable
    {
        [DataMember(Name = "VID")]
        public int VlanId { get; set; }

        [DataMember(Name = "IFID")]
        public int InterfaceIndex { get; set; }

        [DataMember(Name = "PT")]
        public VlanPortType PortType { get; set; }

        /// <summary>
        /// All three members are value types, so the clone shares no state with the original.
        /// </summary>
        public object Clone()
        {
            return new PortMapItem
            {
                VlanId = this.VlanId,
                InterfaceIndex = this.InterfaceIndex,
                PortType = this.PortType
            };
        }

        public override bool Equals(object obj)
        {
            // Exact type check, so an instance of a derived type never equals a PortMapItem.
            if (obj == null || obj.GetType() != typeof(PortMapItem))
                return false;

            var _obj = obj as PortMapItem;

            return _obj.VlanId == VlanId
                && _obj.InterfaceIndex == InterfaceIndex
                && _obj.PortType == PortType;
        }

        public override int GetHashCode()
        {
            // Sums the three hashes, so items with equal fields always hash alike, as Equals
            // requires.
            return VlanId.GetHashCode() + InterfaceIndex.GetHashCode() + PortType.GetHashCode();
        }
    }
}
