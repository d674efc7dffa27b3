/*
 * Carries a compact summary of one discovered interface for LiteDiscoveryResult: index, caption,
 * type and subtype, ID, manageability, speed, and admin and operational status. Members serialize
 * under their property names in the fixed order 0 to 8.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Interfaces.Common.Models.Discovery
{
    [DataContract(Name = "DiscoveredLiteInterface", Namespace = "http://schemas.example/2008/Interfaces")]
    [Serializable]
    public class DiscoveredLiteInterface
    {
        [DataMember(Order = 0)]
        public int ifIndex { get; set; }

        [DataMember(Order = 1)]
        public string Caption { get; set; }

        [DataMember(Order = 2)]
        public int ifType { get; set; }

        [DataMember(Order = 3)]
        public int ifSubType { get; set; }

        [DataMember(Order = 4)]
        public int InterfaceID { get; set; }

        [DataMember(Order = 5)]
        public bool Manageable { get; set; }

        [DataMember(Order = 6)]
        public double ifSpeed { get; set; }

        [DataMember(Order = 7)]
        public int ifAdminStatus { get; set; }

        [DataMember(Order = 8)]
        public int ifOperStatus { get; set; }
    }
}
