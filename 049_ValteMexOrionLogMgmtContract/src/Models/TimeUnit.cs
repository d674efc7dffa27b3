/*
 * Names the allowed time unit strings as constants and lists all three in Values, in seconds,
 * minutes, hours order.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.LogMgmt.Contract.Models
{
    public static class TimeUnit
    {
        public const string Seconds = "seconds";
        public const string Minutes = "minutes";
        public const string Hours = "hours";

        public static readonly IEnumerable<string> Values = new string[] {
            Seconds,
            Minutes,
            Hours
        };
    }
}
