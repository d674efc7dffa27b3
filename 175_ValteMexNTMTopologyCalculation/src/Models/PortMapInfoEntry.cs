using System.Runtime.Serialization;

namespace ValteMex.NTM.Topology.Calculation.Models
{
    /// <summary>
    /// PortMap information entry
    /// </summary>
    [DataContract(Name = "PortMapInfoEntry", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    public class PortMapInfoEntry
    {
        /// <summary>
        /// Port number
        /// </summary>
        [DataMember(Name = "Port")]
        public int Port { get; set; }

        /// <summary>
        /// Interface index
        /// </summary>
        [DataMember(Name = "InterfaceIndex")]
        public int InterfaceIndex { get; set; }

        /// <summary>
        /// VLAN value
        /// </summary>
        [DataMember(Name = "VLAN")]
        public int VLAN { get; set; }
    }
}
