/*
 * Treats two report schedules as equal when cron expression, start time, end time and display name
 * all match, and hashes those same fields.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Models
{
    public class ReportScheduleEqualityComparer : IEqualityComparer<ReportSchedule>
    {
        public bool Equals(ReportSchedule x, ReportSchedule y)
        {
            return x.CronExpression == y.CronExpression &&
                   x.StartTime == y.StartTime &&
                   x.EndTime == y.EndTime &&
                   x.DisplayName.Equals(y.DisplayName);
        }

        public int GetHashCode(ReportSchedule obj)
        {
            // An empty or null cron expression is left out of the hash, while schedules that
            // Equals treats as equal still land in the same branch and get the same hash.
            if (!String.IsNullOrEmpty(obj.CronExpression))
                return obj.CronExpression.GetHashCode() ^ 
                    obj.StartTime.GetHashCode() ^ 
                    obj.EndTime.GetHashCode() ^ 
                    obj.DisplayName.GetHashCode();

            return obj.StartTime.GetHashCode() ^
                   obj.EndTime.GetHashCode() ^
                   obj.DisplayName.GetHashCode();
        }
    }
}
