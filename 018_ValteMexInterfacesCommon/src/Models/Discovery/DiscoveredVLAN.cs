/*
 * Describes one VLAN seen on an interface: its numeric ID, an optional name, and a port type that
 * starts as Unknown. ToString renders it as, for example, "10 - 'Users' - Access", and a null name
 * shows as ''.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Enums;

namespace ValteMex.Interfaces.Common.Models.Discovery
{
    [DataContract(Name = "VLAN", Namespace = "http://schemas.example/2008/Interfaces")]
    [Serializable]
    public class DiscoveredVLAN
    {
        [DataMember(Name = "ID")]
        public int ID { get; set; }

        [DataMember(Name = "N", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "PT")] public VlanPortType PortType { get; set; }

        public DiscoveredVLAN()
        {
            PortType = VlanPortType.Unknown;
        }

        public override string ToString()
        {
            return string.Format("{0} - '{1}' - {2}", ID, Name, PortType);
        }
    }
}
