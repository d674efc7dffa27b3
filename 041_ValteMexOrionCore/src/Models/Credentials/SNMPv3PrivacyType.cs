/*
 * Data contract enum of SNMPv3 privacy cipher choices, from None to AES256, each serialized under
 * text equal to its name.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Credentials
{
    [Serializable]
    [DataContract(Name = "SNMPv3PrivacyType", Namespace = "http://schemas.vendor.example/2008/Orion")]
    public enum SNMPv3PrivacyType
    {
        /// <summary>
        /// None is the first member without an explicit value, so it is also the enum's default
        /// value zero.
        /// </summary>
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
