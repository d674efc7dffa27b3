using System;
using System.Globalization;

namespace ValteMex.Data.Utility
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Converts dateTime to Local time.
        /// When kind of dateTime is Unspecified, it assumes that the conversion direction is from UTC to Local.
        /// </summary>
        /// <remarks>
        /// If dateTime is DateTimeKind.Local, method returns unaltered dateTime.
        /// If dateTime is DateTimeKind.Unspecified, it converts dateTime to UTC first.
        /// If dateTime is DateTimeKind.Utc, method converts dateTime from UTC to local time.
        /// </remarks>
        /// <returns>Local time</returns>
        public static DateTime ToLocalTime(this DateTime dateTime, TimeZoneInfo localTimeZone)
        {
            switch (dateTime.Kind)
            {
                case DateTimeKind.Unspecified:
                    // ConvertTimeFromUtc needs Utc or Unspecified kind; relabelling makes the UTC
                    // assumption explicit. Example: 12:00 with a UTC+02:00 zone without daylight
                    // saving gives 14:00.
                    dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
                    break;
                case DateTimeKind.Utc:
                    break;
                case DateTimeKind.Local:
                    return dateTime;
                default:
                    throw BuildUnrecognizedDateTimeKindException("dateTime", dateTime.Kind);
            }

            dateTime = TimeZoneInfo.ConvertTimeFromUtc(dateTime, localTimeZone);
            // Kind Local here means "in localTimeZone", which need not be the machine's zone.
            return DateTime.SpecifyKind(dateTime, DateTimeKind.Local);
        }

        /// <summary>
        /// Converts dateTime to UTC time.
        /// When kind of dateTime is Unspecified, it assumes that the conversion direction is from Local to UTC.
        /// </summary>
        /// <remarks>
        /// If dateTime is DateTimeKind.Local, method converts dateTime from local time to UTC.
        /// If dateTime is DateTimeKind.Unspecified, it assumes dateTime is local time.
        /// If dateTime is DateTimeKind.Utc, method returns unaltered dateTime.
        /// </remarks>
        /// <returns>UTC time</returns>
        public static DateTime ToUniversalTime(this DateTime dateTime, TimeZoneInfo localTimeZone)
        {
            switch (dateTime.Kind)
            {
                case DateTimeKind.Local:
                    // ConvertTimeToUtc throws ArgumentException for a Local kind when the zone is
                    // not TimeZoneInfo.Local, so the kind is cleared and the zone argument
                    // decides.
                    dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Unspecified);
                    break;
                case DateTimeKind.Unspecified:
                    break;
                case DateTimeKind.Utc:
                    return dateTime;
                default:
                    throw BuildUnrecognizedDateTimeKindException("dateTime", dateTime.Kind);
            }

            // Also throws ArgumentException for a time that does not exist in the zone, such as
            // one inside a daylight-saving gap. Example: 14:00 in UTC+02:00 gives 12:00 Utc.
            return TimeZoneInfo.ConvertTimeToUtc(dateTime, localTimeZone);
        }

        /// <summary>
        /// Result and kind follow DateTime.TryParse with the given culture and styles.
        /// </summary>
        public static bool TryParseDateTime(this string s, TimeZoneInfo localTimeZone, CultureInfo cultureInfo, DateTimeStyles styles,
            out DateTime dateTime)
        {
            return DateTime.TryParse(s, cultureInfo, styles, out dateTime);
        }

        public static bool TryParseDateTimeExact(this string s, TimeZoneInfo localTimeZone, string[] formats, CultureInfo cultureInfo,
            DateTimeStyles styles, out DateTime dateTime)
        {
            return DateTime.TryParseExact(s, formats, cultureInfo, styles, out dateTime);
        }

        public static string ToString(this DateTime dateTime, string format, TimeZoneInfo localTimeOffset, CultureInfo cultureInfo)
        {
            switch (dateTime.Kind)
            {
                case DateTimeKind.Unspecified:
                case DateTimeKind.Utc:
                    return dateTime.ToString(format, cultureInfo);
                case DateTimeKind.Local:
                    // Local values take their offset from the given zone, so "zzz" or "K" show
                    // that zone's offset, such as "+02:00", not the machine's.
                    TimeSpan localZoneOffset = localTimeOffset.GetUtcOffset(dateTime);
                    DateTimeOffset localWithOffset = new DateTimeOffset(dateTime.Ticks, localZoneOffset);
                    return localWithOffset.ToString(format, cultureInfo);
                default:
                    throw BuildUnrecognizedDateTimeKindException("dateTime", dateTime.Kind);
            }
        }

        private static Exception BuildUnrecognizedDateTimeKindException(string paramName, DateTimeKind actualKind)
        {
            return new ArgumentOutOfRangeException(paramName, actualKind, "Unrecognized DateTime.Kind value.");
        }
    }
}
