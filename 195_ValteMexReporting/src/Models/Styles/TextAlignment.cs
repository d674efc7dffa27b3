/*
 * Serializable text alignment choices, tagged with LocalizedByResource for the Resources class;
 * NotSpecified is 0, the default of an unset field.
 */
using System.Runtime.Serialization;
using ValteMex.Internationalization;
using ValteMex.Reporting.Properties;

namespace ValteMex.Reporting.Models.Styles
{
    [DataContract]
    [LocalizedByResource(typeof(Resources), nameof(TextAlignment))]
    public enum TextAlignment
    {
        [EnumMember]
        NotSpecified = 0,
        [EnumMember]
        InferFromValueType = 1,
        [EnumMember]
        Left = 2,
        [EnumMember]
        Center = 3,
        [EnumMember]
        Right = 4
    }
}
