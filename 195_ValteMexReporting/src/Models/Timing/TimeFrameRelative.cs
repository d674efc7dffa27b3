/*
 * Relative period that ends at an anchor point and reaches back a count of time units. Reinitalize
 * turns a named frame such as Today into a unit, count and anchor; GetEnd asks the scope for the
 * anchor time and GetStart steps back from it. A custom frame leaves the name unspecified and
 * supplies its own unit and count.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Reporting.Models.Timing
{
    [DataContract]
    public class TimeFrameRelative
    {
        [DataMember]
        public TimeFrameNames NamedTimeFrame { get; set; }
        [DataMember]
        public TimeUnit Unit { get; set; }
        [DataMember]
        public int UnitCount { get; set; }
        /// <summary>
        /// Private and not serialized; only Reinitalize sets it, so before that it holds its
        /// default, ThisSecond.
        /// </summary>
        TimeFrameScope.Anchor RelativeFrom { get; set; }

        public String ComputedNameShort => String.Empty;
        public String ComputedNameLong  => String.Empty;

        /// <summary>
        /// Steps back UnitCount units from the end: Last7Days at 10 January 10:00 gives end 11
        /// January 00:00 and start 3 January 00:00.
        /// </summary>
        public DateTime GetStart(TimeFrameScope scope) {
            var end = this.GetEnd(scope);
            switch(this.Unit) {
                case TimeUnit.NotSpecified: break;
                case TimeUnit.Second: return end.AddSeconds(-this.UnitCount);
                case TimeUnit.Minute: return end.AddMinutes(-this.UnitCount);
                case TimeUnit.Hour  : return end.AddHours(-this.UnitCount);
                case TimeUnit.Day  : return end.AddDays(-this.UnitCount);
                case TimeUnit.Week  : return end.AddDays(-7 * this.UnitCount);
                // AddMonths clamps to month end, so one month back from 31 March lands on 28 or 29
                // February.
                case TimeUnit.Month: return end.AddMonths(-this.UnitCount);
                case TimeUnit.Year: return end.AddYears(-this.UnitCount);
            }

            throw new ArgumentOutOfRangeException();
        }

        public DateTime GetEnd(TimeFrameScope scope) =>
            scope.ComputeAnchor(this.RelativeFrom);

        /// <summary>
        /// A named frame overwrites Unit and UnitCount; only an unspecified name keeps the caller's
        /// own values, and a frame with neither set becomes Today.
        /// </summary>
        public void Reinitalize(TimeFrameScope scope) {
            if(this.NamedTimeFrame == TimeFrameNames.NotSpecified && this.Unit == TimeUnit.NotSpecified) {
                this.NamedTimeFrame = TimeFrameNames.Today;
            }

            // Hour-based frames keep this anchor, so they end at the current moment.
            this.RelativeFrom = TimeFrameScope.Anchor.ThisSecond;
            switch(this.NamedTimeFrame) {
                case TimeFrameNames.PastHour    : this.Unit = TimeUnit.Hour; this.UnitCount = 1; break;
                case TimeFrameNames.Last2Hours  : this.Unit = TimeUnit.Hour; this.UnitCount = 2; break;
                case TimeFrameNames.Last24Hours : this.Unit = TimeUnit.Hour; this.UnitCount = 24; break;
                case TimeFrameNames.Today       : this.Unit = TimeUnit.Day; this.UnitCount = 1; this.RelativeFrom = TimeFrameScope.Anchor.DayEnd; break;
                case TimeFrameNames.Yesterday   : this.Unit = TimeUnit.Day; this.UnitCount = 1; this.RelativeFrom = TimeFrameScope.Anchor.DayStart; break;
                // Eight days back from tomorrow's midnight covers today plus the seven days before
                // it; Last30Days likewise spans 31 days.
                case TimeFrameNames.Last7Days   : this.Unit = TimeUnit.Day; this.UnitCount = 8; this.RelativeFrom = TimeFrameScope.Anchor.DayEnd; break;
                case TimeFrameNames.ThisWeek    : this.Unit = TimeUnit.Week; this.UnitCount = 1; this.RelativeFrom = TimeFrameScope.Anchor.WeekEnd; break;
                case TimeFrameNames.LastWeek    : this.Unit = TimeUnit.Week; this.UnitCount = 1; this.RelativeFrom = TimeFrameScope.Anchor.WeekStart; break;
                case TimeFrameNames.ThisMonth   : this.Unit = TimeUnit.Month; this.UnitCount = 1; this.RelativeFrom = TimeFrameScope.Anchor.MonthEnd; break;
                case TimeFrameNames.LastMonth   : this.Unit = TimeUnit.Month; this.UnitCount = 1; this.RelativeFrom = TimeFrameScope.Anchor.MonthStart; break;
                case TimeFrameNames.Last30Days  : this.Unit = TimeUnit.Day; this.UnitCount = 31; this.RelativeFrom = TimeFrameScope.Anchor.DayEnd; break;
                // Anchored at this month's first day, so the current month is excluded: on 15 May
                // this gives 1 February to 1 May.
                case TimeFrameNames.Last3Months : this.Unit = TimeUnit.Month; this.UnitCount = 3; this.RelativeFrom = TimeFrameScope.Anchor.MonthStart; break;
                case TimeFrameNames.Last12Months: this.Unit = TimeUnit.Month; this.UnitCount = 12; this.RelativeFrom = TimeFrameScope.Anchor.MonthStart; break;
                case TimeFrameNames.ThisYear    : this.Unit = TimeUnit.Year; this.UnitCount = 1; this.RelativeFrom = TimeFrameScope.Anchor.YearEnd; break;

                // Custom frames with day or longer units end at today's midnight, leaving today
                // out: Day with count 3 on 10 January gives 7 to 10 January.
                case TimeFrameNames.NotSpecified:
                    switch(this.Unit) {
                        case TimeUnit.Day: case TimeUnit.Week:
                        case TimeUnit.Month: case TimeUnit.Year:
                            this.RelativeFrom = TimeFrameScope.Anchor.DayStart;
                            break;
                    }
                    break;

                default: throw new ArgumentOutOfRangeException();
            }
        }
    }
}
