/*
 * Serialized tree-view state: a grouping index and two lists of node states. The constructor
 * creates NodesStateList empty but leaves ShortcutsStateList null, so callers must check it before
 * use.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace ValteMex.NTM.MapModel.DataAbstractionLayer
{
    [DataContract]
    public class NetworkTreeViewState
    {
        public NetworkTreeViewState()
        {
            NodesStateList = new List<TreeNodeState>();
        }

        [DataMember]
        public int GroupByIndex { get; set; }

        [DataMember]
        public List<TreeNodeState> NodesStateList { get; set; }

        [DataMember]
        public List<TreeNodeState> ShortcutsStateList { get; set; }
    }
}
