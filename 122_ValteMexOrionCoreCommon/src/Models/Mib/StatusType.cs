/*
 * MIB object status values serialized over WCF by member name under the Core namespace; Unknown is
 * zero, the default.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Mib
{
    [DataContract(Name = "StatusType", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public enum StatusType
    {
        [EnumMember]Unknown,
        [EnumMember]Mandatory,
        [EnumMember]Optional,
        [EnumMember]Obsolete,
        [EnumMember]Deprecated,
        [EnumMember]Current
    }
}
