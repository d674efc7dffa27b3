/*
 * MIB object access levels sent over WCF by member name; Unknown is zero, the default value.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Mib
{
    [DataContract(Name = "AccessType", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public enum AccessType
    {
        [EnumMember]Unknown,
        [EnumMember]ReadOnly,
        [EnumMember]ReadWrite,
        [EnumMember]WriteOnly,
        [EnumMember]NotAvailable
    }
}
