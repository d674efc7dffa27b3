/*
 * Serializable choice of which numeric values count as valid, tagged for localization through
 * Resources; NotSpecified, being 0, is the default of an unset field.
 */
using System.Runtime.Serialization;
using ValteMex.Internationalization;
using ValteMex.Reporting.Properties;

namespace ValteMex.Reporting.Models.Tables
{
    [DataContract]
    [LocalizedByResource(typeof(Resources), nameof(ValidRange))]
    public enum ValidRange
    {
        [EnumMember]
        NotSpecified = 0,
        [EnumMember]
        AllValues = 1,
        [EnumMember]
        ZeroAndAbove = 2,
        [EnumMember]
        OnlyPositiveValues = 3
    }
}
