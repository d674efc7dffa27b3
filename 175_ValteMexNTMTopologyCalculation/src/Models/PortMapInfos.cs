/*
 * Serializable container that holds per-node port map records under the data contract name Nodes.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.NTM.Topology.Calculation.Models
{
    /// <summary>
    /// PortMap informations
    /// </summary>
    [DataContract(Name = "PortMapInfos", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    public class PortMapInfos
    {
        /// <summary>
        /// <see cref="PortMapInfo"/>
        /// </summary>
        [DataMember(Name = "Nodes")]
        public List<PortMapInfo> Nodes { get; set; }


        /// <summary>
        /// Initializes Nodes to an empty list, so a freshly built instance can be filled directly.
        /// </summary>
        public PortMapInfos()
        {
            Nodes = new List<PortMapInfo>();
        }
    }
}
