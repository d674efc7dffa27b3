/*
 * Records the expanded and checked state of one tree node under a key, with nested Children, for
 * data-contract serialization. IsExpanded is written under the contract name "IsExpended", so
 * changing that name changes the serialized form.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.NTM.MapModel.DataAbstractionLayer
{
    [DataContract]
    public class TreeNodeState
    {
        public TreeNodeState(string key, bool isExpanded, bool isChecked = false)
        {
            this.Key = key;
            this.IsExpanded = isExpanded;
            this.IsChecked = isChecked;
        }

        [DataMember]
        public string Key { get; set; }

        [DataMember(Name = "IsExpended")]
        public bool IsExpanded { get; set; }

        [DataMember]
        public bool IsChecked { get; set; }

        [DataMember]
        public List<TreeNodeState> Children { get; set; }
    }
}
