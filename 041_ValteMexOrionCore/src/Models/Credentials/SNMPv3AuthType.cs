/*
 * Data contract enum of SNMPv3 authentication hash choices, from None to SHA512, each serialized
 * under text equal to its name.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Credentials
{
    [Serializable]
    [DataContract(Name = "SNMPv3AuthType", Namespace = "http://schemas.vendor.example/2008/Orion")]
    public enum SNMPv3AuthType
    {
        /// <summary>
        /// None is the first member without an explicit value, so it is also the enum's default
        /// value zero.
        /// </summary>
        [EnumMember(Value = "None")]
        None,
        [EnumMember(Value = "MD5")]
        MD5,
        [EnumMember(Value = "SHA1")]
        SHA1,
        [EnumMember(Value = "SHA256")]
        SHA256,
        [EnumMember(Value = "SHA512")]
        SHA512
    }
}
