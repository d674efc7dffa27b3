using System.Runtime.Serialization;

namespace ValteMex.VIM.Common.Models
{
    /// <summary>
    /// A node that is a virtualization host, keyed by its node ID (GetVMHostNode(nodeId)).
    /// </summary>
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class VMHostNode
    {
        [DataMember]
        public int NodeID { get; set; }
    }
}
