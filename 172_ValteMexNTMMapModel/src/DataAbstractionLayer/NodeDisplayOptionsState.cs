/*
 * A serialized holder for a list of tree node states; the list is null until a caller assigns it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.NTM.MapModel.DataAbstractionLayer
{
    [DataContract]
    public class NodeDisplayOptionsState
    {
        [DataMember]
        public List<TreeNodeState> NodesStateList { get; set; }
    }
}
