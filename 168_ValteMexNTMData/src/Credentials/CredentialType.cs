/*
 * Lists the three credential kinds, each marked so that data-contract serialization includes it.
 */
using System.Runtime.Serialization;

namespace ValteMex.NTM.Data.Credentials
{
    [DataContract]
    public enum CredentialType
    {
        [EnumMember]
        SnmpV2,

        [EnumMember]
        SnmpV3,

        [EnumMember]
        UsernamePassword
    }
}
