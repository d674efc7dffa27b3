/*
 * Serializable data contract holding a node's numeric id and its caption.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.Models
{
    [Serializable]
    [DataContract]
    public class Node
    {
        [DataMember]
        public int NodeId { get; set; }

        [DataMember]
        public string Caption { get; set; }
    }
}
