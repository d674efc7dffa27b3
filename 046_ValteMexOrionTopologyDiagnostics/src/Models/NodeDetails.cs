/*
 * Serializable data contract with the same two members as Node: a numeric node id and a caption.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.Models
{
    [Serializable]
    [DataContract]
    public class NodeDetails
    {
        [DataMember]
        public int NodeId { get; set; }

        [DataMember]
        public string Caption { get; set; }
    }
}
