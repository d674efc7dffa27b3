using System;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace ValteMex.Reporting.Models.Timing {
    public class TimeFrameScope {
        internal enum Anchor {
            ThisSecond,
            DayEnd,
            DayStart,
            WeekEnd,
            WeekStart,
            MonthEnd,
            MonthStart,
            YearEnd,
        }

        /// <summary>
        /// Default version, moved from static GetCurrentReportTime in Schedulable Report Job.
        /// Virtual so it can be overriden in child class in Orion for WebReport Update button to send non UTC Report time.
        /// </summary>
        /// <param name="now"></param>
        /// <returns>Local time</returns>
        internal virtual DateTime ComputeReportTimeFromLocalTime(DateTime now) =>
            now;

        /// <summary>
        /// A DateTime of unspecified kind is treated as UTC by ToLocalTime, while a Local value is
        /// returned unchanged.
        /// </summary>
        internal virtual DateTime ComputeReportTimeFromUTCTime(DateTime now) =>
            now.ToLocalTime();

        /// <summary>
        /// Every anchor is taken from the same "now" and culture, so start and end agree within one
        /// call.
        /// </summary>
        internal virtual DateTime ComputeAnchor(Anchor anchor) {
            var now = this.ComputeReportTimeFromLocalTime(DateTime.Now);
            var firstDayOfWeek = DateTimeFormatInfo.CurrentInfo != null ? DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek : CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            // Days since the culture's first weekday, kept in the range 0..6. For example,
            // Wednesday(3) with a Monday(1) first day gives (3-1+7)%7 = 2.
            var daysIntoWeek = ((int)now.DayOfWeek - (int)firstDayOfWeek + 7) % 7;

            switch(anchor) {
                case Anchor.ThisSecond: return now;
                // The end anchors are exclusive: the next day, week, month or year begins at
                // 00:00.
                case Anchor.DayEnd: return now.Date.AddDays(1);
                case Anchor.DayStart: return now.Date;
                case Anchor.WeekEnd: return now.Date.AddDays(-daysIntoWeek).AddDays(7);
                case Anchor.WeekStart: return now.Date.AddDays(-daysIntoWeek);
                // The day is reset to the 1st before adding a month. Adding first would clamp, so
                // Jan 31 plus one month would give Feb 28 and not Mar 1.
                case Anchor.MonthEnd: return now.Date.AddDays(1 - now.Day).AddMonths(1); // careful... ⬆️ ⬆️ ⬆️
                case Anchor.MonthStart: return now.Date.AddDays(1 - now.Day);
                // Moves to Jan 1 before adding the year, so Feb 29 never clamps.
                case Anchor.YearEnd: return now.Date.AddDays(1 - now.DayOfYear).AddYears(1); // and ⬆️ ⬆️ ⬆️ careful 
            }

            throw new ArgumentOutOfRangeException();
        }
    }
}
