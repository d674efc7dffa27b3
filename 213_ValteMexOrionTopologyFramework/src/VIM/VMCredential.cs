using System.Runtime.Serialization;

namespace ValteMex.VIM.Common.Models
{
    /// <summary>
    /// A stored virtualization-manager credential, keyed by its ID (GetVMwareCredential(id)).
    /// </summary>
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class VMCredential
    {
        [DataMember]
        public long ID { get; set; }
    }
}
