/*
 * Serializes SNMP protocol versions under fixed data-contract names, with explicit numbers running
 * from None = 0 to SNMP3 = 3.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Credentials
{
    [DataContract(Name = "SNMPVersion", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public enum SNMPVersion
    {
        [EnumMember(Value = "None")]
        None = 0,
        [EnumMember(Value = "SNMP1")]
        SNMP1 = 1,
        [EnumMember(Value = "SNMP2c")]
        SNMP2c = 2,
        [EnumMember(Value = "SNMP3")]
        SNMP3 = 3
    }
}
