/*
 * Data-contract wrapper for one page of node notes. TotalRow is set on its own and is not computed
 * from the NodeNotes sequence.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    [DataContract(Name = "NodeNotesPage", Namespace = Definitions.Namespace)]
    public class NodeNotesPage
    {
        [DataMember]
        public IEnumerable<NodeNote> NodeNotes { get; set; }

        [DataMember]
        public int TotalRow { get; set; }
    }
}
