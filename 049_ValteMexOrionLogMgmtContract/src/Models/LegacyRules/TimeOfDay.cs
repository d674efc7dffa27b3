/*
 * Rule time window: start, end and weekdays, each kept as text.
 */
namespace ValteMex.Orion.LogMgmt.Contract.Models.LegacyRules
{
    public class TimeOfDay
    {
        public string StartTime { get; set; }

        public string EndTime { get; set; }

        public string DaysOfWeek { get; set; }
    }
}
