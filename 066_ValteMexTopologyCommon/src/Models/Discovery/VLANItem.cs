/*
 * Value object for one VLAN's id and optional name, compared on both fields and cloned when
 * DiscoveredVLANs is copied.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Topology.Common.Models.Discovery
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.networkmonitor.example/2008/Topology", Name = "VI")]
    public class VLANItem : ICloneable
    {
        [DataMember(Name = "ID")]
        public int Id { get; set; }

        /// <summary>
        /// EmitDefaultValue false leaves the member out of serialized output when Name is null.
        /// </summary>
        [DataMember(Name = "N", EmitDefaultValue = false)]
        public string Name { get; set; }

        public object Clone()
        {
            return new VLANItem
            {
                Id = this.Id,
                Name = this.Name
            };
        }

        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != typeof(VLANItem))
                return false;

            var _obj = obj as VLANItem;

            // String equality is ordinal and case-sensitive; two null names count as equal.
            return _obj.Id == Id
                && _obj.Name == Name;
        }

        public override int GetHashCode()
        {
            // A null name adds zero, consistent with Equals treating two null names as equal.
            return Id.GetHashCode() + (Name != null ? Name.GetHashCode() : 0);
        }
    }
}
