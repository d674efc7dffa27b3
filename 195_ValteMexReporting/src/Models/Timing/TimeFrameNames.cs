/*
 * Defines two data-contract enums, relative time frames and time units, whose members serialize by
 * name; TimeUnit takes its first five numeric values from TimeFrameNames.
 */
using System.Runtime.Serialization;

namespace ValteMex.Reporting.Models.Timing
{
    [DataContract]
    public enum TimeFrameNames
    {
        /// <summary>
        /// Zero makes NotSpecified the default value of any unset field of this type.
        /// </summary>
        [EnumMember]
        NotSpecified = 0,
        [EnumMember]
        PastHour = 1,
        [EnumMember]
        Last2Hours = 2,
        [EnumMember]
        Last24Hours = 3,
        [EnumMember]
        Today = 4,
        [EnumMember]
        Yesterday = 5,
        [EnumMember]
        Last7Days = 6,
        [EnumMember]
        ThisWeek = 7,
        [EnumMember]
        LastWeek = 8,
        [EnumMember]
        ThisMonth = 9,
        [EnumMember]
        LastMonth = 10,
        [EnumMember]
        Last30Days = 11,
        [EnumMember]
        Last3Months = 12,
        [EnumMember]
        Last12Months = 13,
        [EnumMember]
        ThisYear = 14
    }

    /// <summary>
    /// NotSpecified through Day copy the values 0 to 4 from TimeFrameNames, so renumbering those
    /// frames changes them; Week to Year are fixed at 5 to 7.
    /// </summary>
    [DataContract]
    public enum TimeUnit
    {
        [EnumMember]
        NotSpecified = TimeFrameNames.NotSpecified,
        [EnumMember]
        Second = TimeFrameNames.PastHour,
        [EnumMember]
        Minute = TimeFrameNames.Last2Hours,
        [EnumMember]
        Hour = TimeFrameNames.Last24Hours,
        [EnumMember]
        Day = TimeFrameNames.Today,
        [EnumMember]
        Week = 5,
        [EnumMember]
        Month = 6,
        [EnumMember]
        Year = 7
    }
}
