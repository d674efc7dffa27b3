/*
 * Container of per-node route records for data contract serialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ValteMex.NTM.Topology.Calculation.Models
{
    /// <summary>
    /// Route infos
    /// </summary>
    [DataContract(Name = "RouteInfos", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    public class RouteInfos
    {

        [DataMember(Name = "")]
        public List<RouteInfo> Nodes { get; set; }

        /// <summary>
        /// Gives Nodes an empty list, so code that creates an instance can add routes immediately.
        /// </summary>
        public RouteInfos()
        {
            Nodes = new List<RouteInfo>();

        }
    }
}
