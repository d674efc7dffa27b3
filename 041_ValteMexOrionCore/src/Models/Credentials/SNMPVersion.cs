/*
 * Lists the SNMP protocol versions as a data contract enum, and each member is serialized under
 * text equal to its own name.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Credentials
{
    [DataContract(Name = "SNMPVersion", Namespace = "http://schemas.vendor.example/2008/Orion")]
    public enum SNMPVersion
    {
        [EnumMember(Value = "None")]
        None,
        [EnumMember(Value = "SNMP1")]
        SNMP1,
        [EnumMember(Value = "SNMP2c")]
        SNMP2c,
        [EnumMember(Value = "SNMP3")]
        SNMP3
    }
}
