/*
 * Wraps a list of per-node address table records for data contract serialization under the member
 * name Nodes.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.NTM.Topology.Calculation.Models
{
    /// <summary>
    /// Address informations
    /// </summary>
    [DataContract(Name = "AddressTableInfos", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    public class AddressTableInfos
    {
        /// <summary>
        /// List of address information objects
        /// </summary>
        [DataMember(Name = "Nodes")]
        public List<AddressTableInfo> Nodes { get; set; }


        /// <summary>
        /// Starts with an empty list, so callers that construct it directly can add records without
        /// a null check.
        /// </summary>
        public AddressTableInfos()
        {
            Nodes = new List<AddressTableInfo>();
        }
    }
}
