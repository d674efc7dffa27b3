/*
 * How an OID is polled, serialized over WCF by member name; Counter is zero and the default.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Mib
{
    [DataContract(Name = "OidPollType", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public enum OidPollType
    {
        [EnumMember]Counter,
        [EnumMember]Rate,
        [EnumMember]Status,
        [EnumMember]Table
    }
}
