using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ValteMex.NTM.Topology.Calculation.Models
{
    /// <summary>
    /// Route info entry
    /// </summary>
    [DataContract(Name = "RouteInfoEntry", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    public class RouteInfoEntry
    {
        /// <summary>
        /// IP Address
        /// </summary>
        [DataMember(Name = "IpDest")]
        public string IpDest { get; set; }

        /// <summary>
        /// Mask
        /// </summary>
        [DataMember(Name = "Mask")]
        public string Mask { get; set; }

        /// <summary>
        /// next hop IP Address
        /// </summary>
        [DataMember(Name = "NextHopIp")]
        public string NextHopIp { get; set; }

        /// <summary>
        /// Interface index
        /// </summary>
        [DataMember(Name = "IfIndex")]
        public int IfIndex { get; set; }

        /// <summary>
        /// Type of the route
        /// </summary>
        [DataMember(Name = "RouteType")]
        public int RouteType { get; set; }
    }
}
