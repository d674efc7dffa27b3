/*
 * Data-contract record for one note attached to a node: its own ID, the node ID, the text, an
 * account ID string and a timestamp. Every property is a DataMember.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    [DataContract(Name = "NodeNote", Namespace = Definitions.Namespace)]
    public class NodeNote
    {
        [DataMember]
        public int NodeNoteId { get; set; }

        [DataMember]
        public string Note { get; set; }

        [DataMember]
        public int NodeId { get; set; }

        [DataMember]
        public string AccountID { get; set; }

        [DataMember]
        public DateTime TimeStamp { get; set; }
    }
}
