/*
 * Stores an amount and a unit name, and keeps Interval, the matching TimeSpan, in step by
 * recomputing it whenever either one is set. The defaults, 0 and seconds, match Interval's zero
 * default.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing
{
    public class TimeInterval
    {
        private int value;
        private string unit = "seconds";

        /// <summary>
        /// Gets or sets the unit bound to value
        /// </summary>
        public string Unit
        {
            get { return unit; }
            set { unit = value; Interval = CalculateTimeSpan(this.value, value); }
        }

        /// <summary>
        /// Gets or sets a value of unit
        /// </summary>
        public int Value
        {
            get { return value; }
            // Because both setters recompute, Interval ends up right whatever order a deserializer
            // sets them in; for example, Value 90 with Unit minutes gives 1 hour 30 minutes.
            set { this.value = value; Interval = CalculateTimeSpan(value, unit); }
        }

        /// <summary>
        /// Gets a Timespan 
        /// </summary>
        public TimeSpan Interval { get; private set; }

        private static TimeSpan CalculateTimeSpan(int value, string unit)
        {
            // Only hours, minutes and seconds are accepted, in any letter case; any other unit
            // throws NotSupportedException.
            switch (unit.ToLowerInvariant())
            {
                case "hours": return TimeSpan.FromHours(value);
                case "minutes": return TimeSpan.FromMinutes(value);
                case "seconds": return TimeSpan.FromSeconds(value);
                default: throw new NotSupportedException($"TimeUnit '{unit}' is not supported");
            }
        }

        public override bool Equals(Object obj)
        {
            var timeInterval = obj as TimeInterval;
            return timeInterval != null && unit == timeInterval.unit && value == timeInterval.value;
        }

        public override int GetHashCode()
        {
            return (unit.GetHashCode() * 397) ^ value.GetHashCode();
        }
    }
}
