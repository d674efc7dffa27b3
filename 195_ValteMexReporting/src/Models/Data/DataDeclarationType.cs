/*
 * Serializable list of declared data value types; each member is an EnumMember, so the data
 * contract writes its name, and the explicit numbers 0 to 11 fix the integer values.
 */
using System.Runtime.Serialization;

namespace ValteMex.Reporting.Models.Data
{
    [DataContract]
    public enum DataDeclarationType
    {
        [EnumMember]
        NotSpecified = 0,
        [EnumMember]
        DateTime = 1,
        [EnumMember]
        Boolean = 2,
        [EnumMember]
        Integer = 3,
        [EnumMember]
        Float = 4,
        [EnumMember]
        Text = 5,
        [EnumMember]
        Char = 6,
        [EnumMember]
        Uuid = 7,
        [EnumMember]
        Enumerated = 8,
        [EnumMember]
        CustomTransform = 9,
        [EnumMember]
        Byte = 10,
        [EnumMember]
        Selectable = 11
    }
}
