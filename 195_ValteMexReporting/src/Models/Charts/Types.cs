/*
 * Serializable chart option enums, where each value carries EnumMember so data contracts write its
 * name and the explicit numbers fix its integer; SeriesType gives the stacked line, bar, column
 * and area variants values of their own.
 */
using System.Runtime.Serialization;
using ValteMex.Reporting.Properties;

namespace ValteMex.Reporting.Models.Charts
{
    [DataContract]
    public enum AggregateMode
    {
        [EnumMember]
        Standard = 0,
        [EnumMember]
        Custom = 1
    }

    [DataContract]
    public enum ColorMode
    {
        [EnumMember]
        Standard = 0,
        [EnumMember]
        Custom = 1
    }

    [DataContract]
    public enum SeriesType
    {
        [EnumMember]
        Line = 0,
        [EnumMember]
        Bar = 1,
        [EnumMember]
        Column = 2,
        [EnumMember]
        Area = 3,
        [EnumMember]
        MinMax = 4,
        [EnumMember]
        Pie = 5,
        [EnumMember]
        StackedLine = 6,
        [EnumMember]
        StackedBar = 7,
        [EnumMember]
        StackedColumn = 8,
        [EnumMember]
        StackedArea = 9
    }
}
