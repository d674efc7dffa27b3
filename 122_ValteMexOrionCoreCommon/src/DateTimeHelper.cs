using System;
using System.Globalization;
using ValteMex.Orion.Core.Common.Strings;

namespace ValteMex.Orion.Core.Common
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// Formats datetime for display using the current UI culture.
        /// </summary>
        /// <param name="input">datetime to format</param>
        /// <returns>datetime formatted with the current UI culture</returns>
        public static string ConvertToDisplayDate(DateTime input)
        {
            return ConvertToDisplayDate(input, "{0:d} {0:t}");
        }

        /// <summary>
        /// Formats datetime for display using the current UI culture.
        /// </summary>
        /// <param name="input">datetime to format</param>
        /// <param name="format">composite format string</param>
        /// <returns>datetime formatted with the current UI culture</returns>
        public static string ConvertToDisplayDate(DateTime input, string format)
        {
            return String.Format(CultureInfo.CurrentUICulture, format, input);
        }

        /// <summary>
        /// Parses datetime written in the current UI culture.
        /// </summary>
        /// <param name="input">datetime as string in CurrentUICulture format</param>
        /// <returns>parsed datetime, or default value if parsing fails</returns>
        public static DateTime ConvertFromDisplayDate(string input)
        {
            DateTime output;
            // The TryParse result is ignored, so unparseable input returns DateTime.MinValue
            // (default) rather than throwing.
            DateTime.TryParse(input, CultureInfo.CurrentUICulture, DateTimeStyles.None, out output);
            return output;
        }

        /// <summary>
        /// Format frequency to display string.
        /// </summary>
        /// <param name="ts">Time represents as timespan</param>
        /// <returns>Formatted string in hours, minutes or seconds</returns>
        public static string FormatFrequency(this TimeSpan ts)
        {
            // The checks go from hours down to seconds, so 7200 s shows as hours and 120 s as
            // minutes. The 0.001 tolerance absorbs floating-point error in TotalSeconds.
            if (Math.Abs(ts.TotalSeconds % (3600)) < 0.001)
            {
                // Exactly one hour gets a separate singular resource string instead of the numeric
                // format.
                if (Math.Abs(ts.TotalHours - 1.0) < 0.001)
                    return Resources.LIBCODE_JV0_06;
                else
                    return String.Format(Resources.LIBCODE_JV0_05, ts.TotalHours);
            }

            // Only reached when the span is not whole hours, e.g. 90 minutes is shown as 90
            // minutes.
            if (Math.Abs(ts.TotalSeconds % (60)) < 0.001)
            {
                if (Math.Abs(ts.TotalMinutes - 1.0) < 0.001)
                    return Resources.LIBCODE_JV0_04;
                else
                    return String.Format(Resources.LIBCODE_JV0_03, ts.TotalMinutes);
            }

            // Anything that is not whole minutes ends up in seconds, including fractional or zero
            // spans.
            if (Math.Abs(ts.TotalSeconds - 1.0) < 0.001)
                return Resources.LIBCODE_JV0_02;

            return String.Format(Resources.LIBCODE_JV0_01, ts.TotalSeconds);
        }

        /// <summary>
        /// Divides by 6000, so 12000 ticks gives 2.0 minutes; roundDigits sets the decimal places
        /// kept.
        /// </summary>
        public static double ConvertTimeticksToMinutes(double timeTicks, int roundDigits)
        {
            return Math.Round(timeTicks/6000, roundDigits);
        }

        /// <summary>
        /// Method converts minutes to seconds
        /// </summary>
        /// <param name="minutes">minutes</param>
        /// <returns>minutes in seconds</returns>
        public static int ConvertMinutesToSeconds(int minutes)
        {
            // Not checked for overflow; inputs above about 35.7 million minutes wrap around int.
            return minutes * 60;
        }
    }
}
