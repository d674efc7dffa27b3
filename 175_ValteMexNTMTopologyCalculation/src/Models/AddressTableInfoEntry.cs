using System.Runtime.Serialization;

namespace ValteMex.NTM.Topology.Calculation.Models
{
    /// <summary>
    /// Address information entry
    /// </summary>
    [DataContract(Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03", Name = "AddressTableInfoEntry")]
    public class AddressTableInfoEntry
    {
        /// <summary>
        /// IP address
        /// </summary>
        [DataMember(Name = "IpAddress")]
        public string IpAddress { get; set; }

        /// <summary>
        /// Mask
        /// </summary>
        [DataMember(Name = "Mask")]
        public string Mask { get; set; }

        /// <summary>
        /// Interface index
        /// </summary>
        [DataMember(Name = "IfIndex")]
        public int IfIndex { get; set; }
    }
}
