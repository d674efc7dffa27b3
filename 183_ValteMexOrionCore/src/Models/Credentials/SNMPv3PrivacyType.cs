/*
 * Lists SNMPv3 privacy ciphers for data contracts, with implicit values from None = 0 to AES256 =
 * 4. Data contract serialization writes the EnumMember names, not the numbers.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Credentials
{
    /// <summary>
    /// Serializable version of Pollster.SnmpV3PrivacyType
    /// </summary>
    [Serializable]
    [DataContract(Name = "SNMPv3PrivacyType", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public enum SNMPv3PrivacyType
    {
        [EnumMember(Value = "None")]
        None,
        [EnumMember(Value = "DES56")]
        DES56,
        [EnumMember(Value = "AES128")]
        AES128,
        [EnumMember(Value = "AES192")]
        AES192,
        [EnumMember(Value = "AES256")]
        AES256
    }
}
