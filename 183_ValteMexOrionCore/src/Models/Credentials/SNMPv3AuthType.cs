/*
 * Lists SNMPv3 authentication algorithms for data contracts; values are implicit, so None is 0,
 * MD5 1 and SHA1 2.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Credentials
{

    /// <summary>
    /// Serializable version of Pollster.SnmpV3AuthenticationType
    /// </summary>
    [Serializable]
    [DataContract(Name = "SNMPv3AuthType", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public enum SNMPv3AuthType
    {

        [EnumMember(Value = "None")]
        None,
        [EnumMember(Value = "MD5")]
        MD5,
        [EnumMember(Value = "SHA1")]
        SHA1
    }
}
